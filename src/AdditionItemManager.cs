/*
 * Spawns an item from the attached display's source prefab, but only while the stored count for
 * its type is above zero. Items whose use type is not dragOut act at once and null is returned.
 * dragOut items are handed back to the caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditionItemManager : MonoBehaviour {
    private List<GameObject> listItem = new List<GameObject>();

    public GameObject CreateItem() {
        GameObject clone = null;
        GameObject source = GetComponent<ItemDisplayInGame>().source;
        int countItem = DataGame.GetCountItem(source.GetComponent<Item>().typeItem);
        if (countItem > 0) {
            clone = MyLib.PullingObject(listItem, source, true);
            clone.transform.position = transform.position + new Vector3(0f, 0f, 1f);
            // Each time the item invokes onAction, OnItemAction lowers the stored count by one and
            // shows the new count on the display.
            clone.GetComponent<Item>().onAction = OnItemAction;
            if (source.GetComponent<ItemBase>().typeUsedItem != ItemBase.TypeUsedItem.dragOut) {
                clone.GetComponent<Item>().Action();
                clone = null;
            }
        }

        return clone;
    }

    void OnItemAction() {
        ItemBase.TypeItem typeItem = GetComponent<ItemDisplayInGame>().source.GetComponent<ItemBase>().typeItem;
        int countItem = DataGame.GetCountItem(typeItem);
        countItem -= 1;
        DataGame.SetCountItem(typeItem, countItem);
        GetComponent<ItemDisplayInGame>().SetCount(countItem);
    }
}
