using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The preview of the coming wave beside its button: one row per kind of enemy, its icon and how
/// many come.
/// </summary>
public class BoardInfoWave : MonoBehaviour
{
    public class ItemInfo
    {
        public EnemyBase.TypeEnemy typeEnemy;
        public Sprite icon;
        public int count;
    }

    // A row: the icon's SpriteRenderer, with a TextMesh child for the count.
    [SerializeField]
    private GameObject itemSource;
    private List<GameObject> listItem = new List<GameObject>();

    public void ShowInfoWave(List<ItemInfo> listItemInfo, Vector3 position)
    {
        gameObject.SetActive(true);
        position.z = transform.position.z;
        transform.position = position;
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].SetActive(false);
        }
        for (int i = 0; i < listItemInfo.Count; i++)
        {
            GameObject item = MyLib.PullingObject(listItem, itemSource, true);
            item.transform.SetParent(transform);
            item.transform.localPosition = new Vector3(1, -0.6f * i, -0.1f);
            item.GetComponent<SpriteRenderer>().sprite = listItemInfo[i].icon;
            item.GetComponentInChildren<TextMesh>().text = "x" + listItemInfo[i].count;
        }
    }

    public void TurnOffBoard()
    {
        gameObject.SetActive(false);
    }
}
