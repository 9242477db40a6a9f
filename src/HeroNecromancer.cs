/*
 * Runs a melee hero that picks an attack animation by chance and then resolves the hit when the
 * Spine attack event fires. Crit animations deal double damage, the skill-3 animation launches a
 * fireball, and other animations hit the rival directly. SkillAction starts the cooldown, stops
 * moving and attacking, and plays the skill animation on track 4. That animation's attack event
 * damages every rival in range, and its completion restores movement and attack checks.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteRen.Fish.Common;
using Spine.Unity;
using System;

public class HeroNecromancer : Hero {
    [SpineAnimation]
    public string stateSkill;
    [SerializeField]
    GameObject fireBallSource;
    List<GameObject> listFireBall = new List<GameObject>();
    [SerializeField]
    Transform positionAttackSkill3;
    public override void PlayAttack()
    {
        if (rival != null)
        {
            float angle = 0;
            if (transform.position.x > rival.transform.position.x)
                angle = 180;
            Rotation(angle);
            string nameAni = null;
            // Chances use integer rolls from 1 to 100. stateAttack3 is chosen with 8 + 3 × level
            // percent, so level 2 gives 14%. A flying rival then forces stateAttack2, and finally
            // a GetRatioSkill3 percent roll can also switch to stateAttack2. Later checks override
            // earlier ones.
            int rSkill = DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill2);
            float rand = UnityEngine.Random.Range(1, 101);
            bool canUseSkill = rand <= 8 + rSkill * 3;
            if (canUseSkill)
                nameAni = stateAttack3;
            else
                nameAni = stateAttack1;
            if (rival.GetComponent<EnemyBase>().typeMove == CharacterBase.TypeMove.fly)
                nameAni = stateAttack2;
            float ratioSkill3 = DataBalance.GetRatioSkill3(typeArmy);
            float rand2 = UnityEngine.Random.Range(1, 101);
            bool canUseSkill2 = rand2 <= ratioSkill3;
            if (canUseSkill2)
                nameAni = stateAttack2;
            skeletonAnimation.AnimationState.SetAnimation(1, nameAni, false);
        }
    }

    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == eventAttack)
        {
            // Maps the animation that fired the event to an action. Note that stateSkill is not
            // stateAttack2, so its event also goes through ArmyAttack with plain damage before
            // HeroAttackSkill runs.
            Action callBack = null;
            float skillDamage = damage;
            if (trackEntry.Animation.Name == stateAttack3)
            {
                skillDamage = damage * 2;
                callBack = CallCritEffect;
            }
            if (trackEntry.Animation.Name == stateAttack2)
            {
                HeroUseSkill3();
            }
            else
            {
                ArmyAttack(skillDamage, callBack);
            }
            if (trackEntry.Animation.Name == stateSkill)
            {
                HeroAttackSkill();
            }
        }
    }
    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        base.SkeletonAnimation_AnimationState_Complete(trackEntry);
        // The end of the skill animation undoes HeroUseSkill: movement is allowed again, track 4
        // is cleared, and attack checks restart.
        if (trackEntry.Animation.Name == stateSkill)
        {
            canMove = true;
            skeletonAnimation.AnimationState.ClearTrack(4);
            CheckAttack();
        }
    }
    public override void ArmyAttack(float damage, Action callBack)
    {
        base.ArmyAttack(damage, callBack);
        if (rival != null)
            rival.GetComponent<CharacterBase>().Hit(damage, gameObject);
    }

    void HeroUseSkill3()
    {
        if (rival != null)
        {
            GameObject fb = MyLib.PullingObject(listFireBall, fireBallSource);
            fb.transform.position = positionAttackSkill3.transform.position;
            // The fireball aims at the rival's collider centre and carries the hero's full damage.
            fb.GetComponent<FireBallHeroNecromancer>().Fire(rival.transform.position + (Vector3)rival.GetComponent<Collider2D>().offset,
                damage, layerRival);
        }
    }

    public override void SkillAction()
    {
        base.SkillAction();
        HeroUseSkill();
    }

    public override void CancelSkill()
    {
        base.CancelSkill();
    }

    void HeroUseSkill()
    {
        heroManager.StartCountTime();
        canMove = false;
        StopCheckAttack();
        skeletonAnimation.AnimationState.SetAnimation(4, stateSkill, false);
    }

    void HeroAttackSkill()
    {
        // Every rival within the hero's range takes damage × (2 + skill4 level) / 2 ×
        // arrXDamageSkill[0], the entry that no other hero reads.
        int level = DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill4);
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, ranger, layerRival);
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].GetComponent<CharacterBase>().Hit(damage * (2 + level) / 2f * DataBalance.arrXDamageSkill[0], gameObject);
        }
    }
}
