/*
 * Lets the player drag an orthographic camera across a map and fling it, keeping the view inside
 * box colliders. When condition is null or returns true, Update runs ScrollScreen. A press records
 * the grab point and stops any motion, and dragging keeps the grabbed world point under the
 * pointer. Release passes the last per-frame step to MoveAddControl, which glides on with
 * friction. Dragging and gliding clamp to boxMax, while SetPosition, SetSmoothPosition and the
 * glide's one settle step clamp to boxMin.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraMoveMap : MonoBehaviour
{
    [SerializeField] private bool vertical = true;
    [SerializeField] private bool horizontal = true; 

    [SerializeField] private Camera cameraView;
    [SerializeField] private BoxCollider2D boxMax;
    [SerializeField] private BoxCollider2D boxMin;

    Vector3 startPosition;

    // Move by scroll screen
    public bool Active = true;
    Vector3 screenPosition = Vector3.zero;
    Vector3 screenPositionOld = Vector3.zero;

    bool scrollScreen = false;
    Vector3 pushPosition;

    [SerializeField] private float speedAmplitude = 1f; // SetSmoothPosition
    [SerializeField] private float friction = 0.05f;

    Vector3 direction = Vector3.zero;

    Coroutine setSmoothPositionControl;
    Coroutine moveAddControl;
    public Func<bool> condition;
    #region Main Method
    private void Awake()
    {
        // Saved before clamping, because GetPositionCameraInBound pins any disabled axis to this
        // start value.
        startPosition = transform.position;
        Vector3 position = transform.position;
        position.x = -10;
        // Fix position out of bound
        transform.position = GetPositionCameraInBound(position, cameraView, boxMax);
    }

    private void Update()
    {
        if (condition == null || condition())
            ScrollScreen();
    }

    #endregion

    #region Scroll screen
    void ScrollScreen()
    {
        Vector3 cameraMousePosition = cameraView.ScreenToWorldPoint(Input.mousePosition);
        cameraMousePosition.z = transform.position.z;

        // Press top scroll
        if (Input.GetMouseButtonDown(0))
        {
            // A drag only begins with exactly one touch or on a device without touch, and a second
            // finger cancels it below.
            if (Input.touchCount == 1 || !Input.touchSupported)
                if (Active)
                {
                    scrollScreen = true;
                    pushPosition = cameraMousePosition;
                    // The release velocity is measured from where the camera is at the press.
                    screenPositionOld = transform.position;
                    StopMove();
                }
        }

        if (Input.touchCount > 1)
            scrollScreen = false;

        // Move camera
        if (Input.GetMouseButton(0) && scrollScreen && Active)
        {
            // Example: grabbed at world x 2, the camera at 0 and the pointer now at world x 1 give
            // camera x 1, so the map follows the finger.
            Vector3 position = transform.position - cameraMousePosition + pushPosition;
            screenPosition = GetPositionCameraInBound(position, cameraView, boxMax);

            // This is the clamped step for this frame, and it becomes the fling force on release.
            direction = screenPosition - screenPositionOld; // Caculate direction
            screenPositionOld = screenPosition;

            // When clamping changes an axis, the grab point on that axis moves to the pointer.
            // Dragging back then moves the camera at once, without first undoing the overshoot.
            if (screenPosition.x != position.x) pushPosition.x = cameraMousePosition.x;
            if (screenPosition.y != position.y) pushPosition.y = cameraMousePosition.y;
            transform.position = screenPosition;
        }

        // Exit scroll screen
        if (Input.GetMouseButtonUp(0) && scrollScreen)
        {
            scrollScreen = false;
            MoveAdd(direction);
        }
    }

    /// <summary>
    /// Keeps the view's half-height, orthographicSize, and half-width, orthographicSize times
    /// aspect, inside the box. Example: a box centred at y 0 with extent 5 and size 3 clamps y to
    /// -2 through 2. If the view is larger than the box, the second check of each pair wins.
    /// </summary>
    private Vector3 GetPositionCameraInBound(Vector3 position, Camera cameraView, BoxCollider2D box)
    {
        Bounds bounds = box.bounds;

        //Caculator vertical
        if (position.y + cameraView.orthographicSize > bounds.center.y + bounds.extents.y)
        {
            position.y = bounds.center.y + bounds.extents.y - cameraView.orthographicSize;
        }

        if (position.y - cameraView.orthographicSize < bounds.center.y - bounds.extents.y)
        {
            position.y = bounds.center.y - bounds.extents.y + cameraView.orthographicSize;
        }

        // Caculator horizontal
        float aspect = Screen.width * 1.0f / Screen.height;
        if (position.x + cameraView.orthographicSize * aspect > bounds.center.x + bounds.extents.x)
        {
            position.x = bounds.center.x + bounds.extents.x - cameraView.orthographicSize * aspect;
        }

        if (position.x - cameraView.orthographicSize * aspect < bounds.center.x - bounds.extents.x)
        {
            position.x = bounds.center.x - bounds.extents.x + cameraView.orthographicSize * aspect;
        }

        if(!horizontal)
            position.x = startPosition.x;
        if (!vertical)
            position.y = startPosition.y;

        return position;
    }
    #endregion
    #region Move Camera

    /// <summary>
    /// Ends a running glide or smooth move so it stops writing the position.
    /// </summary>
    void StopMove()
    {
        if (setSmoothPositionControl != null)
            StopCoroutine(setSmoothPositionControl);

        if (moveAddControl != null)
            StopCoroutine(moveAddControl);
    }

    public void SetSmoothPosition(Vector3 position)
    {
        // Fix position out of bound
        position = GetPositionCameraInBound(position, cameraView, boxMin);
        setSmoothPositionControl = StartCoroutine(SetSmoothPositionControl(position));
    }

    public void SetPosition(Vector3 position)
    {
        // Fix position out of bound
        position = GetPositionCameraInBound(position, cameraView, boxMin);
        transform.position = position;
    }

    /// <summary>
    /// t is speedAmplitude times timeScale, so the default of 1 reaches the target in one frame and
    /// timeScale 0 makes no progress. Unity's Vector3 comparison allows tiny differences, so a t
    /// below 1 still ends the loop.
    /// </summary>
    IEnumerator SetSmoothPositionControl(Vector3 position)
    {
        while (transform.position != position)
        {
            transform.position = Vector3.Lerp(transform.position, position, speedAmplitude * Time.timeScale);
            yield return null;
        }
    }

    void MoveAdd(Vector3 direction)
    {
        moveAddControl = StartCoroutine(MoveAddControl(direction));
    }

    IEnumerator MoveAddControl(Vector3 force)
    {
        // Speed is divided by 1 + friction each frame. With 0.05 the total travel comes to about
        // 21 times the release step.
        float speed = 1;
        bool moveToBound = false;
        while (speed > Mathf.Epsilon)
        {
            Vector3 position = transform.position + force * speed;
            speed /= (1 + friction);

            // direction is too big of a phone -> Fix it
            Vector3 positionInMaxBox = GetPositionCameraInBound(position, cameraView, boxMax);
            Vector3 positionInMinBox = GetPositionCameraInBound(position, cameraView, boxMin);

            // The first time the glide leaves boxMin, one smooth move toward the boxMin-clamped
            // point starts while the glide continues.
            if (!moveToBound && position != positionInMinBox)
            {
                moveToBound = true;
                SetSmoothPosition(positionInMinBox);
            }

            transform.position = positionInMaxBox;

            yield return null;
        }
    }
    #endregion
}
