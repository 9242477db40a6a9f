/*
 * Shows a short message through a static instance that is registered and hidden in Awake. Notice
 * re-enables it with the new text, and after two seconds its BoardManager's TurnOff is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class NoticeGame : MonoBehaviour
{
    public static NoticeGame Instance = null;

    [SerializeField]
    TextMeshPro textNotice;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public static void Notice(string textNotice)
    {
        if (Instance)
            Instance.NoticeText(textNotice);
    }

    void NoticeText(string textNotice)
    {
        // Deactivating first stops any running Delay coroutine, so each new notice gets its full
        // two seconds.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        this.textNotice.text = textNotice;
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(2f);
        GetComponent<BoardManager>().TurnOff();
    }
}
