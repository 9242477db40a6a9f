/*
 * Deactivates its object in one of three ways: once a condition turns true, after a delay, or
 * after fading its tint alpha to zero. Each way keeps its own coroutine handle, so calling one
 * again restarts only that one. Calls made while the object is inactive in the hierarchy do
 * nothing, because coroutines cannot start there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    private Coroutine offUntilControl;
    private Coroutine off;
    private Coroutine fade;
    public void OffUntil(System.Func<bool> condition)
    {
        if (gameObject.activeInHierarchy)
        {
            if (offUntilControl != null)
            {
                StopCoroutine(offUntilControl);
            }
            offUntilControl = StartCoroutine(OffUntilControl(condition));
        }
    }
    private IEnumerator OffUntilControl(System.Func<bool> condition)
    {
        yield return new WaitUntil(condition);
        gameObject.SetActive(false);
    }

    public void Off(float timeDelay)
    {
        if (gameObject.activeInHierarchy)
        {
            if (off != null)
            {
                StopCoroutine(off);
            }
            off = StartCoroutine(OffControl(timeDelay));
        }
    }
    private IEnumerator OffControl(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        gameObject.SetActive(false);
    }

    public void Fade(float timeFade, float timeDelay)
    {
        if (gameObject.activeInHierarchy)
        {
            if (fade != null)
            {
                StopCoroutine(fade);
            }
            fade = StartCoroutine(FadeControl(timeFade, timeDelay));
        }
    }
    /// <summary>
    /// Sets the tint to opaque, waits timeDelay, then lowers alpha linearly to zero over lifeTime.
    /// With lifeTime 2, alpha is 0.75 after half a second.
    /// </summary>
    private IEnumerator FadeControl(float lifeTime, float timeDelay)
    {
        MyLib.TintColor(gameObject, new Color(1, 1, 1, 1));

        yield return new WaitForSeconds(timeDelay);
        float time = lifeTime;
        while (time > 0)
        {
            float A = (time / lifeTime);
            MyLib.TintColor(gameObject, new Color(1, 1, 1, A));

            time -= Time.deltaTime;
            yield return null;
        }
        gameObject.SetActive(false);
        // Full opacity is restored after deactivation, so the object shows normally when it is
        // reused.
        MyLib.TintColor(gameObject, new Color(1, 1, 1, 1));
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
    }
}
