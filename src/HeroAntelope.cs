/*
 * Runs a hero that deals area damage around itself and can shield every army unit. A normal attack
 * event can also trigger a ring of ten extra hits. The active skill plays a Spine animation on
 * track 4 and locks movement. When that animation's skill event fires, TurnSkill shields and heals
 * units. When the animation completes, movement is unlocked again. Shield and ring effects come
 * from pooled lists through MyLib.PullingObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class HeroAntelope : Hero
{

    [SerializeField] GameObject shieldSource;
    /// <summary>
    /// Pool of shield effects reused by ShieldForCharacter, one per shielded unit.
    /// </summary>
    List<GameObject> listShield = new List<GameObject>();

    [SpineAnimation]
    public string stateSkill;

    [SpineEvent]
    public string eventSkill;

    [SerializeField] GameObject effectSkill3Source;
    /// <summary>
    /// Pool of ring-hit effects, ten of which are pulled each time the ring triggers.
    /// </summary>
    List<GameObject> listEffectSkill3 = new List<GameObject>();

    public override void PlayAttack()
    {
        if (rival != null)
        {
            float angle = 0;
            if (transform.position.x > rival.transform.position.x)
            {
                angle = 180;
            }
            Rotation(angle);

            // The integer overload of Range excludes the upper bound, so this yields 1, 2 or 3 and
            // each attack animation is equally likely.
            int random = UnityEngine.Random.Range(1, 4);
            string state = random == 1 ? stateAttack1 : (random == 2 ? stateAttack2 : stateAttack3);
            skeletonAnimation.AnimationState.SetAnimation(1, state, false);
        }
    }
    public override void ArmyAttack(float damage, Action callBack)
    {
        base.ArmyAttack(damage, callBack);

        AudioManager.PlayStatic("BoomCannon");
        // The callback runs once here, before any target is hit, not once per target.
        callBack?.Invoke();

        // Targets inside ranger + sizeBody are hit only if they are active and also pass
        // MyLib.InRanger with the same radius.
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, ranger + sizeBody, layerRival);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].GetComponent<CharacterBase>().active
             && MyLib.InRanger(transform.position, cols[i].transform.position, ranger + sizeBody, .7f))
                cols[i].GetComponent<CharacterBase>().Hit(damage, gameObject);
        }

        //Skill
        float ratioSkill = DataBalance.GetRatioSkill3(typeArmy);
        // The integer Range gives 1..100, so a ratio of N triggers the ring N times in 100; with a
        // ratio of 20, rolls 1 to 20 trigger it.
        float randomSkill = UnityEngine.Random.Range(1, 101);
        if (randomSkill <= ratioSkill)
        {
            // j takes the values 0, 36, ..., 324, so ten points are spaced evenly around the hero.
            for (int j = 0; j < 360; j += 36)
            {
                float angle = j * Mathf.PI / 180;

                float raduis = 1f;
                float x = raduis * Mathf.Cos(angle);
                // Halving y gives an ellipse 1 wide and 0.5 tall; y is also copied into z. For j =
                // 90, the offset is (0, 0.5, 0.5).
                float y = raduis * Mathf.Sin(angle) * .5f;

                Vector3 positionHit = transform.position + new Vector3(x, y, y);
                // Each point checks its own 0.5 radius, so a target inside the circles of two
                // neighbouring points is hit once for each.
                Collider2D[] colls = Physics2D.OverlapCircleAll(positionHit, 0.5f, layerRival);
                for (int n = 0; n < colls.Length; n++)
                {
                    if (colls[n].GetComponent<CharacterBase>().active)
                    {
                        colls[n].GetComponent<CharacterBase>().Hit(damage, gameObject);
                    }
                }
                GameObject effect = MyLib.PullingObject(listEffectSkill3, effectSkill3Source, true);
                effect.transform.position = positionHit;
                effect.GetComponent<EffectManager>().Fade(0.5f, 1f);
            }
        }
    }

    void Skill3Control()
    {

    }

    public override void SkillAction()
    {
        // Clears the selected hero skill before the base action runs.
        ControlHero.Instance.SkillHero = null;

        base.SkillAction();

        heroManager.StartCountTime();
        skeletonAnimation.AnimationState.SetAnimation(4, stateSkill, false);
        // The empty animation is queued after the skill's full duration and mixes out over 0.2 s,
        // which clears track 4 once the skill has played.
        skeletonAnimation.AnimationState.AddEmptyAnimation(4, .2f, skeletonAnimation.Skeleton.Data.FindAnimation(stateSkill).Duration);

        // Movement stays locked until the Complete handler sees stateSkill finish.
        canMove = false;

        AudioManager.PlayStatic("HeroAntelopeShield");
    }
    void TurnSkill()
    {
        // Every ArmyBase in the scene is collected, and only the active flag filters them.
        ArmyBase[] arrArmy = GameObject.FindObjectsOfType<ArmyBase>();
        AudioManager.PlayStatic("HeroAntelopeSkill");

        for (int i = 0, length = arrArmy.Length; i < length; i++)
        {
            if (arrArmy[i].GetComponent<CharacterBase>().active)
            {
                ShieldForCharacter(arrArmy[i].GetComponent<CharacterBase>());
            }

        }
    }

    void ShieldForCharacter(CharacterBase character)
    {
        GameObject effect = MyLib.PullingObject(listShield, shieldSource, true);
        // The shield is scaled to 1.2 times the unit's body size, placed 0.1 toward the camera,
        // and parented so it follows the unit.
        effect.transform.localScale = 1.2f * character.sizeBody * Vector3.one;
        effect.transform.position = character.transform.position + new Vector3(0, 0, -0.1f);
        effect.transform.SetParent(character.transform);

        int level = DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill4);
        // The skill4 level indexes the duration table; the same time drives both the fade and the
        // shield.
        float time = DataBalance.timeSkillHeroAntelope[level];

        effect.GetComponent<EffectManager>().Fade(0.5f, time);

        character.Shield(time);
        // The heal is added straight to Hp as 100 × arrXDamageSkill[3].
        character.Hp += 100 * DataBalance.arrXDamageSkill[3];
    }

    public override void Die()
    {
        base.Die();

        AudioManager.PlayStatic("HeroAntelopeDie");
    }
    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        base.SkeletonAnimation_AnimationState_Event(trackEntry, e);

        if (e.Data.name == eventSkill)
        {
            TurnSkill();
        }
    }
    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        base.SkeletonAnimation_AnimationState_Complete(trackEntry);

        if (trackEntry.Animation.Name == stateSkill)
        {
            canMove = true;
        }
    }
}
