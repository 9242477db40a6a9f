/*
 * Each time the object is enabled, this fills a shop entry's count, label and description from
 * saved game data and the loaded text tables.
 */
using TMPro;
using UnityEngine;

public class ItemShopManagerExtra : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro textCount;

    private ItemBase.TypeItem typeItem;


    [SerializeField]
    [Header("Set Name")]
    private TextMeshPro textOwn;

    [SerializeField]
    private TextMeshPro info;


    private void OnEnable()
    {
        typeItem = GetComponent<ItemShopManager>().infoItemShop.typeItem;
        SetCount(DataGame.GetCountItem(typeItem));
        SetName();
    }

    public void SetCount(int count)
    {
        textCount.text = string.Empty + count;
    }

    private void SetName()
    {
        textOwn.text = LoadData.textManager.textButtonBoardShop.itemShopExtra.textOwn;
        // The item type's enum value indexes the description array, so the array's order must
        // match the enum's order.
        info.text = LoadData.textManager.textButtonBoardShop.itemShopExtra.infoItem[(int)typeItem];

    }
}
