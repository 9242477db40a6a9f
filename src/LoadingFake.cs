/*
 * Runs a timed fake loading bar that fills by 0.01 per frame, then calls OnComplete and hides
 * itself.
 */
using System.Collections;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LoadingFake : MonoBehaviour
{
    [SerializeField]
    private Image loadinngSlider;
    [SerializeField]
    private TextMeshPro textNotice;
    public Action OnComplete;
    /// <summary>
    /// Static, so progress carries over to later instances; once it reaches 1, the next bar
    /// completes right after its 0.2 s wait.
    /// </summary>
    public static float startPercent = 0;
    void Start()
    {
        StartCoroutine(RunControl());
    }
    IEnumerator RunControl()
    {
        SetPercent(startPercent);
        yield return new WaitForSeconds(0.2f);
        while (startPercent < 1)
        {
            startPercent += 0.01f;
            SetPercent(startPercent);
            yield return null;
        }
        if (OnComplete != null)
        {
            OnComplete();
        }
        gameObject.SetActive(false);
    }

    void SetPercent(float percent)
    {
        loadinngSlider.fillAmount = percent;
        // Reads back fillAmount, which Unity clamps to 0–1, so the label stops at 100%.
        textNotice.text = "Loading... " + (int)(loadinngSlider.fillAmount * 100) + "%";
    }
}
