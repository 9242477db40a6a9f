using UnityEngine;

/// <summary>
/// The shop opened in a level when an item has run out, on the tab that typeShop names. Closing it
/// refreshes the item bar, whose counts the shop may have changed.
/// </summary>
public class BoardShopInGame : MonoBehaviour
{
    [SerializeField]
    private GameObject[] tabs;
    [SerializeField]
    private GameObject buttonClose;
    private BoardShop.TypeShop type;

    public BoardShop.TypeShop typeShop
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i].SetActive(i == (int)value);
            }
        }
    }

    private void Start()
    {
        OnButton.CreateButtonControl().onUpOver += OnUpOver;
    }

    private void OnUpOver(GameObject button)
    {
        if (button == buttonClose)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.SetPropertiesItem();
        }
    }
}
