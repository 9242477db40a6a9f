using UnityEngine;

/// <summary>
/// The shop board; typeShop opens the tab of that name, as do the tab buttons; the close button
/// closes it.
/// </summary>
public class BoardShop : MonoBehaviour
{
    public enum TypeShop
    {
        Shop1,
        Shop2,
        Shop3,
        Shop4
    }

    [SerializeField]
    private GameObject[] shops;
    [SerializeField]
    private GameObject[] buttonTabs;
    [SerializeField]
    private GameObject buttonClose;
    private TypeShop type;

    public TypeShop typeShop
    {
        get { return type; }
        set
        {
            type = value;
            for (int i = 0; i < shops.Length; i++)
            {
                shops[i].SetActive(i == (int)value);
            }
        }
    }

    private void Start()
    {
        OnButton.CreateButtonControl().onUpOver += OnUpOver;
    }

    private void OnUpOver(GameObject button)
    {
        for (int i = 0; i < buttonTabs.Length; i++)
        {
            if (button == buttonTabs[i])
            {
                typeShop = (TypeShop)i;
            }
        }
        if (button == buttonClose)
        {
            GetComponent<BoardManager>().TurnOff();
        }
    }
}
