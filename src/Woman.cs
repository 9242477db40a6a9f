/*
 * Plays a woman's cutscene part: she idles facing 180° and, once Run is called, starts moving to a
 * target and hides on arrival. OldMan calls Run when his run begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
public class Woman : MonoBehaviour
{
    [SpineAnimation]
    [SerializeField]
    string stateIdle;
    [SpineAnimation]
    [SerializeField]
    string stateRun;
    [SerializeField]
    SkeletonAnimation skeletonAnimation;
    [SerializeField]
    Transform targetRun;
    // Start is called before the first frame update
    void Start()
    {
        skeletonAnimation.AnimationState.SetAnimation(0,stateIdle,true);
        Rotate(180);
    }
    public void Rotate(float angle)
    {
        transform.rotation = Quaternion.Euler(0, angle, 0);
    }
    public void Run()
    {
        StartCoroutine(RunControl());
    }
    IEnumerator RunControl()
    {
        // The 0.5 s pause delays her reaction behind the old man.
        yield return new WaitForSeconds(0.5f);
        // Queued after the current idle loop rather than cutting it off. She starts moving
        // immediately, while the run animation follows.
        skeletonAnimation.AnimationState.AddAnimation(0,stateRun,true,0);
         while(transform.position != targetRun.position)
         {
            // Moves at 1.5 units per second, faster than the old man.
            transform.position = Vector3.MoveTowards(transform.position,targetRun.position,Time.deltaTime * 1.5f);
            yield return null;
         }
         gameObject.SetActive(false);
    }
}
