/*
 * Attack adds a Vibration to the target if it has none, then restarts that target's VibrateControl
 * coroutine, which waits one frame.
 */
using System.Collections;
using UnityEngine;

public class Vibration : MonoBehaviour
{
    Coroutine vibrateControl;

    public void Attack(GameObject target)
    {
        if (target.GetComponent<Vibration>() == null)
        {
            target.AddComponent<Vibration>();
        }
        target.GetComponent<Vibration>().VibrationAction();
    }

    void VibrationAction()
    {
        // Stopping the previous run keeps only one coroutine per object.
        if (vibrateControl != null)
        {
            StopCoroutine(vibrateControl);
        }
        vibrateControl = StartCoroutine(VibrateControl());
    }

    IEnumerator VibrateControl()
    {
        yield return null;
    }
}
