/*
 * Bounces the object up 0.35 units from a given local position and back, with a delay scaled by
 * tower index; a new call cancels any bounce in progress.
 */
using UnityEngine;
using System.Collections;

public class FortressBouncing : MonoBehaviour
{

    private Coroutine controlBouncing;
    private float speedBouncing = 20f;

    public void Bouncing(Vector3 rootLocalPosition, int indexTower)
    {
        // Restarting stops the old coroutine so two bounces never fight over localPosition.
        if(controlBouncing != null)
        {
            StopCoroutine(controlBouncing);
        }
        controlBouncing = StartCoroutine(ControlBouncing(rootLocalPosition, indexTower));
    }

    IEnumerator ControlBouncing(Vector3 rootLocalPosition, int indexTower)
    {
        var localPosition = rootLocalPosition;
        var end = localPosition + new Vector3(0, 0.35f, 0);
        while (Vector3.Distance(transform.localPosition, end) > 0.1f)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, end, Time.deltaTime * speedBouncing);
            yield return null;
        }

		// Pause grows with index: at speed 20, tower 3 waits 0.15 seconds before falling.
		yield return new WaitForSeconds(indexTower * 1f / speedBouncing);

		while (transform.localPosition != localPosition)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, localPosition, Time.deltaTime * speedBouncing);
            yield return null;
        }
    }
}
