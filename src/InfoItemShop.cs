using System;

/// <summary>
/// What a shop offer gives: count gems, items of typeItem or elixir (experience), and the store
/// product it is sold as.
/// </summary>
[Serializable]
public class InfoItemShop
{
    public enum TypeItemShop
    {
        gem,
        item,
        elixir
    }

    public TypeItemShop typeItemShop;
    public ItemBase.TypeItem typeItem;
    public int count;
    public string idProduct;
}
