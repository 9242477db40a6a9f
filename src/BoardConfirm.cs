/*
 * Holds one pending action between Confirm and the next tap. Confirm stores it, sets the text and
 * opens the board through BoardManager, and the handler registered in Start runs it or drops it.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A yes/no board: it shows a question; yes closes it and runs the action, no only closes it.
/// </summary>
public class BoardConfirm : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro textNotice;
    [SerializeField]
    private GameObject buttonYes;
    [SerializeField]
    private GameObject buttonNo;

    private Action onYes;

    private void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
    }

    public void Confirm(string notice, Action onYes)
    {
        this.onYes = onYes;
        textNotice.text = notice;
        GetComponent<BoardManager>().TurnOn();
    }

    private void OnUpOver(GameObject button)
    {
        if (button == buttonYes)
        {
            GetComponent<BoardManager>().TurnOff();
            // The board is closed and the action cleared before it runs, so an action that calls
            // Confirm again keeps its new question and callback.
            Action action = onYes;
            onYes = null;
            if (action != null)
            {
                action();
            }
        }
        if (button == buttonNo)
        {
            onYes = null;
            GetComponent<BoardManager>().TurnOff();
        }
    }
}
