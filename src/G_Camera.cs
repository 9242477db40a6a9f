/*
 * Zooms an orthographic camera step by step toward or away from a point, and shakes it on request.
 * After the first frame ends, Wait records the starting size, aspect ratio and centre that
 * ZoomCamera and GetPositionMediate measure against, so zoom calls should come after that.
 * ZoomCamera sets the camera size itself but only returns the new position and zoom factor for the
 * caller to apply. Vibrate, StopVibrate and ActionVibrate share a saved rest position and a count
 * of running shakes, and other code can reach the component through instance, which Awake sets.
 */
using System;
using System.Collections;
using UnityEngine;

// Script that handles the camera's zooming function
// This script should be attached to the camera object


[RequireComponent(typeof(Camera))]
[AddComponentMenu("Zoom Camera")]
public class G_Camera : MonoBehaviour
{
    /// <summary>
    /// Percent the size changes per ZoomCamera call, so 1 gives a factor of 1.01.
    /// </summary>
    public float speedZoom = 1;
    /// <summary>
    /// Limits on startSize divided by the new size: at most zoomInMax when zooming in, at least
    /// 1/zoomOutMax when zooming out.
    /// </summary>
    public float zoomInMax = 1;
    public float zoomOutMax = 1;
    /// <summary>
    /// When true, ZoomCamera refuses any size above the starting size.
    /// </summary>
    public bool fixedScreen = false;

    private float startSize;
    private float ratio;

    public static G_Camera instance = null;
    /// <summary>
    /// Number of ActionVibrate runs that have begun and not yet finished; only the run that brings
    /// it back to zero calls its onEnd.
    /// </summary>
    private int countVibrate;
    /// <summary>
    /// Half-width and half-height of the starting view, the allowed area around center in
    /// GetPositionMediate.
    /// </summary>
    private Vector2 bound = new Vector2();
    private Vector2 center = new Vector2();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForEndOfFrame();
        Camera thisCamera = GetComponent<Camera>();
        startSize = thisCamera.orthographicSize;
        bound.y = startSize;
        ratio = thisCamera.pixelWidth * 1f / thisCamera.pixelHeight;
        bound.x = ratio * startSize;
        center.x = transform.position.x;
        center.y = transform.position.y;
    }

    public float ZoomCamera(Vector3 targetPosition, bool zoomIn, out Vector3 position)
    {
        position = transform.position;
        float speed = this.speedZoom;
        // For example, speedZoom 1 gives 1.01, so zooming in divides the size by 1.01 and zooming
        // out divides it by about 0.990, making it about 1% larger.
        speed = 1 + speed / 100;
        if (!zoomIn)
        {
            speed = 1 / speed;
        }
        Vector3 start = transform.position;
        targetPosition.z = transform.position.z;

        float targetSize = GetComponent<Camera>().orthographicSize;
        targetSize /= speed;

        // A refused step leaves the size unchanged and returns the current position through
        // position.
        if (fixedScreen)
        {
            if (targetSize > startSize)
            {
                return 1;
            }
        }

        if (zoomIn)
        {
            if (startSize / targetSize > zoomInMax)
            {
                return zoomInMax;
            }
        }
        else
        {
            if (startSize / targetSize < 1 / zoomOutMax)
            {
                return 1 / zoomOutMax;
            }
        }

        GetComponent<Camera>().orthographicSize = targetSize;

        // The move is the gap to the target times the absolute value of 1 - 1/speed, about 1% for
        // speedZoom 1.
        float distanceZoom = Mathf.Abs(Vector3.Distance(start, targetPosition) * (1 - 1f / speed));
        Vector3 targetPositionMediate = new Vector3();
        // Zooming out scales the target about the world origin, then reflects it through the
        // current position, so the camera moves away from the target instead of toward it.
        if (!zoomIn)
        {
            float targetZ = targetPosition.z;
            targetPosition *= speed;
            targetPosition.z = targetZ;
            targetPositionMediate.x = 2 * start.x - targetPosition.x;
            targetPositionMediate.y = 2 * start.y - targetPosition.y;
            targetPositionMediate.z = targetPosition.z;
            targetPosition = targetPositionMediate;
        }
        targetPosition = Vector3.MoveTowards(start, targetPosition, distanceZoom);
        position = targetPosition;
        // For example, startSize 5 and a new size of 4.95 return about 1.01.
        return startSize / targetSize;
    }

    /// <summary>
    /// Clamps a position so a view with half-height sizeCamera and half-width ratio times that
    /// stays inside the starting view; center.y 0, bound.y 5, size 3 and y 4 give y 2. If the view
    /// overflows both edges of an axis, it is centred on that axis.
    /// </summary>
    Vector3 GetPositionMediate(Vector3 mediatePosition, float sizeCamera)
    {
        int check = 0;
        if (mediatePosition.y + sizeCamera > center.y + bound.y)
        {
            check++;
            mediatePosition.y = center.y + bound.y - sizeCamera;
        }
        if (mediatePosition.y - sizeCamera < center.y - bound.y)
        {
            check++;
            mediatePosition.y = center.y - bound.y + sizeCamera;
        }
        if (check == 2)
        {
            mediatePosition.y = center.y;
        }

        check = 0;
        if (mediatePosition.x + ratio * sizeCamera > center.x + bound.x)
        {
            check++;
            mediatePosition.x = center.x + bound.x - sizeCamera * ratio;
        }
        if (mediatePosition.x - ratio * sizeCamera < center.x - bound.x)
        {
            check++;
            mediatePosition.x = center.x - bound.x + ratio * sizeCamera;
        }
        if (check == 2)
        {
            mediatePosition.x = center.x;
        }

        return mediatePosition;
    }

    Coroutine vibrate;
    Vector3 localPosition = new Vector3();

    public void StopVibrate()
    {
        if (vibrate != null)
        {
            // Stops every running shake (overlapping ones too) and puts the camera back at rest,
            // so the next shake counts from zero again.
            StopAllCoroutines();
            transform.localPosition = localPosition;
            countVibrate = 0;
            vibrate = null;
        }
    }

    public void Vibrate(float time, float levelVibrate, float timeDelay = 0, Action onEnd = null)
    {
        if (vibrate == null)
        {
            // Only the first shake saves the rest position, so overlapping shakes don't capture a
            // position that is already offset.
            localPosition = transform.localPosition;
        }
        vibrate = StartCoroutine(ActionVibrate(time, levelVibrate, localPosition, timeDelay, onEnd));
    }

    IEnumerator ActionVibrate(float time, float levelVibrate, Vector3 localPosition, float timeDelay, Action onEnd)
    {
        // Counted before the delay so a waiting shake still counts as running.
        countVibrate++;
        yield return new WaitForSeconds(timeDelay);
        // Each iteration lasts one frame, so time 0.5 gives 25 frames and the real length depends
        // on frame rate.
        int max = (int)(time / 0.02f);
        for (int i = 0; i < max; i++)
        {
            // Offsets fall within plus or minus 0.1 times levelVibrate on each axis.
            float x = UnityEngine.Random.Range(-0.1f, 0.1f) * levelVibrate;
            float y = UnityEngine.Random.Range(-0.1f, 0.1f) * levelVibrate;
            transform.localPosition = localPosition + new Vector3(x, y, 0);
            yield return null;
        }
        transform.localPosition = localPosition;

        countVibrate--;
        if (countVibrate == 0)
        {
            if (onEnd != null)
            {
                onEnd();
            }
            vibrate = null;
        }
    }

}
