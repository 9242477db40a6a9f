using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A marker that runs once along a road, after timeDelay, to show where the coming wave walks,
/// then hides.
/// </summary>
public class HintOnRoad : MonoBehaviour
{
    [SerializeField]
    private float speed = 3;

    public void Move(List<Vector3> road, float timeDelay)
    {
        StopAllCoroutines();
        StartCoroutine(MoveControl(road, timeDelay));
    }

    private IEnumerator MoveControl(List<Vector3> road, float timeDelay)
    {
        transform.position = road[0];
        yield return new WaitForSeconds(timeDelay);
        for (int i = 1; i < road.Count; i++)
        {
            while (transform.position != road[i])
            {
                transform.position = Vector3.MoveTowards(transform.position, road[i], speed * Time.deltaTime);
                yield return null;
            }
        }
        gameObject.SetActive(false);
    }
}
