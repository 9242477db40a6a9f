/*
 * A knife-thrower that fights at two ranges. PlayAttack faces its rival and, when within 0.7
 * horizontally, picks stateAttack1 or stateAttack3 at even odds, otherwise stateAttack2. On the
 * attack event, stateAttack2 launches a pooled Arrow from positionAttack and any other animation
 * hits the rival directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyThrowKnife : Enemy
{
    [SerializeField]
    Transform positionAttack;
    [SerializeField]
    GameObject knifeSource;

    List<GameObject> listKnife = new List<GameObject>();

    protected override void PlayAttack()
    {
        float rotate = 0;
        if (transform.position.x > rival.transform.position.x)
        {
            rotate = 180;
        }
        Rotation(rotate);



        if (IsNearAttack())
        {
            // Random.Range with ints excludes its upper bound, so check is 1 or 2.
            int check = Random.Range(1, 3);
            string state = check == 1 ? (stateAttack1) : (stateAttack3);
            skeletonAnimation.AnimationState.SetAnimation(1, state, false);

        }
        else
        {
            skeletonAnimation.AnimationState.SetAnimation(1, stateAttack2, false);
        }
    }

    bool IsNearAttack()
    {
        return Mathf.Abs(transform.position.x - rival.transform.position.x) < 0.7f;
    }

    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == eventAttack)
        {
            if (trackEntry.Animation.Name == stateAttack2)
            {
                FarAttack();
            }
            else
            {
                NearAttack();
            }
        }
    }

    void FarAttack()
    {
        if (rival != null && this.active)
        {
            // Facing is recomputed from the rival's position at release, not from when the
            // animation began.
            float rotate = 0;

            if (transform.position.x > rival.transform.position.x)
            {
                rotate = 180;
            }

            Rotation(rotate);

            GameObject arrow = MyLib.PullingObject(listKnife, knifeSource, true);
            arrow.transform.position = positionAttack.position;
            arrow.GetComponent<Arrow>().layerEnemy = layerRival;
            arrow.GetComponent<Arrow>().damage = damage;
            arrow.GetComponent<Arrow>().rival = rival.GetComponent<CharacterBase>();
            // Aimed at the rival's position at this moment, with the rival itself also handed to
            // the arrow.
            arrow.GetComponent<Arrow>().Fire(rival.transform.position, 2f, 1.5f);

            AudioManager.PlayStatic("FireArrow");
        }
    }

    void NearAttack()
    {
        if (rival != null && this.active)
        {
            AudioManager.PlayStatic(soundAttack);
            // Near hits need no projectile: damage lands at the event frame if the rival still
            // exists and this enemy is active.
            rival.GetComponent<CharacterBase>().Hit(damage, this.gameObject);
        }
    }
}
