/*
 * A wolf that bites up close and burns at range. PlayAttack faces the rival and picks stateAttack1
 * or stateAttack3 at even odds when within 0.7 horizontally, else stateAttack2; the attack event
 * then runs FarAttack for stateAttack2 and NearAttack for the others.
 */
using UnityEngine;

public class EnemyWolf : Enemy
{
    [SerializeField]
    Transform positionAttack;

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
        if (this.active)
        {
            // Burns each collider with a CharacterBase in the rectangle whose corners are the wolf
            // and positionAttack, not just the chosen rival, so it does not need rival to be set.
            Collider2D[] cols = Physics2D.OverlapAreaAll(transform.position, positionAttack.position, layerRival);
            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].GetComponent<CharacterBase>())
                {
                    cols[i].GetComponent<CharacterBase>().Burn(1, damage);
                }
            }
        }
    }

    void NearAttack()
    {
        // The bite hits only the current rival, once, at the event frame.
        if (rival != null && this.active)
        {
            AudioManager.PlayStatic(soundAttack);
            rival.GetComponent<CharacterBase>().Hit(damage, this.gameObject);
        }
    }
}
