/*
 * Spins its first child about the z axis by 0.2 degrees per frame, tilted -125 degrees on x,
 * wrapping the angle back to 0 at 360.
 */
using UnityEngine;

public class TowerObject : MonoBehaviour
{
    Transform body;
    float angle;

    void Start()
    {
        body = transform.GetChild(0);
    }

    void Update()
    {
        body.transform.rotation = Quaternion.Euler(new Vector3(-125, 0, angle));
        angle = angle + 0.2f;
        if (angle >= 360)
        {
            angle = 0;
        }
    }
}
