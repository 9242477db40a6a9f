/*
 * Runs a melee hero whose skill turns it into a larger, stronger form for 15 seconds. SkillAction
 * starts the cooldown and shows smoke, then calls Transformer after 0.3 s. Transformer scales
 * damage, health, speed and range, and schedules SetDefault to put them back. Each attack can also
 * freeze the rival for 5 seconds, based on a GetRatioSkill3 percent roll. rangerSave, taken in
 * Awake, is the base range that every change is measured from.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteRen.Fish.Common;
using System;

public class HeroPig : Hero {
    float rangerSave;
    [SerializeField]
    GameObject effectSkill3Source;
    List<GameObject> listEffectSkill3 = new List<GameObject>();

    [SerializeField]
    GameObject smokeSource;
    List<GameObject> listSmoke = new List<GameObject>();
    private void Awake()
    {
        // Awake runs before the first OnEnable and before any transform, so this holds the
        // unmodified range.
        rangerSave = ranger;
    }
    public override void PlayAttack()
    {
        if (rival != null)
        {
            float angle = 0;
            if (transform.position.x > rival.transform.position.x)
                angle = 180;
            Rotation(angle);
            // The integer Range(1, 4) returns 1 to 3, so each of the three attacks is equally
            // likely.
            int aniIndex = UnityEngine.Random.Range(1, 4);
            string nameAni = aniIndex == 1 ? stateAttack1 : (aniIndex == 2 ? stateAttack2 : stateAttack3);
            skeletonAnimation.AnimationState.SetAnimation(1, nameAni, false);
        }
    }
    public override void SkillAction()
    {
        base.SkillAction();
        heroManager.StartCountTime();
        GameObject smoke = MyLib.PullingObject(listSmoke, smokeSource);
        smoke.transform.position = transform.position + new Vector3(0, 0, -0.1f);
        smoke.GetComponent<EffectManager>().Off(2);
        // Cancelling first means a repeated skill restarts the 0.3 s delay instead of transforming
        // twice.
        CancelInvoke("Transformer");
        Invoke("Transformer", 0.3f);
    }
    void Transformer()
    {
        PlayAttack();
        transform.localScale = Vector3.one * 1.5f;
        int lv = DataArmy.GetLevel(typeArmy);
        int lSkill = DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill4);
        DataArmy.Info info = DataArmy.GetInfoFromLevel(typeArmy, lv);
        // Damage is rebuilt from the level table, not from the current damage, so a repeated
        // transform does not compound. With skill4 level 2, (2 + 2) / 2 = 2, giving double damage
        // (times arrXDamageSkill[2]) and MaxHp of 2 × StartHp. Level 0 gives 1×.
        damage = info.damage * (2 + lSkill) / 2f * DataBalance.arrXDamageSkill[2];
        MaxHp = (2 + lSkill) / 2f * StartHp;
        speedMove = speedMoveDefault * 1.5f;
        // Re-arming the timer makes each new transform last a full 15 seconds from now.
        CancelInvoke("SetDefault");
        Invoke("SetDefault", 15);
        ranger = 1.5f * rangerSave;
        SetRanger(ranger);
        canAttackFly = true;
        AudioManager.PlayStatic("HeroPigTransform");
    }
    /// <summary>
    /// Reverts the transform: normal scale, StartHp as MaxHp, table damage, default speed, base
    /// range, and no attacks on flying rivals.
    /// </summary>
    void SetDefault()
    {
        GameObject smoke = MyLib.PullingObject(listSmoke, smokeSource);
        smoke.transform.position = transform.position + new Vector3(0, 0, -0.1f);
        smoke.GetComponent<EffectManager>().Off(2);
        transform.localScale = Vector3.one;
        MaxHp = StartHp;
        int lv = DataArmy.GetLevel(typeArmy);
        DataArmy.Info info = DataArmy.GetInfoFromLevel(typeArmy, lv);
        damage = info.damage;
        speedMove = speedMoveDefault;
        SetRanger(rangerSave);
        canAttackFly = false;
    }
    public override void ArmyAttack(float damage, Action callBack)
    {
        base.ArmyAttack(damage, callBack);
        float ratioSkill3 = DataBalance.GetRatioSkill3(typeArmy);
        float rand = UnityEngine.Random.Range(1, 101);
        bool canUseSkill = rand <= ratioSkill3;
        AudioManager.PlayStatic("HeroPigAttack" + UnityEngine.Random.Range(1, 4));
        // The freeze applies only to a rival that is active, not already frozen and affected. The
        // hit below lands whether or not it is frozen.
        if (canUseSkill && rival!=null && rival.GetComponent<CharacterBase>().active 
            && !rival.GetComponent<CharacterBase>().isFreezeMove
            && rival.GetComponent<CharacterBase>().affected)
        {
            rival.GetComponent<CharacterBase>().FreezeMove(5);
            GameObject skill = MyLib.PullingObject(listEffectSkill3, effectSkill3Source);
            skill.transform.position = rival.transform.position + new Vector3(0, 0, -0.1f);
            // The ice effect is sized to the rival's box width: a width of 2 gives a scale of 3.
            float scale = rival.GetComponent<BoxCollider2D>().size.x * 1.5f;
            skill.transform.localScale = new Vector3(scale, scale, 1);
            skill.GetComponent<EffectManager>().Fade(0.5f, 5);
            AudioManager.PlayStatic("Freeze");
        }
        if (rival != null)
        {
            rival.GetComponent<CharacterBase>().Hit(damage, gameObject);
        }
    }
    /// <summary>
    /// Re-enabling resets scale, speed, range and the flying-attack flag to their base values.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        transform.localScale = Vector3.one;
        speedMove = speedMoveDefault;
        SetRanger(rangerSave);
        canAttackFly = false;
    }
    public override void Die()
    {
        base.Die();
        AudioManager.PlayStatic("HeroPigDie");
    }
}
