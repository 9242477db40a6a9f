using UnityEngine;

/// <summary>
/// An item as the game lists it (Resources/DataItem): its type, picture and the prefab that acts.
/// CountItem is how many of it the player holds.
/// </summary>
public class DataInfoItem : ScriptableObject
{
    public ItemBase.TypeItem typeItem;
    public Sprite avatar;
    public GameObject itemSource;

    public int CountItem
    {
        get
        {
            return DataGame.GetCountItem(typeItem);
        }
    }
}
