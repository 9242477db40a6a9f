/*
 * Runs a map button that stays disabled during an eight-hour wait saved under a fixed key.
 * CountDownTime calls OnCount at once, which turns the button off and shows the timer text, then
 * calls OnTimeChange each real second to print the time left. At the target it calls OnComplete,
 * which turns the button back on. CountDown starts a new wait from now.
 */
using UnityEngine;
using TMPro;
using System;

public class ButtonBonusMap : MonoBehaviour
{
    [SerializeField] private GameObject image;
    [SerializeField] private Collider2D col;
    [SerializeField] private TextMeshPro textTime;

    private CountDownTime countDownTime;

    private DateTime timeTarget;
    #region Main method
    private void Awake()
    {
        countDownTime = GetComponent<CountDownTime>();
    }

    private void Start()
    {
        // The key must be set before GetTimeTarget and CountDown, because both read the saved time
        // through it.
        countDownTime.keySaveTime = "TimeMapBonus";
        timeTarget = countDownTime.GetTimeTarget();
        countDownTime.CountDown(OnCount, OnComplete, OnTimeChange);
    }

    #endregion

    private void Active(bool active)
    {
        // The shader value is 1 while the button is locked and 0 once it is usable.
        image.GetComponent<Renderer>().material.SetFloat("_EffectAmount", active? 0 : 1);
        col.enabled = active;
        textTime.gameObject.SetActive(!active);
    }
    #region Method
    private void OnCount()
    {
        Active(false);
    }

    private void OnComplete()
    {
        Active(true);
    }

    private void OnTimeChange(DateTime time)
    {
        TimeSpan timeRemaining = timeTarget - time;
        textTime.text = timeRemaining.LogString();
    }

    public void CountDown()
    {
        timeTarget = DateTime.Now + new TimeSpan(8, 0, 0);
        countDownTime.SetTimeTarget(timeTarget);
        countDownTime.CountDown(OnCount, OnComplete, OnTimeChange);
    }
    #endregion

}
