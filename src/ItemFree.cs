/*
 * Produces a free item on a timer. A percentage ring fills once per second and adds one item each
 * time it reaches 100%. Production pauses while the stored count is at maxItem. The item type is
 * copied from source's ItemBase in Awake, and Start resets the count to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemFree : MonoBehaviour
{
    [SerializeField]
    GameObject source;

    [SerializeField]
    TextMeshPro countPercentText;
    [SerializeField]
    Image mask;
    ItemDisplayInGame itemDisplay;

    AdditionItemManager addtionItemManager;

    [SerializeField]
    float timeCountOneItem = 9;

    [SerializeField]
    int maxItem = 5;

    /// <summary>
    /// Reads and writes the DataGame count keyed by the displayed item type; the setter also
    /// refreshes the on-screen count.
    /// </summary>
    int CountItem
    {
        get
        {
            return DataGame.GetCountItem(itemDisplay.typeItem);
        }
        set
        {
            DataGame.SetCountItem(itemDisplay.typeItem, value);
            itemDisplay.SetCount(value);
        }
    }

    void Awake()
    {
        itemDisplay = GetComponent<ItemDisplayInGame>();
        addtionItemManager = GetComponent<AdditionItemManager>();
        // Awake runs before Start, so typeItem is set before the CountItem setter in Start uses
        // it.
        itemDisplay.typeItem = source.GetComponent<ItemBase>().typeItem;
    }

    // Use this for initialization
    void Start()
    {
        CountItem = 0;
        itemDisplay.source = source;
        StartCoroutine(CountItemControl());
    }

    void SetPercent(float percent)
    {
        percent = Mathf.RoundToInt(percent);
        countPercentText.text = string.Empty + percent + "%";
        // The mask shrinks as the percentage grows, so 40% gives a fill of 0.6.
        mask.fillAmount = 1 - percent / 100;
    }

    IEnumerator CountItemControl()
    {
        var jump = 1f;
        var percent = 0f;
        while (true)
        {
            // With jump 1 and timeCountOneItem 9, each step adds about 11.1, so 100 is reached on
            // the ninth step; the Min clamp makes the equality test exact.
            percent += 100 * jump / timeCountOneItem;
            percent = Mathf.Min(percent, 100);
            SetPercent(percent);
            if (percent == 100)
            {
                CountItem++;
                // Waits here while the count is at maxItem, until something else lowers it.
                yield return new WaitUntil(() => CountItem < maxItem);
                // Since percent is exactly 100 here, this restarts the cycle at 0.
                percent = 100f - percent;
            }
            yield return new WaitForSeconds(jump);
        }
    }

}
