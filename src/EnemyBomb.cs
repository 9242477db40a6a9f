/*
 * A self-destructing enemy: finishing any attack animation kills it, and finishing its death
 * animation fades it out.
 */
using UnityEngine;

public class EnemyBomb : Enemy
{
    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name == stateAttack1 || trackEntry.Animation.Name == stateAttack2 || trackEntry.Animation.Name == stateAttack3)
        {
            Die();
        }

        if (trackEntry.Animation.Name == stateDie)
        {
            Fade();
        }
    }
    /// <summary>
    /// Static, so one flag is shared by all bombs and the explosion sound plays at most once per
    /// 0.5 seconds.
    /// </summary>
    public static bool canPlaySound = true;

    public override void Die()
    {
        if (canPlaySound)
        {
            canPlaySound = false;
            AudioManager.PlayStatic("EnemyBomb");
            Invoke("ActivePlaySound", 0.5f);
        }

        base.Die();
    }

    void ActivePlaySound()
    {
        canPlaySound = true;
    }
}
