/*
 * Tracks the left mouse button against 2D colliders each frame and raises callbacks for the object
 * that was under the pointer when it went down: press, release, release over it, click, drag,
 * timeout and leave. Update first raises the raw mouse callbacks, then picks the camera whose ray
 * hits a collider, then updates the pressed object and three flags. Each press sets all three
 * flags; movement, time and leaving clear them. A click needs release over the same object before
 * the CancelButton coroutine's timeClick runs out, and the pointer must not have moved more than
 * radius from the press point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnButton : MonoBehaviour {
	/// <summary>
	/// Object hit when the button went down; null when the press started over nothing, and after
	/// release.
	/// </summary>
	private GameObject button = null;
	/// <summary>
	/// True while the press can still count as a click; the timeout in CancelButton or moving
	/// beyond radius clears it.
	/// </summary>
	bool active = false;
    /// <summary>
    /// True while the pointer has stayed within radius of the press point; onUpOverStay needs it.
    /// </summary>
    bool stay = false;
    /// <summary>
    /// True until onExit is raised for the current press, so leave fires once and onUpOver only
    /// fires if the pointer never left.
    /// </summary>
    bool exit = false;
    /// <summary>
    /// This frame's raycast result, read by the leave, press and release checks below.
    /// </summary>
    RaycastHit2D hit = default;

    #region delegate
    public delegate void OnClick(GameObject button);
    public delegate void OnMouse();

    public OnClick onClick;
    public OnClick onDown;
    public OnClick onUp;
    public OnClick onUpOver;
    public OnClick onUpOverStay;
    public OnClick onMove;
    public OnClick onCancel;
    public OnClick onExit;

    public OnMouse onMouseUp;
    public OnMouse onMouseDown;
    public OnMouse onMouseInput;
    #endregion


    private Vector3 startPos = Vector3.one;
    public Setting settingButton = new Setting();

    /// <summary>
    /// Click thresholds: timeClick in seconds of scaled game time (it is passed to WaitForSeconds),
    /// radius in world units of pointer travel.
    /// </summary>
    public class Setting
    {
        public float timeClick = 0.2f;
        public float radius = 0.2f;
    }

    #region Singleton
    public static OnButton instance = null;

    /// <summary>
    /// Each new OnButton replaces the static instance, so the one that woke most recently is the
    /// one returned.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Returns the existing instance if one is set; otherwise builds a named GameObject, and the
    /// added component's Awake registers it.
    /// </summary>
    public static OnButton CreateButtonControl(string name)
    {
        if (instance == null)
        {
            GameObject me = new GameObject();
            me.name = name;
            OnButton onButton = me.AddComponent<OnButton>();
            return onButton;
        }

        return instance;

    }
 
    public static OnButton CreateButtonControl()
    {
        return CreateButtonControl("Event System: Button");
    }
    #endregion

    //Call On Update
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (onMouseInput != null)
            {
                onMouseInput();
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (onMouseDown != null)
            {
                onMouseDown();
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (onMouseUp != null)
            {
                onMouseUp();
            }
        }

        Ray ray;

        // Cameras are tried from last to first, and the first whose ray hits a 2D collider is
        // used. With no hit, cam stays camera 0 and hit keeps camera 0's empty result, so at least
        // one camera must exist.
        Camera cam = Camera.allCameras[0];
        int i = Camera.allCamerasCount - 1;
        while (i > -1)
        {
            ray = Camera.allCameras[i].ScreenPointToRay(Input.mousePosition);
            hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit.collider != null)
            {
                cam = Camera.allCameras[i];
                break;
            }
            i--;
        }

        // World pointer position from the chosen camera, used for the radius checks.
        Vector3 mousePosition = cam.ScreenToWorldPoint(Input.mousePosition);

        if (hit.collider != null)
        {
            // Leaving the pressed object, onto another collider or onto nothing, raises onExit
            // once and stops the timeout, so onCancel will not follow; active keeps its value.
            if (button != hit.collider.gameObject)
            {
                if (button != null && exit)
                {
                    exit = false;
                    if (cancelButton != null)
                    {
                        StopCoroutine(cancelButton);
                    }
                    if (onExit != null)
                    {
                        onExit(button);
                    }
                }
            }
         
        }
        else
        {
            // Same leave handling for when the pointer is over no collider at all.
            if (button != null && exit)
            {
                exit = false;

                if (cancelButton != null)
                {
                    StopCoroutine(cancelButton);
                }
                if (onExit != null)
                {
                    onExit(button);
                }
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A press records the object and the start point, arms all three flags, raises onDown,
            // then restarts the timeout.
            if (hit.collider != null)
            {
                active = true;
                stay = true;
                exit = true;
                button = hit.collider.gameObject;
                startPos = mousePosition;

                if (onDown != null)
                {
                    onDown(button);
                }

                if (cancelButton != null)
                {
                    StopCoroutine(cancelButton);
                }
                cancelButton = StartCoroutine(CancelButton(button));

            }
            else
            {
                button = null;
            }
        }

        // Runs every frame; with no pressed object only the flags are cleared. Past radius the
        // press can no longer click, the timeout is stopped and onMove fires every frame. Example:
        // radius 0.2 and a press at (0,0), then the pointer at (0.3,0) gives distance 0.3 > 0.2.
        if (Vector3.Distance(mousePosition, startPos) > settingButton.radius)
        {
            active = false;
            stay = false;
            if (onMove != null && button != null)
            {
                if (cancelButton != null)
                {
                    StopCoroutine(cancelButton);
                }
                onMove(button);
            }
        }
        // With timeClick 0.2 and no movement, letting go over the same object after 0.15 s raises
        // onUp, onUpOver, onUpOverStay and onClick. After 0.3 s, onCancel has already cleared
        // active, so onClick is skipped but the other three still fire.
        if (Input.GetMouseButtonUp(0))
        {
            if (onUp != null && button != null)
            {
                onUp(button);
            }
            if (onUpOver != null && button != null && hit.collider!=null && hit.collider.gameObject == button && exit)
            {
                onUpOver(button);
            }

            if (onUpOverStay != null && button != null && stay && hit.collider != null && hit.collider.gameObject == button)
            {
                onUpOverStay(button);
            }
            // The pointer may have left and come back before release, since leaving stops the
            // timeout without clearing active.
            if (hit.collider != null && hit.collider.gameObject == button && active)
            {
                if (onClick != null)
                {
                    onClick(button);
                }
            }
          
            button = null;
        }
    }

    /// <summary>
    /// Handle of the running timeout, so later presses, moves and leaves can stop it.
    /// </summary>
    Coroutine cancelButton;
    /// <summary>
    /// Waits timeClick, then raises onCancel for the pressed object and closes the click window.
    /// Release does not stop it, so it can still fire after a quick click's onUp.
    /// </summary>
    IEnumerator CancelButton(GameObject button)
    {
        yield return new WaitForSeconds(settingButton.timeClick);
        if (onCancel != null)
        {
            onCancel(button);
        }
        active = false;
    }
}
