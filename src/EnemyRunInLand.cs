/*
 * An enemy that alternates between travelling and holding position to shoot. ActionControl loops:
 * 10 seconds moving with its collider off, then an appear animation and 20 seconds idle with its
 * collider on, during which CanMoveOnRoad is false and CheckAttackControl fires bullets at rivals
 * in range. Each phase change first waits until the enemy is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
public class EnemyRunInLand : EnemyBase
{
    [SpineAnimation]
    public string stateApear;

    CharacterBase rivalScript;

    [SerializeField]
    Transform positionAttack;
    [SerializeField]
    GameObject bulletSource;

    bool onIdleToAttack;

    Coroutine checkAttackControl;
    List<GameObject> listBullet = new List<GameObject>();

    public override void Start()
    {
        base.Start();
    }

    public override void OnMove()
    {
        base.OnMove();

        skeletonAnimation.AnimationState.SetAnimation(0, stateMove, true);
    }

    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if(e.Data.Name == eventAttack)
        {
            Attack();
        }
    }

    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        if(trackEntry.Animation.Name == stateDie)
        {
            Fade();
        }
    }

    public override void OnDie()
    {
        base.OnDie();
        skeletonAnimation.AnimationState.ClearTracks();
        skeletonAnimation.AnimationState.SetAnimation(0, stateDie, false);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        StartCoroutine(ActionControl());
    }

    IEnumerator ActionControl()
    {
        // OnMove sets animations on skeletonAnimation, so the loop waits until it exists.
        yield return new WaitUntil(() => skeletonAnimation != null);
        while (true)
        {
            yield return new WaitUntil(() => active);
            OnMove();
            // A disabled collider is not found by Physics2D overlap queries, so it cannot be
            // picked up while travelling.
            GetComponent<Collider2D>().enabled = false;

            yield return new WaitForSeconds(10);

            yield return new WaitUntil(() => active);
            onIdleToAttack = true;
            GetComponent<Collider2D>().enabled = true;
            skeletonAnimation.AnimationState.SetAnimation(0, stateApear, false);
            // The idle loop is queued to follow the appear animation on the same track.
            skeletonAnimation.AnimationState.AddAnimation(0, stateIdle, true, 0);
            CheckAttack();


            yield return new WaitForSeconds(20);

            yield return new WaitUntil(() => active);
            onIdleToAttack = false;
            StopCheckAttack();
        }
    }

    public override bool CanMoveOnRoad()
    {
        return base.CanMoveOnRoad() && onIdleToAttack == false;
    }

    void StopCheckAttack()
    {
        if (checkAttackControl != null)
        {
            StopCoroutine(checkAttackControl);
        }
    }

    void CheckAttack()
    {
        // Stopping first keeps only one scan loop running if CheckAttack is called again.
        StopCheckAttack();
        checkAttackControl = StartCoroutine(CheckAttackControl());
    }

    IEnumerator CheckAttackControl()
    {
        while (true)
        {
            // With no rival in range it rescans every 0.5 seconds; otherwise it attacks each found
            // collider in turn, waiting timeAttack between shots, and scans again after the last.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, distanceCheckAttack, layerRival);
            if (cols != null && cols.Length > 0)
            {
                for (int i = 0; i < cols.Length; i++)
                {
                    rivalScript = cols[i].GetComponent<CharacterBase>();
                    CallAttack();
                    yield return new WaitForSeconds(timeAttack);
                }
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    void CallAttack()
    {
        skeletonAnimation.AnimationState.SetAnimation(1, stateAttack1, false);
        // Queues an empty animation after the attack's full length with a 0.2 mix, so track 1
        // fades out and track 0 shows again.
        skeletonAnimation.AnimationState.AddEmptyAnimation(1, 0.2f, skeletonAnimation.Skeleton.Data.FindAnimation(stateAttack1).duration);
    }

    void Attack()
    {
        // rivalScript is set by the scan, but the bullet fires on the later Spine event, so the
        // target is rechecked for still being active.
        if (rivalScript != null && rivalScript.active)
        {
            GameObject bullet = MyLib.PullingObject(listBullet, bulletSource, true);
            bullet.transform.position = positionAttack.position;
            bullet.GetComponent<BulletEnemyInLand>().damage = damage;
            bullet.GetComponent<BulletEnemyInLand>().speed = 2.0f;
            bullet.GetComponent<BulletEnemyInLand>().Fire(rivalScript);
        }
    }
}
