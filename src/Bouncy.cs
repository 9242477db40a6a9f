using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Swells the object's scale and lets it settle back; onChange runs at the top of the swell.
/// </summary>
public class Bouncy : MonoBehaviour
{
    Coroutine bounceControl;
    Vector3 scaleDefault;
    bool hasScaleDefault;

    public void Bouncing(float speed, Action onChange)
    {
        if (!hasScaleDefault)
        {
            scaleDefault = transform.localScale;
            hasScaleDefault = true;
        }
        // Restarting drops any bounce in progress, so only one runs at a time.
        if (bounceControl != null)
        {
            StopCoroutine(bounceControl);
        }
        transform.localScale = scaleDefault;
        bounceControl = StartCoroutine(BounceControl(speed, onChange));
    }

    IEnumerator BounceControl(float speed, Action onChange)
    {
        float t = 0;
        while (t < 1)
        {
            t = Mathf.Min(1, t + Time.unscaledDeltaTime * speed);
            transform.localScale = scaleDefault * (1 + 0.2f * t);
            yield return null;
        }
        if (onChange != null)
        {
            onChange();
        }
        while (t > 0)
        {
            t = Mathf.Max(0, t - Time.unscaledDeltaTime * speed);
            transform.localScale = scaleDefault * (1 + 0.2f * t);
            yield return null;
        }
    }
}
