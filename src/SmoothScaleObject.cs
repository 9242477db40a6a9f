/*
 * Eases a GameObject's local scale toward a target over frames, adding this component on demand.
 * Each new request stops the running animation first, so only the latest request's callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SmoothScaleObject : MonoBehaviour
{
    [HideInInspector]
    public Coroutine scaleControl;

    public static void Attack(GameObject target, Vector3 scale, float speed, Action callBack = null)
    {
        if (target.GetComponent<SmoothScaleObject>() == null)
        {
            target.AddComponent<SmoothScaleObject>();
        }
        target.GetComponent<SmoothScaleObject>().SetScale(scale, speed, callBack);
    }

    public void StopScale()
    {
        if (scaleControl != null)
        {
            StopCoroutine(scaleControl);
        }
    }
    public void SetScale(Vector3 scale, float speed, Action callBack = null)
    {
        StopScale();
        scaleControl = StartCoroutine(ScaleControl(scale, speed, callBack));
    }
    IEnumerator ScaleControl(Vector3 scale, float speed, Action callBack)
    {
        // Unity's Vector3 inequality ignores tiny differences, so the loop ends once the scale is
        // close enough.
        while (this.transform.localScale != scale)
        {
            // Covers deltaTime*speed of the remaining gap each frame: 0.016*10 moves 16%, and 1 or
            // more snaps.
            this.transform.localScale = Vector3.Lerp(this.transform.localScale, scale, Time.deltaTime * speed);
            yield return null;
        }
        if (callBack != null)
        {
            callBack();
        }
    }
}
