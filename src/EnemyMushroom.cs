/*
 * A walking enemy that leaves toxic objects behind. OnEnable starts a loop that, once per second
 * while active, drops a pooled Toxic at its current position carrying a tenth of its damage. Its
 * death animation plays alone and ends in Fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyMushroom : EnemyBase
{
    [SerializeField]
    GameObject toxicSource;

    List<GameObject> listToxic = new List<GameObject>();

    public override void OnMove()
    {
        base.OnMove();
        skeletonAnimation.AnimationState.SetAnimation(0, stateMove, true);
    }

    public override void OnDie()
    {
        base.OnDie();
        // Clearing every track first keeps the looping move animation from playing over the death
        // animation.
        skeletonAnimation.AnimationState.ClearTracks();
        skeletonAnimation.AnimationState.SetAnimation(0, stateDie, false);
    }

    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        if(trackEntry.Animation.Name == stateDie)
        {
            Fade();
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        ThrowToxic();
    }

    void ThrowToxic()
    {
        StartCoroutine(ThrowToxicControl());
    }

    IEnumerator ThrowToxicControl()
    {
        while(true)
        {
            // Waiting on active pauses the drops without ending the loop, so dropping resumes once
            // the enemy is active again.
            yield return new WaitUntil(() => active);

            GameObject toxic = MyLib.PullingObject(listToxic, toxicSource, true);
            toxic.transform.position = transform.position;
            toxic.GetComponent<Toxic>().damage = damage / 10f;
            toxic.GetComponent<Toxic>().layerRival = layerRival;
            toxic.GetComponent<Toxic>().Action(5f);

            yield return new WaitForSeconds(1);
        }
    }
}
