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

        // A new countdown replaces the one running, so only one loop calls back.
        StopAllCoroutines();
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
            // The clock is reread after each real-time second, unaffected by timeScale, so time
            // spent paused or in the background counts too.
            yield return new WaitForSecondsRealtime(1);
            timeNow = DateTime.Now;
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
        return time.GetSaveTime(keySaveTime);
    }
}
