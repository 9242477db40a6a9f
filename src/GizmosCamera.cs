/*
 * Draws the edges of an orthographic camera's view in the scene as a rectangle at z 0 around the
 * camera's position.
 */
using UnityEngine;

public class GizmosCamera : MonoBehaviour
{
    [SerializeField] private Color color = Color.red;
    void OnDrawGizmos()
    {
        Gizmos.color = color;
        Camera cam = GetComponent<Camera>();
        // Half height is orthographicSize, and half width scales it by the pixel aspect ratio, so
        // size 5 at 1920x1080 gives about 8.89.
        Vector2 size = new Vector2(cam.orthographicSize * cam.pixelWidth * 1f / cam.pixelHeight, cam.orthographicSize);
        Vector3 pos = transform.position;
        Gizmos.DrawLine(new Vector3(pos.x - size.x, pos.y + size.y), new Vector3(pos.x + size.x, pos.y + size.y));
        Gizmos.DrawLine(new Vector3(pos.x + size.x, pos.y + size.y), new Vector3(pos.x + size.x, pos.y - size.y));
        Gizmos.DrawLine(new Vector3(pos.x + size.x, pos.y - size.y), new Vector3(pos.x - size.x, pos.y - size.y));
        Gizmos.DrawLine(new Vector3(pos.x - size.x, pos.y - size.y), new Vector3(pos.x - size.x, pos.y + size.y));
    }
}
