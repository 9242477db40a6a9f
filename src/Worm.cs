/*
 * Boss enemy driven by Spine animations and scripted from outside. Action plays the emerge
 * sequence, and active becomes true only when the rise animation completes. Down plays the death
 * animation. AttackRival queues an attack whose Spine event fires a pooled cannon bullet at the
 * stored rival. Hit cuts incoming damage at hpMin, so callers can hold the worm at a health floor.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public class Worm : EnemyBase
{
   [SpineAnimation] public string appear;
    [SpineAnimation] public string stateUp;
    [SpineAnimation] public string stateAttack;
    [SpineEvent] public string eventUp;
    [SerializeField]
    private GameObject bulletSource;
    [SerializeField]
    private Transform positionAttack;
    private CharacterBase rivalScript;
    private List<GameObject> listBullet = new List<GameObject>();
    /// <summary>
    /// Health floor: Hit cuts damage so Hp stops here, and callers lower it to let the fight
    /// progress.
    /// </summary>
    public float hpMin;

    public override void Start()
    {
        base.Start();
        Action();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Inactive after each enable until the stateUp animation completes.
        active = false;
    }

    public void Action()
    {
        skeletonAnimation.AnimationState.SetAnimation(0, appear, false);
        // stateUp starts 5 seconds after appear begins, then idle loops.
        skeletonAnimation.AnimationState.AddAnimation(0, stateUp, false, 5f);
        skeletonAnimation.AnimationState.AddAnimation(0, stateIdle, true, 0);
        AudioManager.PlayStatic("WormApear");
    }

    public override void OnDie()
    {
        base.OnDie();
    }

    public void Down()
    {
        skeletonAnimation.AnimationState.ClearTracks();
        skeletonAnimation.AnimationState.SetAnimation(0, stateDie, false);
        AudioManager.PlayStatic("WormDie");

    }

    public void AttackRival(CharacterBase rival)
    {
        rivalScript = rival;
        skeletonAnimation.AnimationState.SetAnimation(1, stateAttack1, false);
        // Track 1 overlays the attack on track 0. An empty animation queued after the attack's
        // duration, with a 0.2 second mix, fades it out so track 0 shows alone again.
        skeletonAnimation.AnimationState.AddEmptyAnimation(1, 0.2f, skeletonAnimation.Skeleton.Data.FindAnimation(stateAttack1).duration);
    }

    public override void SkeletonAnimation_AnimationState_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.SkeletonAnimation_AnimationState_Event(trackEntry, e);
        if (e.Data.Name == eventAttack)
        {
            GameObject bullet = MyLib.PullingObject(listBullet, bulletSource, true);
            bullet.transform.position = positionAttack.position;
            bullet.GetComponent<BulletBasicCannon>().damage = damage;
            bullet.GetComponent<BulletBasicCannon>().layerEnemy = layerRival;
            bullet.GetComponent<BulletBasicCannon>().rival = rivalScript;
            bullet.GetComponent<BulletBasicCannon>().Fire(rivalScript.transform.position, 4f, 2f);
            AudioManager.PlayStatic("WormAttack");
        }
    }

    public override void SkeletonAnimation_AnimationState_Complete(TrackEntry trackEntry)
    {
        base.SkeletonAnimation_AnimationState_Complete(trackEntry);
        if (trackEntry.Animation.Name == stateUp)
        {
            active = true;
        }
        
    }

    public override void Hit(float loss, GameObject assailant)
    {
        // With Hp 1000, hpMin 500 and loss 800, the loss becomes 500, the amount above the floor.
        if (Hp - loss < hpMin)
        {
            loss = Hp - hpMin;
        }
        base.Hit(loss, assailant);
    }
}
