using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A soldier of the soldier tower: stands at its place round the tower's rally point and fights
/// there (ArmyBase); it tells the tower of its death and fades out after its die animation.
/// </summary>
public class Army : ArmyBase
{
    [HideInInspector]
    public Vector3 offSetPosition;
    [HideInInspector]
    public FortressSoldier fortressSoldier;
    public Action callBackOnDie;

    public override void InitCharacter()
    {
        base.InitCharacter();
        // The tower sets hit points and damage by its levels; the pace of attacks starts here.
        timeAttack = DataArmy.GetInfo(typeArmy).timeAttack;
    }

    public void SetPositionStand(Vector3 position)
    {
        positionStand = position;
    }

    public void HellFire(float timeHellFire)
    {
        StartCoroutine(HellFireControl(timeHellFire));
    }

    private IEnumerator HellFireControl(float timeHellFire)
    {
        // Like the arrow tower's shots, the soldiers strike five times as fast while it burns; an
        // upgrade during the burn sets a fresh interval, which stays as it is.
        timeAttack /= 5f;
        float timeFire = timeAttack;
        yield return new WaitForSeconds(timeHellFire);
        if (timeAttack == timeFire) timeAttack *= 5f;
    }

    public override void OnMove()
    {
        if (active)
        {
            skeletonAnimation.AnimationState.SetAnimation(0, stateMove, true);
        }
    }

    public override void OnIdle()
    {
        if (active)
        {
            skeletonAnimation.AnimationState.SetAnimation(0, stateIdle, true);
        }
    }

    public override void Die()
    {
        base.Die();
        StopCheckAttack();
        StopMove();
    }

    public override void OnDie()
    {
        base.OnDie();
        skeletonAnimation.AnimationState.ClearTracks();
        skeletonAnimation.AnimationState.SetAnimation(0, stateDie, false);
        if (callBackOnDie != null)
        {
            callBackOnDie();
        }
    }

    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        base.SkeletonAnimation_AnimationState_Complete(trackEntry);
        if (trackEntry.Animation.Name == stateDie)
        {
            Fade();
        }
    }
}
