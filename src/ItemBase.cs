using UnityEngine;

/// <summary>
/// What every item shares: its type (DataBalance maps reward codes 1 to 9 to type1..type9) and how
/// it is used, dragged out onto the map or at once.
/// </summary>
public class ItemBase : MonoBehaviour
{
    public enum TypeItem
    {
        type1,
        type2,
        type3,
        type4,
        type5,
        type6,
        type7,
        type8,
        type9,
        // The free item's own: ItemFree counts it from 0 in every battle.
        type10
    }

    public enum TypeUsedItem
    {
        dragOut,
        immediately
    }

    public TypeItem typeItem;
    public TypeUsedItem typeUsedItem;
}
