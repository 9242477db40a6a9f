using UnityEngine;

/// <summary>
/// The shop board; typeShop opens the tab of that name.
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
}
