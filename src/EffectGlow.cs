/*
 * Awake caches the SpriteRenderer, OnEnable starts the Shine loop each time the object turns on,
 * and StopShine ends it and resets the colour.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Makes a sprite shine: its brightness pulses until StopShine.
/// </summary>
public class EffectGlow : MonoBehaviour
{
    /// <summary>
    /// Angular speed of the sine, so at 2 one full pulse takes π seconds, about 3.1.
    /// </summary>
    [SerializeField]
    private float speed = 2f;
    private SpriteRenderer spriteRenderer;
    private Coroutine shine;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        shine = StartCoroutine(Shine());
    }

    public void StopShine()
    {
        if (shine != null)
        {
            StopCoroutine(shine);
            // Cleared so a second StopShine skips StopCoroutine.
            shine = null;
        }
        spriteRenderer.color = Color.white;
    }

    private IEnumerator Shine()
    {
        while (true)
        {
            // Brightness between 0.6 and 1.
            float light = 0.8f + 0.2f * Mathf.Sin(Time.time * speed);
            // Alpha stays 1.
            spriteRenderer.color = new Color(light, light, light, 1f);
            yield return null;
        }
    }
}
