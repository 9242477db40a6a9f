using UnityEngine;

/// <summary>
/// A row of the shop: its buy button sells infoItemShop as a store product through Purchaser, and a
/// paid purchase adds the goods to the saved progress.
/// </summary>
public class ItemShopManager : MonoBehaviour
{
    public InfoItemShop infoItemShop;
    [SerializeField]
    private GameObject buttonBuy;

    private void Start()
    {
        OnButton.CreateButtonControl().onUpOver += OnUpOver;
    }

    private void OnUpOver(GameObject button)
    {
        if (button == buttonBuy)
        {
            Purchaser.instance.BuyProductID(infoItemShop.idProduct, OnPurchase);
        }
    }

    // Purchaser answers with the product bought, or null when the store cannot sell it.
    private void OnPurchase(string productID)
    {
        if (productID != infoItemShop.idProduct)
        {
            return;
        }
        switch (infoItemShop.typeItemShop)
        {
            case InfoItemShop.TypeItemShop.gem:
                DataGame.Gems += infoItemShop.count;
                UIMenuManager.instance.Gems = DataGame.Gems;
                break;
            case InfoItemShop.TypeItemShop.item:
                DataGame.SetCountItem(infoItemShop.typeItem, DataGame.GetCountItem(infoItemShop.typeItem) + infoItemShop.count);
                GetComponent<ItemShopManagerExtra>().SetCount(DataGame.GetCountItem(infoItemShop.typeItem));
                break;
            case InfoItemShop.TypeItemShop.elixir:
                UIMenuManager.instance.Exp = DataGame.Exp + infoItemShop.count;
                break;
        }
    }
}
