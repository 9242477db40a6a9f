/*
 * Runs a ranged hero that attacks with a ring of six bullets and has an aimed area skill.
 * SkillAction sets isUseSkill, and the touch handlers registered in Start read it: while the
 * pointer is held, an indicator follows it, and on release every rival near the release point is
 * hit. CancelSkill and OnTouchUp clear the flag again. While enabled, two coroutines run on their
 * own. One hits rivals that newly touch either posSkill point, and the other queues an idle
 * animation every 20 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenteRen.Fish.Common;
using Spine.Unity;
using System;

public class HeroMagic : Hero
{
    [SerializeField]
    GameObject bulletSource;

    [SerializeField]
    GameObject effectSkillSource;

    [SerializeField]
    Transform positionAttack;

    [SerializeField]
    GameObject rangerSkillObjectSource;
    GameObject rangerSkillObject;
    [SpineAnimation]
    public string stateActionOnIdle;

    List<GameObject> listBullet = new List<GameObject>();
    List<GameObject> listEffectSkill = new List<GameObject>();
    bool isUseSkill;
    [SerializeField]
    Transform[] posSkill;
    List<Collider2D>[] listRivalSkill3 = new List<Collider2D>[2];
    /// <summary>
    /// Hooks the three pointer events to this hero's handlers and creates the range indicator
    /// hidden.
    /// </summary>
    public override void Start()
    {
        base.Start();
        var control = OnButton.CreateButtonControl();
        control.onMouseDown += OnTouchDown;
        control.onMouseInput += OnTouch;
        control.onMouseUp += OnTouchUp;
        rangerSkillObject = MyLib.CreateObject(rangerSkillObjectSource, rangerSkillObject);
        rangerSkillObject.SetActive(false);
    }
    IEnumerator ActionOnIdle()
    {
        while (true)
        {
            // Queues the idle animation on track 4 after each 20-second wait. The empty animation
            // that follows has a 0.2 mix and is delayed by the clip's own duration, so the track
            // fades back out once the clip ends.
            yield return new WaitForSeconds(20f);
            skeletonAnimation.AnimationState.AddAnimation(4, stateActionOnIdle, false, 0f);
            skeletonAnimation.AnimationState.AddEmptyAnimation(4, 0.2f, skeletonAnimation.Skeleton.Data.FindAnimation(stateActionOnIdle).duration);
        }
    }
    /// <summary>
    /// Unity stops coroutines when an object is disabled, so both loops are started again on every
    /// enable. The indicator can still be null here because the first OnEnable runs before Start
    /// creates it.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(Skill3Action());
        isUseSkill = false;
        if (rangerSkillObject != null)
            rangerSkillObject.SetActive(false);
        StartCoroutine(ActionOnIdle());
    }
    public override void PlayAttack()
    {
        // Faces the rival: the angle becomes 180 when the rival is to the left.
        if (rival != null)
        {
            float angle = 0;
            if (transform.position.x > rival.transform.position.x)
                angle = 180;
            Rotation(angle);
        }
        skeletonAnimation.AnimationState.SetAnimation(1, stateAttack2, false);
    }
    /// <summary>
    /// Only the base call receives the damage parameter; each bullet instead gets this.damage / 6,
    /// so the six together add up to one full damage.
    /// </summary>
    public override void ArmyAttack(float damage, Action callBack)
    {
        base.ArmyAttack(damage, callBack);
        if (rival != null)
        {
            float range = 1;
            // i takes the values 0, 60, …, 300, giving six aim points one unit from
            // positionAttack, one every 60 degrees. The last Fire argument grows in steps of 0.1,
            // from 0 to 0.5.
            for (int i = 0; i < 360; i += 60)
            {
                float angle = i * Mathf.PI / 180;
                Vector3 add = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * range;
                GameObject bullet = MyLib.PullingObject(listBullet, bulletSource);
                bullet.transform.position = positionAttack.position;
                Vector3 target = positionAttack.position + add;
                // The rival's aim point is its transform plus its collider offset, which is the
                // collider's centre.
                Vector3 posRival = rival.transform.position + (Vector3)rival.GetComponent<Collider2D>().offset;
                bullet.GetComponent<BulletHeroMagic>().damage = this.damage / 6f;
                bullet.GetComponent<BulletHeroMagic>().layerRival = layerRival;
                bullet.GetComponent<BulletHeroMagic>().rival = rival.GetComponent<CharacterBase>();
                bullet.GetComponent<BulletHeroMagic>().attacker = gameObject;
                bullet.GetComponent<BulletHeroMagic>().Fire(posRival, target, callBack, i / 600f);
            }
        }
    }
    public override void SkillAction()
    {
        base.SkillAction();
        isUseSkill = true;
    }
    public override void CancelSkill()
    {
        base.CancelSkill();
        isUseSkill = false; 
        if (rangerSkillObject)
            rangerSkillObject.SetActive(false);
    }
    void OnTouch()
    {
        // The UI-camera point tests whether the pointer is over a skill button or the hero panel.
        // If it is, or if this hero is inactive, the indicator is hidden instead of following.
        if (isUseSkill)
        {
            Vector3 posCheck = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            if (MyLib.GetTypeOnPosition<HeroSkillButton>(posCheck) == null
                && MyLib.GetTypeOnPosition<HeroManager>(posCheck) == null && active)
            {
                rangerSkillObject.SetActive(true);
                Vector3 pos = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
                // Fixed depth replaces the depth that comes from the camera.
                pos.z = -5;
                rangerSkillObject.transform.position = pos;
            }
            else
                rangerSkillObject.SetActive(false);
        }
    }
    void OnTouchDown()
    {
        // Stops the screen from scrolling while the player drags to aim the skill.
        if (isUseSkill)
            GameManager.instance.scrollScreen = false;
    }
    void OnTouchUp()
    {
        if (isUseSkill)
        {
            // The sound plays on every release while aiming, including a release over the UI,
            // which casts nothing.
            AudioManager.PlayStatic("HeroMagicSkill");
            Vector3 posCheck = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            if (MyLib.GetTypeOnPosition<HeroSkillButton>(posCheck) == null
                && MyLib.GetTypeOnPosition<HeroManager>(posCheck) == null)
            {
                Vector2 posTarget = (Vector2)ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
                Collider2D[] rivals = Physics2D.OverlapCircleAll(posTarget, 2f, layerRival);
                // The cast animation plays on track 2 only if at least one rival lies within
                // radius 2 of the release point. The empty animation then fades the track out
                // after the clip's duration.
                if (rivals != null && rivals.Length > 0)
                {
                    skeletonAnimation.AnimationState.SetAnimation(2, stateAttack1, false);
                    skeletonAnimation.AnimationState.AddEmptyAnimation(2, 0.2f, skeletonAnimation.Skeleton.Data.FindAnimation(stateAttack1).duration);
                }
                // Two effects with no target and zero damage are placed at random around the
                // release point. Their x offset is in [-2, 2], and one shared random value in
                // [-1.5, 1.5] sets both y and z.
                for (int j = 0; j < 2; j++)
                {
                    GameObject effectSkill = MyLib.PullingObject(listEffectSkill, effectSkillSource);
                    float rand = UnityEngine.Random.Range(-1.5f, 1.5f);
                    effectSkill.transform.position = (Vector3)posTarget + new Vector3(UnityEngine.Random.Range(-2f, 2f), rand, rand);
                    effectSkill.GetComponent<SkillHeroMagic>().attacker = gameObject;
                    effectSkill.GetComponent<SkillHeroMagic>().Attack(null, 0, UnityEngine.Random.Range(0f, 1f));
                }
                // Each rival in the circle gets its own effect one unit in front of it, dealing
                // damage × arrXDamageSkill[5].
                for (int i = 0; i < rivals.Length; i++)
                {
                    CharacterBase character = rivals[i].GetComponent<CharacterBase>();
                    GameObject effectSkill = MyLib.PullingObject(listEffectSkill, effectSkillSource);
                    effectSkill.transform.position = character.transform.position + new Vector3(0, 0, -1);
                    effectSkill.GetComponent<SkillHeroMagic>().Attack(character, damage * DataBalance.arrXDamageSkill[5], UnityEngine.Random.Range(0f, 1f));
                }
                heroManager.StartCountTime();
            }
            else
            {
                // A release over the UI casts nothing and clears the hero's selected skill instead
                // of starting the cooldown.
                if (ControlHero.Instance)
                    ControlHero.Instance.SkillHero = null;
            }
            // Whichever branch ran, the indicator is hidden and aiming mode ends.
            rangerSkillObject.SetActive(false);
            SetActiveRanger(false);
            isUseSkill = false;
        }
    }
    /// <summary>
    /// Every 0.1 s while active, each of the two points is scanned with radius 0.2. A collider is
    /// hit only if it was absent in the previous scan of that point, so a rival resting on a point
    /// is hit once. It is hit again only after leaving and coming back.
    /// </summary>
    IEnumerator Skill3Action()
    {
        listRivalSkill3[0] = new List<Collider2D>();
        listRivalSkill3[1] = new List<Collider2D>();
        while (true)
        {
            yield return new WaitUntil(() => active);
            for (int i = 0; i < 2; i++)
            {
                Collider2D[] cols = Physics2D.OverlapCircleAll(posSkill[i].position, 0.2f, layerRival);
                for (int j = 0; j < cols.Length; j++)
                {
                    Collider2D col = cols[j];
                    if (col != null && !listRivalSkill3[i].Contains(col))
                    {
                        CharacterBase rival = col.GetComponent<CharacterBase>();
                        rival = col.GetComponent<CharacterBase>();
                        // Damage per contact is damage × GetRatioSkill3 / 20. For example, damage
                        // 100 with ratio 10 gives 50.
                        rival.Hit(damage * DataBalance.GetRatioSkill3(typeArmy) / 20f, gameObject);
                        AudioManager.PlayStatic("Skill3heroMagic");
                    }
                }
                // Replaces the point's list with this scan, so the next scan compares against
                // current contacts only.
                listRivalSkill3[i] = cols.ToList();
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    public override void Die()
    {
        base.Die();
        AudioManager.PlayStatic("HeroMagicDie");
    }
}
