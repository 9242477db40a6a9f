/*
 * An enemy with two lives and two animation sets. The first Die refills Hp, plays the
 * transformation, swaps in the second set and speeds up; the second Die is a real death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class EnemyTwoBody : Enemy
{
    [SpineAnimation]
    public string attackType2;
    [SpineAnimation]
    public string attack2Type2;
    [SpineAnimation]
    public string dieType2;
    [SpineAnimation]
    public string idleType2;
    [SpineAnimation]
    public string moveType2;

    string attackType1;
    string idleType1;
    string moveType1;

    int countLife;

    int speedRun;

    /// <summary>
    /// Caches the inspector's first-form names and speed before Die overwrites those fields, so
    /// OnEnable can restore them for a reused instance.
    /// </summary>
    public void Awake()
    {
        attackType1 = stateAttack1;
        idleType1 = stateIdle;
        moveType1 = stateMove;
        speedRun = speedMoveFollowRoadDefault;
    }

    public override void OnEnable()
    {
        stateAttack1 = attackType1;
        // In the first form every attack slot plays the same animation.
        stateAttack2 = attackType1;
        stateAttack3 = attackType1;
        stateIdle = idleType1;
        stateMove = moveType1;

        countLife = 2;

        speedMoveFollowRoadDefault = speedRun;
        base.OnEnable();
    }

    public override void OnMove()
    {
        base.OnMove();
    }

    public override void Die()
    {
        countLife--;
        skeletonAnimation.AnimationState.ClearTracks();
        if (countLife <= 0)
        {
            base.Die();
        }
        else
        {
            // Hp goes back to StartHp, so the second form starts with full health.
            Hp = StartHp;
            skeletonAnimation.AnimationState.SetAnimation(0, dieType2, false);
            active = false;
            stateAttack1 = attackType2;
            stateAttack2 = attack2Type2;
            stateAttack3 = attack2Type2;
            stateIdle = idleType2;
            stateMove = moveType2;

            // Speed grows by half, truncated to int: 5 becomes 7.
            speedMoveFollowRoadDefault = (int)(speedMoveFollowRoadDefault * 1.5f);
            speedMoveFollowRoad = (int)(speedMoveFollowRoad * 1.5f);
            StartCoroutine(ChangeControl());
        }
    }

    IEnumerator ChangeControl()
    {
        // cantDie is held for the transformation's duration, then the move animation restarts and
        // CharacterAction resumes behaviour.
        cantDie = true;
        yield return new WaitForSeconds(skeletonAnimation.Skeleton.Data.FindAnimation(dieType2).duration);
        skeletonAnimation.AnimationState.ClearTracks();
        skeletonAnimation.AnimationState.SetAnimation(0, stateMove, true);
        cantDie = false;
        active = true;
        CharacterAction();
    }
}
