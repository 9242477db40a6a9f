/*
 * A player-side unit on ArmyBase that guards a flag point. Each enable reloads hp, damage and
 * attack interval for its level and starts its passive skills. ArmyAction starts a loop that
 * searches a circle around positionFlag for a rival, walks to a striking spot beside it and
 * attacks, or walks back to the flag when no target remains. Spine events deliver the hit, with a
 * chance of a critical, and finishing an attack animation clears onAttack, which the loop waits
 * on. A passive heal adds hp every second, and each attack or hit pauses it for six seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Spine.Unity;

public class Hero : ArmyBase {
    [SerializeField]
    private GameObject rangerObject;
    [HideInInspector]
    public HeroManager heroManager;
    [SerializeField]
    private string voice;
    #region Spine event
    [SpineEvent]
    public string eventRun;
    #endregion

    /// <summary>
    /// Half-size of the Background collider, read in Start. OnMap counts positions strictly inside
    /// plus or minus these values as on the map.
    /// </summary>
    private Vector2 extent;

    /// <summary>
    /// Handle to the running CheckAttackControl coroutine, kept so StopCheckAttack can stop it.
    /// </summary>
    private Coroutine checkAttackControl;
    [HideInInspector]
    public bool onAttack; // Can attack?
    private Coroutine moveToFlag;
    /// <summary>
    /// Gate for PassiveSkill1Control. HealReset sets it false and ActiveHeal sets it back to true
    /// six seconds later.
    /// </summary>
    protected bool canHeal;
    [HideInInspector]
    public Vector3 positionFlag = new Vector3(); // Position flag
    [SerializeField]
    protected bool canAttackFly = true, canAttackRun = true;
    /// <summary>
    /// CanScrollScreen value saved by SkillAction and put back by CancelSkill.
    /// </summary>
    private bool canScrollScreen = true;

    #region Virtual

    public override void Start()
    {
        base.Start();
        SetRanger(ranger);

        // Needs an object tagged Background that has a Collider2D.
        GameObject gBG = GameObject.FindGameObjectWithTag("Background");
        extent = gBG.GetComponent<Collider2D>().bounds.extents;
    }
    //Set ranger = ranger * localScale
    public void SetRanger(float ranger)
    {
        this.ranger = ranger;
        // Scales the sprite so its height spans 2 * ranger, divided by the hero's own x scale, and
        // squashes y by 0.7. Example: ranger 2, localScale.x 1, 100 pixels per unit, texture
        // height 400 gives 2 * 2 * 100 / 400 = 1, so the scale is (1, 0.7, 1).
        rangerObject.transform.localScale = new Vector3(1, 0.7f, 1) * ranger / transform.localScale.x * 2 * rangerObject.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit / rangerObject.GetComponent<SpriteRenderer>().sprite.texture.height;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        SetActiveRanger(false);
        onAttack = false;
        rival = null;
        // Stats are read again on every enable, so a changed level takes effect the next time the
        // hero is enabled.
        int levelCurrent = DataArmy.GetLevel(typeArmy);
        DataArmy.Info info = DataArmy.GetInfoFromLevel(typeArmy, levelCurrent);
        StartHp = info.hp;
        damage = info.damage;
        timeAttack = info.timeAttack;
        canVoice = true;
        canHeal = true;
        PassiveSkill1();
        PassiveSkill2();
        PassiveSkill3();
    }

    public override void OnInitializationSkeletonAnimation()
    {
        base.OnInitializationSkeletonAnimation();
        skeletonAnimation.AnimationState.SetAnimation(0, stateIdle, true);
    }
    public override void CharacterAction()
    {
        base.CharacterAction();
    }

    public void ArmyAction()
    {
        CheckAttack();
    }

    public override void OnMove()
    {
        // An inactive hero ignores move and idle requests, so they cannot replace the die
        // animation.
        if(!active)
        {
            return;
        }
        base.OnMove();
        skeletonAnimation.AnimationState.ClearTracks();
        // Cancels a pending Invoke of ReturnDefault so it cannot switch the hero to idle while it
        // walks.
        CancelInvoke("ReturnDefault");
        skeletonAnimation.AnimationState.SetAnimation(0, stateMove, true);
    }
    public override void OnIdle()
    {
        if(!active)
        {
            return;
        }
        base.OnIdle();
        skeletonAnimation.AnimationState.SetAnimation(0, stateIdle, true);
    }
    /// <summary>
    /// Die, not anim and result.
    /// </summary>
    public override void Die()
    {
        base.Die();
        // Hides the range sprite and stops both walking and the check loop. StopCheckAttack also
        // clears rival and onAttack.
        SetActiveRanger(false);
        StopMove();
        StopCheckAttack();
    }
    public override void OnDie()
    {
        base.OnDie();
        // Clears the tracks so the die animation plays alone, without mixing from an attack or
        // move.
        skeletonAnimation.AnimationState.ClearTracks();
        skeletonAnimation.AnimationState.SetAnimation(0, stateDie, false);
    }
    #endregion
    
    public void SetActiveRanger(bool active)
    {
        rangerObject.SetActive(active);
    }

    #region Spine event
    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        base.SkeletonAnimation_AnimationState_Complete(trackEntry);
        if (trackEntry.Animation.Name == stateAttack1 || trackEntry.Animation.Name == stateAttack2 || trackEntry.Animation.Name == stateAttack3)
        {
            // Mixes the attack animation out over 0.2 seconds. Clearing onAttack afterwards
            // releases the check loop into its timeAttack countdown.
            skeletonAnimation.AnimationState.AddEmptyAnimation(trackEntry.TrackIndex, 0.2f, 0);
            OnIdle();
            onAttack = false;        
        }   
    }
    #endregion

    public virtual void ReturnDefault()
    {
        // Plays idle only while active and not attacking, but clears onAttack in every case.
        if (active && !onAttack)
        {
            OnIdle();
        }
        onAttack = false;
    }

    private bool InBound(Vector3 position)
    {
        return position.x > -6 && position.x < 6 && position.y > -5 && position.y < 5;
    }

    public void CallCritEffect()
    {
        // Does nothing without a rival or an ObjectManager. The crit effect is placed 0.7 above
        // the rival and 0.1 nearer in z.
        if(rival != null)
        {
            if(ObjectManager.instance != null)
            {
                GameObject eff = ObjectManager.instance.CreateEffectCrit();
                eff.transform.position = rival.transform.position + new Vector3(0, 0.7f, -0.1f);
                eff.GetComponent<EffectManager>().Off(1);
            }
        }
    }
    #region Spine event
    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.name == eventAttack)
        {           
            // Crit chance in percent is 8 + 3 * skill2 level, tested against a random 1..100.
            // Example: level 2 gives 14, so a roll of 14 or less crits, a 14% chance, and doubles
            // the damage.
            int level = DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill2);
            int rand = UnityEngine.Random.Range(1, 101);
            bool addCritDamage = rand <= 8 + level * 3;
            float dam = damage;
            Action callBack = null;
            if (addCritDamage)
            {
                dam = damage * 2;  
                callBack = CallCritEffect;
            }
            ArmyAttack(dam, callBack);
        }
    }
    #endregion

    public virtual void ArmyAttack(float damage, Action callBack)
    {
        if (rival != null)
        {
            // Calls Rotation with 180 when the rival is to the left and 0 otherwise. HealReset
            // then pauses passive healing for six seconds after every attack.
            float angle = 0;
            if (transform.position.x > rival.transform.position.x)
                angle = 180;
            Rotation(angle);
            if (callBack != null)
            {
                callBack();
            }
            HealReset();
        }
    }

    /// <summary>
    /// Check have rival. If there is, It will call PlayAttack() attack else play on idle anim.
    /// </summary>
    public void CheckAttack()
    {
        // The coroutine handle is stored so Die and StopCheckAttack can end the loop.
        checkAttackControl = StartCoroutine(CheckAttackControl());
    }

    public void StopCheckAttack()
    {
        if (checkAttackControl != null)
        {
            StopCoroutine(checkAttackControl);
        }
        onAttack = false;
        rival = null;
    }
    private IEnumerator CheckAttackControl()
    {
        // Each pass waits for the end of the frame and then for any stun to end before it
        // searches.
        yield return new WaitForEndOfFrame();
        float countTime = 0;
        while (active)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitUntil(() => !IsStun); // Stun
            if (rival == null)
            {
                // The circle is centred on positionFlag, not on the hero, so the hero only takes
                // on rivals near the flag it guards.
                Collider2D[] cols = Physics2D.OverlapCircleAll(positionFlag, distanceCheckAttack, layerRival);
                if (cols != null && cols.Length > 0)
                {
                    // Starts with 100 as the best distance, so the nearest collider that passes
                    // every test becomes the rival.
                    float distance = 100;
                    for (int i = 0; i < cols.Length; i++)
                    {
                        // A candidate must not be this object, must be nearer than the best so far
                        // and must lie inside MyLib.InRanger of distanceCheckAttack plus its
                        // sizeBody. CanLookAt also requires both units on map layer 1 and the
                        // rival inside the background bounds.
                        if (cols[i].gameObject != this.gameObject && GetDistance(cols[i].gameObject, positionFlag) < distance && MyLib.InRanger(positionFlag, cols[i].transform.position, distanceCheckAttack + cols[i].GetComponent<CharacterBase>().sizeBody, 0.7f) && CanLookAt(cols[i].GetComponent<CharacterBase>()))
                        {
                            if (cols[i].GetComponent<CharacterBase>().typeMove == CharacterBase.TypeMove.fly && !canAttackFly)
                            {
                                continue;
                            }
                            if (cols[i].GetComponent<CharacterBase>().typeMove == CharacterBase.TypeMove.run && !canAttackRun)
                            {
                                continue;
                            }
                            rival = cols[i].gameObject;
                            distance = GetDistance(rival, positionFlag);
                        }
                    }
                    // A chosen but inactive rival stays set, so the next pass takes the final else
                    // branch, clears it and returns to the flag.
                    if(rival != null && rival.GetComponent<CharacterBase>().active)
                    {
                        // After an attack, the loop waits timeAttack seconds before the next
                        // check. After an empty search it retries in 0.5 seconds.
                        countTime = timeAttack;
                        onAttack = true;
                        AttackRival(rival);
                    }
                    else
                    {
                        countTime = 0.5f;
                    }
                }
                else // Not find rival
                {
                    countTime = 0.5f;
                }
            }
            else if (rival.activeSelf && rival.GetComponent<CharacterBase>().active && MyLib.InRanger(positionFlag, rival.transform.position, distanceCheckAttack + rival.GetComponent<CharacterBase>().sizeBody, 0.7f) && CanLookAt(rival.GetComponent<CharacterBase>()))
            {
                countTime = timeAttack;
                onAttack = true;
                AttackRival(rival);
            }
            else // Not find rival => Return flag
            {
                // The rival is lost: MoveToFlag walks back to the flag after one second, replacing
                // any earlier return walk.
                rival = null;
                if (active)
                {
                    StopMovetoFlag();
                    moveToFlag = StartCoroutine(MoveToFlag());
                }     
            }
            // Blocks until the attack finishes, then counts countTime down with the frame time.
            yield return new WaitUntil(() => !onAttack);
            while (countTime > 0)
            {
                countTime -= Time.deltaTime;
                yield return null;
            }
            yield return null;
        }
    }

    private bool CanLookAt(CharacterBase rival)
    {
        // Both units must be on map layer 1, and the rival must be inside the background extent.
        return rival.LayerInMap == 1 && LayerInMap == 1 && OnMap(rival.transform.position);
    }
    private bool OnMap(Vector3 position)
    {
        return position.x < extent.x && position.x > -extent.x && position.y < extent.y && position.y > -extent.y;
    }

    public void StopMovetoFlag()
    {
        if (moveToFlag != null)
        {
            StopCoroutine(moveToFlag);
        }
    }
    IEnumerator MoveToFlag()
    {
        yield return new WaitForSeconds(1);
        if (active)
        {
            Move(positionFlag, speedMove, OnIdle);
        }            
    }
    float GetDistance(GameObject g1, GameObject g2)
    {
        Vector3 v1 = g1.transform.position;
        Vector3 v2 = g2.transform.position;
        v1.z = v2.z;
        return Vector3.Distance(v1, v2);
    }
    /// <summary>
    /// Copies the point's z onto the object's position, so depth does not count in the distance.
    /// </summary>
    float GetDistance(GameObject g1, Vector3 position)
    {
        Vector3 v1 = g1.transform.position;
        v1.z = position.z;
        return Vector3.Distance(v1, position);
    }

    private void AttackRival(GameObject rival)
    {
        // Works out where to stand. The flag-to-rival offset has its y scaled by 0.7, and the spot
        // is at most ranger + sizeBody from the rival, towards the flag.
        StopMovetoFlag();
        Vector3 posRival = rival.transform.position;
        Vector3 posMe = positionFlag;
        posRival.z = posMe.z;
        float distance = ranger + rival.GetComponent<CharacterBase>().sizeBody;

        Vector3 delta = posRival - posMe;
        delta.y *= 0.7f;
        posMe = posRival - delta;
        Vector3 position = Vector3.MoveTowards(posRival, posMe, distance);
        // Melee units stand level with the rival, on the side they approach from, and switch sides
        // if a Wall is there. Example: rival at (3, 1), hero at x 0, distance 1.5 gives (1.5, 1),
        // or (4.5, 1) if a wall is there.
        if (typeAttack == TypeAttack.melee)
        {
            position.y = posRival.y;
            if (transform.position.x < posRival.x)
            {
                position.x = posRival.x - distance;
                if (MyLib.GetTypeOnPosition<Wall>(position))
                {
                    position.x = posRival.x + distance;
                }
            }
            else
            {
                position.x = posRival.x + distance;
                if (MyLib.GetTypeOnPosition<Wall>(position))
                {
                    position.x = posRival.x - distance;
                }
            }
        }
        // Sets depth from height, so a lower unit gets a smaller z.
        position.z = position.y;
        // CheckCanAttack runs on arrival.
        Move(position, speedMove, CheckCanAttack);
    }
    private void CheckCanAttack()
    {
        // Attacks only if the rival is still set and active. Otherwise it clears the rival,
        // releases the loop by clearing onAttack and returns to the flag.
        if (rival != null && rival.GetComponent<CharacterBase>().active)
        {
            PlayAttack();
        }
        else
        {
            rival = null;
            onAttack = false;
            OnIdle();
            StopMovetoFlag();
            moveToFlag = StartCoroutine(MoveToFlag());
        }
    }

    public virtual void PlayAttack()
    {
        // Virtual hook. The base version only plays idle.
        OnIdle();
    }

    #region Skill
    public virtual void SkillAction()
    {
        // Forces screen scrolling on during a skill. CancelSkill restores the value saved here, so
        // it must follow SkillAction.
        canScrollScreen = GameManager.instance.CanScrollScreen;
        GameManager.instance.CanScrollScreen = true;
    }
    public virtual void CancelSkill()
    {
        GameManager.instance.CanScrollScreen = canScrollScreen;
    }
    #endregion

    #region Passive Skill
    public virtual void PassiveSkill1()
    {      
        StartCoroutine(PassiveSkill1Control());
    }
    private IEnumerator PassiveSkill1Control()
    {
        // Heal per second is (skill1 level + 1) * DataBalance.xMauHoi. Example: level 2 with a
        // multiplier of 5 heals 15 per second. A result of zero ends the coroutine at once.
        float hpAddition = (DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill1) + 1) * DataBalance.xMauHoi;
        if (hpAddition == 0)
        {
            yield break;
        }
        while(Hp > 0)
        {
            // Heals only while canHeal is true, the hero is active and Hp is below MaxHp. The
            // result is clamped to MaxHp, at most once per second, until Hp reaches 0.
            yield return new WaitUntil(() => canHeal && active && Hp < MaxHp);
            this.Hp += hpAddition;
            this.Hp = Mathf.Min(this.Hp, MaxHp);
            yield return new WaitForSeconds(1);
        }
        
    }

    protected void HealReset()
    {
        canHeal = false;
        // Restarts the six-second timer instead of stacking it. Example: hits at 0 and 4 seconds
        // mean healing resumes at 10 seconds.
        CancelInvoke("ActiveHeal");
        Invoke("ActiveHeal", 6);
    }

    public override void Hit(float loss, GameObject assailant = null)
    {
        // Passes null to the base as the assailant, then pauses healing.
        base.Hit(loss, null);
        HealReset();    
    }
    private void ActiveHeal()
    {
        canHeal = true;
    }

    /// <summary>
    /// Empty hooks called on every enable.
    /// </summary>
    public virtual void PassiveSkill2()
    {
    }

    public virtual void PassiveSkill3()
    {
    }
    #endregion

    #region Voice
    private bool canVoice;
    public void VoiceAction()
    {
        // Plays the voice, then blocks further voices for a random 10 to 20 seconds. Each enable
        // allows a voice again.
        if (canVoice)
        {
            canVoice = false;
            AudioManager.PlayStatic(voice);
            Invoke("ActiveVoice", UnityEngine.Random.Range(10f, 20f));
        }
    }
    void ActiveVoice()
    {
        canVoice = true;
    }
    #endregion

    #region Stun
    override public void Stun(float timeStun)
    {
        // Moving the flag to the current position before the stun makes the hero guard the spot
        // where it was stunned.
        positionFlag = transform.position;
        base.Stun(timeStun);
    }
    #endregion
}
