/*
 * Runs a tutorial step that makes the player press one button. HintButton waits a frame and half a
 * second, disables every active Collider2D except the button's, moves the button to the hint spot,
 * raises its sorting layer and points the hand at it. OnUpOver, fed by the OnButton control
 * created in Start, undoes all of this when that button is released and then calls the stored
 * callback once.
 */
using UnityEngine;
using System.Collections;
using System;

public class HintTutorial : MonoBehaviour
{
    /// <summary>
    /// This is set in Awake, so the last instance to awaken wins.
    /// </summary>
    public static HintTutorial instance = null;
    [SerializeField] private HandTutorial handTutorial;
    [SerializeField] private GameObject backGround;
    GameObject buttonSave;
    Vector3 positionSave = new Vector3();
    Collider2D[] UIs;
    bool[] EnabledUIs;
    private Action clickButtonCallBack;
    GameObject buttonHint;
    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
    }

    public void HintButton(GameObject button , Action clickButtonCallBack, Vector3 positionHint)
    {
        StartCoroutine(HintButtonDelay(button, clickButtonCallBack, positionHint, true));
    }

    public void HintButton(GameObject button, Action clickButtonCallBack)
    {
        StartCoroutine(HintButtonDelay(button, clickButtonCallBack, new Vector3(), false));
    }

    IEnumerator HintButtonDelay(GameObject button, Action clickButtonCallBack, Vector3 positionHint, bool hasPosition)
    {
        yield return new WaitForEndOfFrame();
        backGround.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        // FindObjectsOfType returns only active objects. UIs and EnabledUIs share indices, so each
        // collider's old enabled state can be put back.
        UIs = FindObjectsOfType<Collider2D>();
        EnabledUIs = null;
        EnabledUIs = new bool[UIs.Length];
        for (int i = 0; i < UIs.Length; i++)
        {
            Collider2D col = UIs[i];
            EnabledUIs[i] = col.enabled;
            col.enabled = false;
        }
        button.GetComponent<Collider2D>().enabled = true;
        Vector3 posHint = positionHint;
        if (!hasPosition)
        {
            posHint = button.transform.position;
        }

        handTutorial.Hint(posHint + new Vector3(0,0,-1), posHint + new Vector3(0, 0, -1));

        buttonSave = button;
        // The original position is saved before the button is moved, so OnUpOver can return the
        // button to it.
        positionSave = button.transform.position;

        button.transform.position = posHint;
        if (!button.GetComponent<SortingOrderGroup>())
        {
            // OnUpOver sets this back to 0, not to any earlier value.
            button.AddComponent<SortingOrderGroup>().OrderLayer = 2;
        }
        else
        {
            button.GetComponent<SortingOrderGroup>().OrderLayer = 2;
        }

        this.clickButtonCallBack = clickButtonCallBack;
        buttonHint = button;
    }

    private void OnUpOver(GameObject button)
    {
        // The null check stops a null button from matching buttonHint when no hint is pending.
        if (button != null && button == buttonHint)
        {
            for (int i = 0; i < UIs.Length; i++)
            {
                Collider2D col = UIs[i];
                col.enabled = EnabledUIs[i];
            }
            // The hint is over, so a later press of this button restores nothing.
            buttonHint = null;
            handTutorial.Off();
            backGround.SetActive(false);
            if (buttonSave != null)
            {
                buttonSave.GetComponent<SortingOrderGroup>().OrderLayer = 0;
                buttonSave.transform.position = positionSave;
            }

            if (clickButtonCallBack != null)
            {
                clickButtonCallBack();
                clickButtonCallBack = null;
            }
        }
    }
}
