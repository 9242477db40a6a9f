/*
 * Runs the hell-fire charge in a coroutine and hands out the hell-fire item only when the charge
 * is full. Awake publishes the static instance and clears canGetHellFire, and Start begins
 * ChargeControl. Each item that CreateItem gives out restarts ChargeControl when its onHellFire
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hell-fire button: it charges over DataBalance.timeCoolDownHellFire; once full, a drag makes
/// the hell-fire item, and using it on a built slot (ItemHellFire.onHellFire) starts the charge
/// again.
/// </summary>
public class AdditionHellFireManager : MonoBehaviour
{
    public static AdditionHellFireManager instance = null;
    public static bool canGetHellFire;
    public Action onHellFireFullFower;

    [SerializeField]
    private GameObject itemSource;
    [SerializeField]
    private Image mask;

    private List<GameObject> listItem = new List<GameObject>();

    private void Awake()
    {
        instance = this;
        canGetHellFire = false;
    }

    private void Start()
    {
        StartCoroutine(ChargeControl());
    }

    private IEnumerator ChargeControl()
    {
        canGetHellFire = false;
        float countTime = 0;
        while (countTime < DataBalance.timeCoolDownHellFire)
        {
            countTime += Time.deltaTime;
            // The mask empties as the charge fills: with a 10-second cooldown, after 4 seconds
            // fillAmount is 1 - 0.4 = 0.6. A cooldown of zero or less skips the loop, so the
            // charge is full at once.
            mask.fillAmount = 1 - countTime / DataBalance.timeCoolDownHellFire;
            yield return null;
        }
        canGetHellFire = true;
        if (onHellFireFullFower != null)
        {
            onHellFireFullFower();
        }
    }

    public GameObject CreateItem()
    {
        if (!canGetHellFire)
        {
            return null;
        }
        GameObject item = MyLib.PullingObject(listItem, itemSource, true);
        item.transform.position = transform.position + new Vector3(0, 0, -1);
        // A restart first clears canGetHellFire, so CreateItem returns null until the next charge
        // is full.
        item.GetComponent<ItemHellFire>().onHellFire = () => StartCoroutine(ChargeControl());
        return item;
    }
}
