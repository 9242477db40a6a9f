/*
 * Each frame moves the object opposite to the device tilt at ten units per second, keeping x
 * within [-0.8, 0.8] and y within [-1, 0].
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    private void Update()
    {
        float speed = 10;
        Vector3 input = Input.acceleration;
        input.z = 0;

        Vector3 pos = transform.localPosition + (-input * speed * Time.deltaTime) ;
        pos.x = Mathf.Max(pos.x, -0.8f);
        pos.x = Mathf.Min(pos.x, 0.8f);
        pos.y = Mathf.Max(pos.y, -1f);
        pos.y = Mathf.Min(pos.y, 0f);
        transform.localPosition = pos;
    }
}
