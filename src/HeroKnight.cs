/*
 * Runs a knight hero. Its attacks may stun, and its active skill is a drag-aimed leap. PlayAttack
 * rolls whether the next hit stuns and stores the result in hasStun, which ArmyAttack consumes. On
 * a valid release, ControlUseSkill hides the body, disables the collider and marks the hero
 * inactive. It then rises to 2 units above the target point, drops onto it, and dashes to each
 * rival within 1.5 units to hit it. Finally it snaps back to the landing point and restores its
 * state. isUseSkill gates all touch handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroKnight : Hero
{
    [SerializeField] GameObject rangerSkillObjectSource;
    GameObject rangerSkillObject;
    [SerializeField]
    GameObject trail;

    /// <summary>
    /// Set by the roll in PlayAttack and cleared by the next ArmyAttack that uses it.
    /// </summary>
    bool hasStun;
    bool isUseSkill = false;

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
        // Resets what the leap coroutine changes, because Unity stops coroutines when the object
        // is disabled.
        trail.SetActive(false);
        isUseSkill = false;
        if (rangerSkillObject != null)
        {
            rangerSkillObject.SetActive(false);

        }
        body.SetActive(true);
    }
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
        }

        float ratioSkill = DataBalance.GetRatioSkill3(typeArmy);
        float random = UnityEngine.Random.Range(1, 101);
        // A roll of 1..100 at or below the ratio picks the stun attack; a ratio of 15 stuns on
        // rolls 1 to 15.
        hasStun = random <= ratioSkill;
        string state = null;
        if (hasStun == false)
        {
            // Range(1, 3) yields only 1 or 2, so without a stun only stateAttack1 or stateAttack2
            // play; stateAttack3 comes only from the stun branch.
            random = UnityEngine.Random.Range(1, 3);
            state = random == 1 ? stateAttack1 : (random == 2 ? stateAttack2 : stateAttack3);
        }
        else
        {
            state = stateAttack3;
        }

        skeletonAnimation.AnimationState.SetAnimation(1, state, false);
    }
    public override void ArmyAttack(float damage, Action callBack)
    {
        if (rival != null)
        {
            if (hasStun)
            {
                hasStun = false;
                // The lambda reads the rival field when it runs, and stuns for 2 seconds only if
                // that rival is still active.
                callBack += () =>
                {
                    if (rival.GetComponent<CharacterBase>().active)
                    {
                        rival.GetComponent<CharacterBase>().Stun(2f);
                    }
                };
                damage *= 2;
            }
            base.ArmyAttack(damage, callBack);
            // The damage, doubled if a stun was rolled, is applied here directly in addition to
            // the base call.
            rival.GetComponent<CharacterBase>().Hit(damage, gameObject);
            // Integer Range(1, 6) gives 1..5, so one of Sword1 to Sword5 plays.
            AudioManager.PlayStatic("Sword" + UnityEngine.Random.Range(1, 6));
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
        {
            rangerSkillObject.SetActive(false);
        }
    }
    void OnTouch()
    {
        if (isUseSkill)
        {
            Vector3 posMouseUI = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            Vector3 posMouseView = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
            // Unlike the UI checks, the wall check uses the view camera, so the marker hides over
            // walls too.
            if (MyLib.GetTypeOnPosition<HeroSkillButton>(posMouseUI) == null && MyLib.GetTypeOnPosition<HeroManager>(posMouseUI) == null
                 && MyLib.GetTypeOnPosition<Wall>(posMouseView) == null
                 && active)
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
        if (isUseSkill)
            GameManager.instance.scrollScreen = false;
    }
    private void OnTouchUp()
    {
        if (isUseSkill)
        {
            rangerSkillObject.SetActive(false);
            SetActiveRanger(false);

            isUseSkill = false;

            Vector3 posMouseUI = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            if (MyLib.GetTypeOnPosition<HeroSkillButton>(posMouseUI) == null && MyLib.GetTypeOnPosition<HeroManager>(posMouseUI) == null)
            {
                Vector3 posMouse = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);


                // Landing on a wall, or being inactive or stunned, cancels the cast and clears
                // SkillHero.
                if (MyLib.GetTypeOnPosition<Wall>(posMouse) == null && active && IsStun == false)
                {
                    heroManager.StartCountTime();
                    // z takes the y value, so the landing point matches the depth the coroutine
                    // sets at the end.
                    posMouse.z = posMouse.y;
                    StartCoroutine(ControlUseSkill(posMouse));
                }
                else
                {
                    if (ControlHero.Instance)
                    {
                        ControlHero.Instance.SkillHero = null;
                    }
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
    IEnumerator ControlUseSkill(Vector3 positionTarget)
    {
        // Clearing tracks, dropping active and the rival, and disabling the collider keep the hero
        // out of combat during the leap.
        skeletonAnimation.AnimationState.ClearTracks();
        this.active = false;
        this.rival = null;

        int level = DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill4);

        SetActiveBlood(false);
        body.SetActive(false);
        trail.SetActive(true);
        StopCheckAttack();
        StopMove();

        Vector3 posBefore = transform.position;
        float angle = posBefore.x > positionTarget.x ? 180 : 0;
        Rotation(angle);

        Vector3 pos = positionTarget;


        GetComponent<Collider2D>().enabled = false;
        // The hero first rises to 2 units above the target, then drops onto it.
        List<Vector3> listPoint = new List<Vector3>()
        {
            positionTarget + new Vector3(0, 2f, 0),
            positionTarget,
        };
        for (int i = 0; i < listPoint.Count; i++)
        {
            while (transform.position != listPoint[i])
            {
                // The step is Time.timeScale units per frame, so at scale 1 a 5-unit path takes 5
                // frames; the exact != test ends because MoveTowards lands precisely on the point.
                transform.position = Vector3.MoveTowards(transform.position, listPoint[i], 1 * Time.timeScale);

                yield return null;
            }
        }

        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 1.5f, layerRival);
        if (cols != null && cols.Length > 0)
        {
            // PlayAttack rolls a new stun chance; with rival null it skips turning and only picks
            // the animation.
            PlayAttack();
            AudioManager.PlayStatic("HeroKnightSkill");
        }
        else
        {
            AudioManager.PlayStatic("HeroKnightSkillNone");
        }
        // OverlapCircleAll returns an empty array when nothing is found, so the loop is skipped.
        for (int i = 0, max = cols.Length; i < max; i++)
        {
            Collider2D col = cols[i];
            if (col != null)
            {

                positionTarget = col.transform.position + new Vector3(0, UnityEngine.Random.Range(0, .5f));
                // The hero dashes at 20 units per second to a point up to 0.5 above the rival, and
                // gives up if the rival becomes inactive first.
                while (transform.position != positionTarget && col.GetComponent<CharacterBase>().active)
                {
                    transform.position = Vector3.MoveTowards(transform.position, positionTarget, 20 * Time.deltaTime);
                    yield return null;
                }
                if (col.GetComponent<CharacterBase>().active)
                {
                    // Damage scales by (level + 2) / 2 × arrXDamageSkill[4]: level 0 gives damage
                    // × multiplier, and level 2 doubles it.
                    col.GetComponent<CharacterBase>().Hit(damage * (level + 2) / 2f * DataBalance.arrXDamageSkill[4], gameObject);
                    AudioManager.PlayStatic("Sword" + UnityEngine.Random.Range(1, 6));
                }
            }
            yield return null;
        }

        // After the dashes the hero snaps back to the landing point, whose z equals its y.
        positionTarget = pos;

        SetActiveBlood(true);
        body.SetActive(true);

        positionTarget.z = positionTarget.y;
        transform.position = positionTarget;

        GetComponent<Collider2D>().enabled = true;
        this.active = true;
        trail.SetActive(false);
        OnIdle();
        StopMovetoFlag();
        CheckAttack();


        // The flag is set to the landing spot, so the hero stays there instead of walking back.
        positionFlag = transform.position;
    }

    public override void Die()
    {
        base.Die();
        AudioManager.PlayStatic("HeroKnightDie");

    }


}
