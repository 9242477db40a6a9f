/*
 * Plays a one-shot expanding ring each time the object is enabled, then deactivates itself so it
 * can be enabled again.
 */
using UnityEngine;

public class ShockWave : MonoBehaviour {
    private void OnEnable()
    {
        StartCoroutine(ShockControl());
    }
    System.Collections.IEnumerator ShockControl()
    {
        float scale = 0f;
        float speed = 20f;
        float maxScale = 20f;
        transform.localScale = Vector3.zero;
        Material material = GetComponent<Renderer>().material;
        float _Annulus = 0.7f;
        material.SetFloat("_Annulus", _Annulus);
        while (scale < maxScale)
        {
            transform.localScale = new Vector3(1f, 0.7f, 1f) * scale;
            // Time.deltaTime is scaled by Time.timeScale, so at speed 20 the wave lasts about one
            // second of game time and stalls while the game is paused.
            scale = Mathf.MoveTowards(scale, maxScale, Time.deltaTime * speed);
            // The ring thins linearly from 0.7 at scale 0 to 0.49 at scale 20, which is
            // 0.7*(1-0.3).
            _Annulus = (1 - scale * 0.3f / maxScale) * 0.7f;
            material.SetFloat("_Annulus", _Annulus);
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
