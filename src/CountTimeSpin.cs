/*
 * Tracks an eight-hour wait between spins with the CountDownTime on this object. Each enable
 * reloads the saved target and restarts the countdown. While waiting, hasSpin is false and the
 * time left is shown; at the target hasSpin becomes true and the notice appears. SetNextTime
 * starts a new wait, and ReduceTime moves the saved target two hours earlier.
 */
using System;
using TMPro;
using UnityEngine;

public class CountTimeSpin : MonoBehaviour
{
    [SerializeField] private TextMeshPro textCountTime;
    [SerializeField] private GameObject noticeSpine;
    private CountDownTime countDownTime;

    private DateTime timeTarget;
    [HideInInspector] public bool hasSpin;

    private void Awake()
    {
        countDownTime = GetComponent<CountDownTime>();
    }
    private void OnEnable()
    {
        timeTarget = countDownTime.GetTimeTarget();
        countDownTime.CountDown(OnCount, OnComplete, OnTimeChange);
    }

    private void OnCount()
    {
        hasSpin = false;
        textCountTime.gameObject.SetActive(true);
        Notice(UnityAds.Instance.IsLoadVideoAdcolony());
    }

    private void OnComplete()
    {
        hasSpin = true;
        textCountTime.gameObject.SetActive(false);
        Notice(true);
    }

    private void OnTimeChange(DateTime time)
    {
        TimeSpan timeRemaining = timeTarget - time;
        textCountTime.text = timeRemaining.LogString();
    }

    public void SetNextTime()
    {
        hasSpin = false;
        timeTarget = DateTime.Now + new TimeSpan(8, 0, 0);
        countDownTime.SetTimeTarget(timeTarget);
        countDownTime.CountDown(OnCount, OnComplete, OnTimeChange);

    }

    public void ReduceTime()
    {
        DateTime timeTargetSaved = countDownTime.GetTimeTarget();
        timeTarget = timeTargetSaved.AddHours(-2);
		// The running countdown loop reads this field on each check, so it can end sooner without
		// a restart.
		countDownTime.timeTarget = timeTarget;
        countDownTime.SetTimeTarget(timeTarget);
    }

	public void Notice(bool isNotice)
	{
		noticeSpine.SetActive(isNotice);
	}


}
