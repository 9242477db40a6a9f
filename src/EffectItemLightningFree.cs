/*
 * Drives a lightning item effect. The effect is dismissed through an animator trigger, and a
 * countdown bar shrinks its x scale to show the remaining time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectItemLightningFree : MonoBehaviour
{
    public Transform positionAttack;
    [SerializeField]
    Transform barCount;
    public void Off()
    {
        // Hiding happens in OnAnimationOff, not here. This only starts the "Off" animation.
        GetComponent<Animator>().SetTrigger("Off");
    }
    void OnAnimationOff()
    {
        gameObject.SetActive(false);
    }
    public void Count(float time)
    {
        StartCoroutine(LifeControl(time));
    }
    /// <summary>
    /// The bar stays full for a fixed 2 seconds before the countdown starts. Then its x scale drops
    /// linearly: with time 4, it reaches 0.5 after about 2 more seconds.
    /// </summary>
    IEnumerator LifeControl(float time)
    {
        barCount.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(2);
        float timeCount = time;
        while (timeCount > 0)
        {
            timeCount -= Time.deltaTime;
            var sizeBar = timeCount / time;
            barCount.localScale = new Vector3(sizeBar, 1, 1);
            yield return null;
        }
    }
}
