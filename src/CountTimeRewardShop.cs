/*
 * Counts down every frame while enabled, showing the seconds left until
 * UnityAds.Instance.timeLoadVideo as 00:MM:SS. When the countdown reaches zero it switches to a
 * loading label and shows the mask only while IsLoadVideoAdcolony returns false.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class CountTimeRewardShop : MonoBehaviour
{
    [SerializeField]
    TextMeshPro textCountTime;

    [SerializeField]
    GameObject mask;

    void OnEnable()
    {
        StartCoroutine(CountTime());
    }

    IEnumerator CountTime()
    {
        // Starting above zero makes the loop body run at least once; the clamp to 0 is what ends
        // the loop.
        var timeCount = 1000f;
        while (timeCount > 0)
        {
            timeCount = UnityAds.Instance.timeLoadVideo - UnityAds.Instance.time;
            timeCount = System.Math.Max(timeCount, 0);
            textCountTime.text = LogTime((int)timeCount);
            yield return null;
        }
        textCountTime.text = "Loading...";
        mask.SetActive(!UnityAds.Instance.IsLoadVideoAdcolony());
    }

    string LogTime(int allSecond)
    {
        var minute = allSecond / 60;
        var second = allSecond % 60;
        return "00:" + GetTimeString(minute) + ":" + GetTimeString(second);
    }

    string GetTimeString(int aclock)
    {
        // Single digits get a leading zero, so 65 seconds becomes "00:01:05".
        return aclock > 9 ? string.Empty + aclock : "0" + aclock;
    }
}
