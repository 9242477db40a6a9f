/*
 * Runs the Pig hero's summoned pet as a Hero variant. It takes HP and damage from BalanceHeroPig,
 * attacks every 0.5 s and cannot heal. It deals damage only on the attack animation's event and
 * hides itself when its death animation completes.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using System;

public class PetHeroPig : Hero
{
    public override void InitCharacter()
    {
        // The base init runs first, so these assignments override whatever it set.
        base.InitCharacter();
        onAttack = false;
        Rival = null;
        StartHp = BalanceHeroPig.hpPet;
        damage = BalanceHeroPig.damagePet;
        timeAttack = 0.5f;
        canHeal = false;

    }
    public void Init()
    {
        ArmyAction();
    }

    public override void Die()
    {
        base.Die();
        AudioManager.PlayStatic("PetPigDie");
    }
    
    public override void SkeletonAnimation_AnimationState_Complete(TrackEntry trackEntry)
    {
        base.SkeletonAnimation_AnimationState_Complete( trackEntry);
        if(trackEntry.Animation.Name == stateDie)
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The base handler is not called. Damage only lands when the attack event fires inside
    /// stateAttack1.
    /// </summary>
    public override void SkeletonAnimation_AnimationState_Event(TrackEntry trackEntry , Spine.Event e)
    {
        if(e.Data.Name == eventAttack && trackEntry.Animation.Name == stateAttack1)
        {
                // Passes a null callback, so no follow-up action runs after the hit.
                ArmyAttackNormal(damage,null);
        }
    }

    public override void PlayAttack()
    {
        if(Rival != null)
        {
            float angle = 0;
            // Faces left (180°) when the pet is to the right of its rival.
            if(transform.position.x > Rival.transform.position.x)
                angle = 180;
            Rotation(angle);
        }
        AudioManager.PlayStatic("PetPigAttack");
        // Uses track 1, leaving track 0's animation in place.
        skeletonAnimation.AnimationState.SetAnimation(1,stateAttack1,false);
    }
    public override void ArmyAttackNormal(float damage, Action callBack)
    {
        // With no rival, nothing happens, including the base attack logic.
        if(Rival)
        {
            base.ArmyAttackNormal(damage , callBack);
            Rival.GetComponent<CharacterBase>().Hit(damage, gameObject);      
        }
    }
}
