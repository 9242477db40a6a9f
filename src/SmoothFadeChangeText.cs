/*
 * Fades the renderer's material alpha from 1 to 0, runs onChange while it is invisible, then fades
 * back to 1; speed is alpha change per second.
 */
using System.Collections;
using System;
using UnityEngine;

public class SmoothFadeChangeText : MonoBehaviour
{
    Coroutine changeControl;

    public void SmoothChange(Action onChange, float speed)
    {
        // A new call stops the running fade and restarts from full alpha, so a stopped run's
        // onChange may never be called.
        if (changeControl != null)
        {
            StopCoroutine(changeControl);
        }
        changeControl = StartCoroutine(ChangeControl(speed, onChange));
    }

    IEnumerator ChangeControl(float speed, Action onChange)
    {
        var render = GetComponent<Renderer>();
        var color = render.material.color;
        float A = 1;
        while (A > 0)
        {
            color.a = A;
            render.material.color = color;
            A -= Time.deltaTime * speed;
            yield return null;
        }
        if (onChange != null)
        {
            onChange();
        }
        while (A < 1)
        {
            color.a = A;
            render.material.color = color;
            A += Time.deltaTime * speed;
            yield return null;
        }
        color.a = 1;
        render.material.color = color;
    }
}
