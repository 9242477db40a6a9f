using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Counts down once a second towards a target stored under keySaveTime. onCount runs at the start,
/// onTimeChange each second, and onComplete once the target is reached.
/// </summary>
public class CountDownTime : MonoBehaviour
{
    private Action onCount;
    private Action onComplete;
    private Action<DateTime> onTimeChange;

    public string keySaveTime;

    [HideInInspector] public DateTime timeTarget;

    public void CountDown(Action onCount, Action onComplete, Action<DateTime> onTimeChange)
    {
        this.onCount = onCount;
        this.onComplete = onComplete;
        this.onTimeChange = onTimeChange;

        if (this.onCount != null)
            this.onCount();

        StartCoroutine(CountDownControl());
    }

    IEnumerator CountDownControl()
    {
        // The target is reloaded from storage on every run, so keySaveTime must be set before
        // CountDown.
        timeTarget = timeTarget.GetSaveTime(keySaveTime);

        DateTime timeNow = DateTime.Now;
        // If the target has already passed, onComplete runs at once without any onTimeChange.
        while (timeNow < timeTarget)
        {
            if (onTimeChange != null)
                onTimeChange(timeNow);
            // Time advances by counting real-time seconds, not by rereading the clock, and is
            // unaffected by timeScale.
            timeNow = timeNow.AddSeconds(1);
            yield return new WaitForSecondsRealtime(1);
        }

        if (onComplete != null)
            onComplete();
    }

    public void SetTimeTarget(DateTime time)
    {
        time.SaveTime(keySaveTime);
    }

    public DateTime GetTimeTarget()
    {
        DateTime time = new DateTime();
        time = time.GetSaveTime(keySaveTime);
        return time;
    }
}
