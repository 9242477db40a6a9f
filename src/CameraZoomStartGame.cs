/*
 * After the first frame ends, grows the camera's orthographic size by 0.02 per frame up to 3.375.
 * Meanwhile it moves this object toward (0, 0, -100) at one unit per second, then snaps both to
 * their exact end values.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class CameraZoomStartGame : MonoBehaviour
{
    [SerializeField] private Camera cameraTarget;

    private void Start()
    {
        StartCoroutine(ZoomCameraStartGame());
    }

    IEnumerator ZoomCameraStartGame()
    {
        yield return new WaitForEndOfFrame();
        Vector3 posCamera = new Vector3(0, 0, -100);
        float speed = 0.02f;
        while (cameraTarget.orthographicSize < 3.375f || (transform.position != posCamera))
        {
            if (cameraTarget.orthographicSize < 3.375f)
            {
                cameraTarget.orthographicSize += speed;
            }
            if (transform.position != posCamera)
            {
                transform.position = Vector3.MoveTowards(transform.position, posCamera, Time.deltaTime);
            }
            yield return null;
        }
        // Size can pass 3.375 by up to one step, so it is set exactly.
        cameraTarget.orthographicSize = 3.375f;

        transform.position = posCamera;
    }
}
