/*
 * Scripts an old man's cutscene: he idles seated, can stand up, and when told to run he plays a
 * scare animation. The run starts when the queued run animation actually begins. At that moment he
 * moves to a target, triggers the linked Woman to run, and deactivates on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
public class OldMan : MonoBehaviour
{
    [SerializeField]
    Woman woman;
     [SpineAnimation]
    [SerializeField]
    string stateIdleDown;
    [SpineAnimation]
    [SerializeField]
    string stateIdleUp;
    [SpineAnimation]
    [SerializeField]
    string stateStandUp;
    [SpineAnimation]
    [SerializeField]
    string stateScare;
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
        skeletonAnimation.AnimationState.SetAnimation(0,stateIdleDown,true);
        // Listening to track start events lets movement begin only after the scare animation hands
        // over to the run animation.
        skeletonAnimation.AnimationState.Start += SkeletonAnimation_AnimationState_Start;
    }

    private void SkeletonAnimation_AnimationState_Start(TrackEntry trackEntry)
    {
        // Fires for any animation start, so only the run animation triggers movement and the
        // woman's run.
        if(trackEntry.Animation.Name == stateRun)
        {
            StartCoroutine(RunControl());
            woman.Run();
        }
    }

    public void StandUp()
    {
        skeletonAnimation.AnimationState.SetAnimation(0,stateStandUp,false);
        // Queued with delay 0, so the idle-up loop follows right after the one-shot stand-up ends.
        skeletonAnimation.AnimationState.AddAnimation(0,stateIdleUp,true,0);
    }
    public void Run()
    {
        skeletonAnimation.AnimationState.SetAnimation(0,stateScare,false);
        // The run loop is queued behind the scare animation, so the Start handler fires only once
        // the scare finishes.
        skeletonAnimation.AnimationState.AddAnimation(0,stateRun,true,0);
    }
    IEnumerator RunControl()
    {
         while(transform.position != targetRun.position)
         {
            // Moves at 1 unit per second. MoveTowards lands exactly on the target, so the
            // inequality check ends the loop.
            transform.position = Vector3.MoveTowards(transform.position,targetRun.position,Time.deltaTime);
            yield return null;
         }
         gameObject.SetActive(false);
    }
}
