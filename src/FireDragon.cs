/*
 * Drives a dragon's Spine skeleton through a sleep and attack cycle, and turns its animation
 * events into sounds and area damage. Two endless coroutines queue clips: one on track 0 plays the
 * second sleep clip every 5 to 7 seconds, and the other plays a stand, attack and lie-down
 * sequence on track 1 every 25 to 30 seconds. The Spine handlers react as clips start, complete or
 * fire events. The attack event starts a two-second damage loop that shows the fire particle,
 * which is otherwise parked far off along z.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;
using Spine;

public class FireDragon : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;
    #region Animation
    [SpineAnimation]
    public string stateSleep1;
    [SpineAnimation]
    public string stateSleep2;
    [SpineAnimation]
    public string stateAttack;
    [SpineAnimation]
    public string stateStandUp;
    [SpineAnimation]
    public string stateLyingDown;
    [SpineAnimation]
    public string stateIdle;
    #endregion
    #region Event
    [SpineEvent]
    public string eventAttack;
    [SpineEvent]
    public string eventBreath;
    [SpineEvent]
    public string eventSleep;
    #endregion
    [SerializeField] private GameObject fireParticle;
    [SerializeField] private Transform pointAttack1;
    [SerializeField] private Transform pointAttack2;
    /// <summary>
    /// This is read on every tick, so a change to DataBalance.damageFireDragon also affects an
    /// attack that is already running.
    /// </summary>
    float damage{
        get{
            return DataBalance.damageFireDragon;
        }
    }
    void Start()
    {
        skeletonAnimation.AnimationState.SetAnimation(0, stateSleep1, true);
        skeletonAnimation.AnimationState.Event += EventAction;
        skeletonAnimation.AnimationState.Complete += CompleteAction;
        skeletonAnimation.AnimationState.Start += StartAction;
        StartCoroutine(IdleAction());
        StartCoroutine(AttackAction());
        // The fire particle stays hidden until the first attack event.
        EndAttack();
    }

    IEnumerator IdleAction()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(5f, 7f));
            // With a delay of 0, the clip plays after the current one on track 0, and sleep1 is
            // queued again as a loop so the track settles back into the base sleep.
            skeletonAnimation.AnimationState.AddAnimation(0, stateSleep2, false, 0);
            skeletonAnimation.AnimationState.AddAnimation(0, stateSleep1, true, 0);
        }
    }
    IEnumerator AttackAction()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(25f, 30f));
            // Track 1 plays over track 0, so the sleep loop keeps running underneath and shows
            // again once CompleteAction empties track 1.
            skeletonAnimation.AnimationState.SetAnimation(1, stateStandUp, false);
            skeletonAnimation.AnimationState.AddAnimation(1, stateIdle, false, 0);
            skeletonAnimation.AnimationState.AddAnimation(1, stateAttack, false, 0);
            skeletonAnimation.AnimationState.AddAnimation(1, stateIdle, false, 0);
            skeletonAnimation.AnimationState.AddAnimation(1, stateLyingDown, false, 0);
        }
    }

    void CompleteAction(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name == stateLyingDown)
        {
            // Fades track 1 out over 0.2 seconds, which hands the pose back to the sleep on track
            // 0.
            skeletonAnimation.AnimationState.SetEmptyAnimation(1, .2f);
        }
    }
    void EventAction(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == eventAttack)
        {
            AudioManager.PlayStatic(AudioList.DragonFire);
            // Damage comes only from this event, so its timing follows where the event sits in the
            // attack clip.
            Attack();
        }
        if (e.Data.Name == eventBreath)
        {
            AudioManager.PlayStatic(AudioList.DragonBreath);
        }
        if (e.Data.Name == eventSleep)
        {
            AudioManager.PlayStatic(AudioList.DragonSleep);
        }
    }
    void StartAction(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name == stateStandUp)
        {
            AudioManager.PlayStatic(AudioList.DragonStand);
        }
        if (trackEntry.Animation.Name == stateLyingDown)
        {
            // Lying down reuses the stand sound.
            AudioManager.PlayStatic(AudioList.DragonStand);
        }
        if (trackEntry.Animation.Name == stateSleep2)
        {
            AudioManager.PlayStatic(AudioList.DragonSleep2);
        }
    }

    void Attack()
    {
        StartCoroutine(AttackControl());
    }
    void EndAttack()
    {
        // The particle is moved 1000 units behind its parent instead of being disabled.
        fireParticle.transform.localPosition = new Vector3(0, 0, -1000);
    }
    IEnumerator AttackControl()
    {
        fireParticle.transform.localPosition = Vector3.zero;
        float tAttack = 2;
        float t = 0;
        float tJump = .2f;
        // Each 0.2 s tick hits every CharacterBase overlapping the rectangle between the two
        // points for damage * 0.2 / 2, a tenth of damage. A character that stays inside for the
        // whole two seconds takes about the full damage value.
        while (t < tAttack)
        {
            var cols = Physics2D.OverlapAreaAll(pointAttack1.position, pointAttack2.position);
            for (int i = 0; i < cols.Length; i++)
            {
                CharacterBase c = cols[i].GetComponent<CharacterBase>();
                if (c != null)
                {
                    c.Hit(damage * tJump / tAttack, gameObject);
                }
            }
            t += tJump;
            yield return new WaitForSeconds(tJump);
        }
        EndAttack();
    }
}
