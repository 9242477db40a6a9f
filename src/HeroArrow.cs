/*
 * Runs an archer hero. At range it fires pooled arrows and may loose a five-arrow fire volley;
 * close up it strikes in melee. Its active skill is aimed by dragging. Start hooks touch handlers
 * to an OnButton control. SkillAction sets isUseSkill, OnTouch moves a range marker under the
 * pointer, and OnTouchUp stores the target and plays stateAttack3 on track 4 with stateSkill =
 * skill4. When that animation's attack event fires, stateSkill chooses between the dragon shot and
 * the volley. Each animation event rolls its own critical hit.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroArrow : Hero
{
    [SerializeField] Transform positionAttack;

    [SerializeField] GameObject arrowSource;
    [SerializeField] GameObject arrowFireSource;
    List<GameObject> listArrow = new List<GameObject>();
    List<GameObject> listArrowFire = new List<GameObject>();

    [Spine.Unity.SpineEvent]
    public string nameEventNearAttack;

    [SerializeField] GameObject rangerSkillObjectSource;
    /// <summary>
    /// Single aiming marker created in Start, shown only while the skill is being aimed.
    /// </summary>
    GameObject rangerSkillObject;

    /// <summary>
    /// Chooses what a stateAttack3 attack event does; PlayAttack sets skill3 and OnTouchUp sets
    /// skill4, and nothing here resets it, so it keeps its last value.
    /// </summary>
    private StateSkill stateSkill;

    public enum StateSkill
    {
        skill1,
        skill2,
        skill3,
        skill4,
    }
    [SerializeField]
    Transform positionAttackSkill;
    /// <summary>
    /// True from SkillAction until release or CancelSkill; every touch handler does nothing while
    /// it is false.
    /// </summary>
    bool isUseSkill = false;
    [SerializeField] GameObject skillHeroSource;
    List<GameObject> listSkillHero = new List<GameObject>();

    /// <summary>
    /// World point chosen on release, kept until the animation event fires AttackSkillDragon.
    /// </summary>
    Vector3 positionSkill = new Vector3();

    public override void Start()
    {
        base.Start();

        OnButton controlButton = OnButton.CreateButtonControl();
        controlButton.onMouseUp += OnTouchUp;
        controlButton.onMouseDown += OnTouchDown;
        controlButton.onMouseInput += OnTouch;

        rangerSkillObject = MyLib.CreateObject(rangerSkillObjectSource, rangerSkillObject, true);
        rangerSkillObject.SetActive(false);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The null check covers OnEnable running before Start, when the marker does not exist yet.
        isUseSkill = false;
        if (rangerSkillObject != null)
        {
            rangerSkillObject.SetActive(false);
        }
    }

    public override void ArmyAttack(float damage, Action callBack)
    {
        // Damage is doubled before it reaches the base call and the arrow, so stateAttack1 arrows
        // deal twice the value passed in.
        damage *= 2;
        base.ArmyAttack(damage, callBack);

        // The arrow aims at the rival's position plus its collider offset and carries the callback
        // as its on-hit action.
        if (rival != null)
            FireArrow(positionAttack, damage, 2, rival.GetComponent<Collider2D>().offset, rival, callBack, false);

    }
    /// <summary>
    /// Fires five fire arrows, one per frame, each aimed within ±0.3 of the collider offset in x
    /// and y, with y copied into z. It uses the hero's damage field rather than an attack argument.
    /// </summary>
    IEnumerator ControlFireArrows(GameObject rival, Action callBack)
    {

        for (int i = 0; i < 5; i++)
        {
            float randomY = UnityEngine.Random.Range(-.3f, 0.3f);
            FireArrow(positionAttackSkill, damage, 2, (Vector3)rival.GetComponent<Collider2D>().offset + new Vector3(UnityEngine.Random.Range(-.3f, .3f), randomY, randomY), rival, callBack, true);
            yield return null;
        }
        yield return null;
    }

    void FireArrow(Transform positionAttack, float damage, float ratioAngleArrow, Vector3 offset, GameObject rival, Action callBack, bool hasFire)
    {
        GameObject arrow = null;
        // Fire arrows and plain arrows use separate pools so that each pool only ever holds one
        // prefab.
        if (hasFire)
        {
            arrow = MyLib.PullingObject(listArrowFire, arrowFireSource, true);
        }
        else
        {
            arrow = MyLib.PullingObject(listArrow, arrowSource, true);
        }


        arrow.transform.position = positionAttack.position;
        arrow.GetComponent<Arrow>().damage = damage;
        arrow.GetComponent<Arrow>().rival = rival.GetComponent<CharacterBase>();
        arrow.GetComponent<Arrow>().onCollisionEnemy = callBack;
        arrow.GetComponent<Arrow>().attacker = this.gameObject;
        arrow.GetComponent<Arrow>().Fire(rival.transform.position + offset, ratioAngleArrow, 2);

        AudioManager.PlayStatic("FireArrow");
    }

    public override void ReturnDefault()
    {
        base.ReturnDefault();
    }

    public override void PlayAttack()
    {
        float angle = 0;
        if (transform.position.x > rival.transform.position.x)
        {
            angle = 180;
        }
        Rotation(angle);

        //Check Distance
        if (Vector3.Distance(transform.position, rival.transform.position) > .5f)
        {
            string state = stateAttack1;

            float ratioSkill = UnityEngine.Random.Range(1, 101);
            // A 1..100 roll at or below the ratio, as for the other heroes: a ratio of N gives N
            // chances in 100.
            if (ratioSkill <= DataBalance.GetRatioSkill3(typeArmy))
            {
                state = stateAttack3;
                // Marks the coming stateAttack3 event as the volley rather than the dragon shot.
                stateSkill = StateSkill.skill3;
            }

            //Attack
            skeletonAnimation.AnimationState.SetAnimation(1, state, false);

        }
        else
        {
            //Attack
            skeletonAnimation.AnimationState.SetAnimation(1, stateAttack2, false);
        }

    }
    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        int level = DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill2);

        //Critical Hit
        int random = UnityEngine.Random.Range(1, 101);
        // Crit chance is 8 + 3 × level in 100; at skill2 level 2, rolls 1 to 14 crit, double the
        // damage and add the crit effect callback.
        bool crit = random <= 8 + level * 3;
        float dame = damage;
        Action callback = null;
        if (crit)
        {
            dame = damage * 2;
            callback = CallCritEffect;
        }

        //Attack
        if (e.Data.Name == eventAttack)
        {
            if (trackEntry.Animation.Name == stateAttack1)
            {
                // ArmyAttack doubles again, so a crit arrow deals four times the field: with
                // damage 10, dame is 20 and the arrow carries 40.
                ArmyAttack(dame, callback);
            }
            else if (trackEntry.Animation.Name == stateAttack3)
            {
                if (stateSkill == StateSkill.skill4)
                {
                    AttackSkillDragon();
                }
                if (stateSkill == StateSkill.skill3)
                {
                    AttackSkill3();
                }
            }
        }
        if (e.Data.Name == nameEventNearAttack)
        {
            AudioManager.PlayStatic("Sword5");
            // Calls the base directly, which skips this class's doubling, then applies the hit to
            // the rival itself.
            base.ArmyAttack(dame, callback);

            if (rival != null && rival.GetComponent<CharacterBase>().active)
            {
                rival.GetComponent<CharacterBase>().Hit(dame, gameObject);
            }

        }
    }
    private void AttackSkill3()
    {
        if (rival != null)
        {
            StartCoroutine(ControlFireArrows(rival, null));

        }
    }
    public override void SkillAction()
    {
        base.SkillAction();
        isUseSkill = true;
    }
    public override void CancelSkill()
    {
        isUseSkill = false;
        if (rangerSkillObject)
        {
            rangerSkillObject.SetActive(false);
        }
        base.CancelSkill();
    }
    void ControlUseSkill(Vector3 position)
    {
        int level = DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill4);

        GameObject skillHero = MyLib.PullingObject(listSkillHero, skillHeroSource, true);
        // The trail on child index 1 is cleared so that a reused projectile does not streak from
        // its last position.
        skillHero.transform.GetChild(1).GetComponent<TrailRenderer>().Clear();
        skillHero.transform.position = positionAttack.position;

        float angle = skillHero.transform.position.x > position.x ? 180 : 0;
        skillHero.transform.rotation = Quaternion.Euler(0, angle, 0);

        // Damage scales by (2 + level) / 2: level 0 gives damage × arrXDamageSkill[1], and level 2
        // gives twice that.
        skillHero.GetComponent<SkillDragon>().damage = damage * DataBalance.arrXDamageSkill[1] * (2 + level) / 2f;
        skillHero.GetComponent<SkillDragon>().layerEnemy = layerRival;
        skillHero.GetComponent<SkillDragon>().rangerBullet = DataBalance.rangerUltiHeroArrow;
        skillHero.GetComponent<SkillDragon>().attacker = gameObject;
        skillHero.GetComponent<SkillDragon>().Fire(position);

    }
    void OnTouch()
    {
        if (isUseSkill)
        {
            // The pointer is tested in UI space against the skill button and hero panel; the
            // marker shows only when it is over neither and the hero is active.
            Vector3 posMouseUI = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            if (MyLib.GetTypeOnPosition<HeroSkillButton>(posMouseUI) == null && MyLib.GetTypeOnPosition<HeroManager>(posMouseUI) == null && active)
            {
                rangerSkillObject.SetActive(true);
                Vector3 posMouse = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
                posMouse.z = -5;
                rangerSkillObject.transform.position = posMouse;
            }
            else
            {
                rangerSkillObject.SetActive(false);
            }


        }
    }
    private void OnTouchDown()
    {
        // Stops screen scrolling while aiming so the drag does not also pan the view.
        if (isUseSkill)
            GameManager.instance.scrollScreen = false;
    }
    private void OnTouchUp()
    {
        if (isUseSkill)
        {
            Vector3 posMouseUI = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            // Aiming ends on any release; the checks below only decide whether the skill fires.
            rangerSkillObject.SetActive(false);

            SetActiveRanger(false);

            isUseSkill = false;

            if (MyLib.GetTypeOnPosition<HeroSkillButton>(posMouseUI) == null && MyLib.GetTypeOnPosition<HeroManager>(posMouseUI) == null)
            {
                // If the hero is inactive or stunned, nothing is cast, and unlike the UI branch
                // SkillHero is left as it is.
                if (active && IsStun == false)
                {
                    positionSkill = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
                    float angle = 0;
                    if (transform.position.x > positionSkill.x)
                    {
                        angle = 180;
                    }
                    Rotation(angle);

                    skeletonAnimation.AnimationState.SetAnimation(4, stateAttack3, false);
                    // An empty animation queued after the attack's full duration clears track 4
                    // with a 0.2 s mix.
                    skeletonAnimation.AnimationState.AddEmptyAnimation(4, .2f, skeletonAnimation.Skeleton.Data.FindAnimation(stateAttack3).Duration);

                    stateSkill = StateSkill.skill4;

                    StopMove();
                    StopCheckAttack();
                    StopMovetoFlag();

                    // Movement and attack checks stop and the flag is set to the current spot, so
                    // the hero stays put while casting.
                    positionFlag = transform.position;
                }
            }
            else
            {
                if (ControlHero.Instance)
                {
                    ControlHero.Instance.SkillHero = null;
                }

            }
        }
    }

    void AttackSkillDragon()
    {
        CheckAttack();
        // The countdown starts when the shot is actually fired from the animation event, not at
        // release.
        heroManager.StartCountTime();

        // z takes the y value, as the other world positions in these heroes do.
        positionSkill.z = positionSkill.y;
        ControlUseSkill(positionSkill);

        AudioManager.PlayStatic("HeroArrowDragon");
    }
    public override void Die()
    {
        base.Die();
        AudioManager.PlayStatic("HeroArrowDie");
    }
}
