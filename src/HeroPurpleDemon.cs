/*
 * A hero with a targeted leap skill and a projectile attack. While the skill is armed, the touch
 * handlers preview the landing point. On release over open ground, HeroUseSkill plays the jump
 * animation, and its Spine event calls Jump, which rises 2 units. Completing the fly animation
 * calls Drop, and the landing runs SkillAttack, which damages and stuns rivals within radius 1 and
 * schedules ReturnDefaultState one second later to re-enable the collider. A normal attack picks
 * skill 3 by a balance ratio, otherwise a ranged or melee strike with a level-based crit chance,
 * and damage is dealt from the attack event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class HeroPurpleDemon : Hero
{
    [SpineAnimation]
    public string stateAttackSkill3;
    [SpineAnimation]
    public string stateJump;
    [SpineAnimation]
    public string stateFly;
    [SpineAnimation]
    public string stateDrop;
    [SpineEvent]
    public string eventJump;
    [SpineEvent]
    public string eventDrop;
    [SerializeField]GameObject effectJumpSource;
    /// <summary>
    /// Pool of jump effects reused through MyLib.PullingObject.
    /// </summary>
    List<GameObject> listEffectJump = new List<GameObject>();
    /// <summary>
    /// Handle to the running zoom, so ChangeSizeCamera can stop it before starting another.
    /// </summary>
    Coroutine changeSizeCameraControl;
    [SerializeField]GameObject effectSkillSource;
    /// <summary>
    /// Created on first use by CreateEffect and reused afterwards, like effectOnDrop and
    /// rangerSkillObject.
    /// </summary>
    GameObject effectSkill;
    [SerializeField]GameObject effectOnDropSource;
    GameObject effectOnDrop;
    /// <summary>
    /// Set by SkillAction and cleared on release or by CancelSkill; the touch handlers act only
    /// while it is true.
    /// </summary>
    bool isUseSkill;
    [SerializeField]GameObject rangerSkillSource;
    /// <summary>
    /// Marker that previews the landing point while aiming.
    /// </summary>
    GameObject rangerSkillObject;
    /// <summary>
    /// Only one MoveControl runs at a time; starting another stops the previous one.
    /// </summary>
    Coroutine moveControl;
    [SerializeField]GameObject skill3Source;
    [SerializeField]Transform positionAttackSkill;
    /// <summary>
    /// Landing point of the leap, with z copied from y; set in HeroUseSkill and read by Drop and
    /// SkillAttack.
    /// </summary>
    Vector3 posAttackSkill = new Vector3();
    List<GameObject> listSkill3 = new List<GameObject>();
    public override void Start()
    {
        base.Start();
        // This hero's own OnButton control; the preview marker is created here and kept hidden
        // until aiming.
        OnButton button = OnButton.CreateButtonControl();
        button.onMouseUp += OnTouchUp;
        button.onMouseDown += OnTouchDown;
        button.onMouseInput += OnTouch;
        rangerSkillObject = CreateEffect(rangerSkillSource, rangerSkillObject);
        rangerSkillObject.SetActive(false);
    }
    public override void OnEnable()
    {
        base.OnEnable();
        // Restores default speed and range each time the hero is enabled.
        speedMove = speedMoveDefault;
        SetRanger(ranger);
    }
    public override void SkeletonAnimation_AnimationState_Complete(TrackEntry trackEntry)
    {
        base.SkeletonAnimation_AnimationState_Complete(trackEntry);
        if(trackEntry.Animation.Name == stateAttackSkill3)
        {
            // After skill 3, track one is mixed to empty over 0.2 s and the hero returns to idle
            // and may attack again.
            skeletonAnimation.state.AddEmptyAnimation(trackEntry.TrackIndex, 0.2f, 0);
            OnIdle();
            onAttack = false;
        }
        if(trackEntry.Animation.Name == stateDrop)
        {
            // After landing, track one is emptied with a 0.2 s mix after a 1 s delay.
            skeletonAnimation.state.AddEmptyAnimation(AnimationLayer.one, 0.2f, 1);
        }
        if(trackEntry.Animation.Name == stateFly)
        {
            // The end of the airborne animation is what starts the descent to the landing point.
            Drop();
        }
    }
    public override void PlayAttack()
    {
		if(rival != null)
		{
			float rotateAngle = 0;
			// Face left (180) when the rival is to the left.
			if(transform.position.x > rival.transform.position.x)
			{
				rotateAngle = 180;
			}
			Rotation(rotateAngle);
			string stateAttack = null;
			float ratioSkill3 = DataBalance.GetRatioSkill3(typeArmy);
			float numRandom = Random.Range(1, 101);
			// Random.Range with ints returns 1–100, so a ratio of 15 picks skill 3 on rolls 1–15,
			// a 15% chance.
			bool hasSkill3 = numRandom <= ratioSkill3;
			if(hasSkill3)
			{
                stateAttack = stateAttackSkill3;
			}
			else
			{
				// Far (0.5 or more) or flying rivals get stateAttack1; close ground rivals get a
				// melee strike.
				if(Vector3.Distance(transform.position, rival.transform.position) >= 0.5f || rival.GetComponent<EnemyBase>().typeMove == TypeMove.fly)
				{
					stateAttack = stateAttack1;
                    AudioManager.PlayStatic("HeroDemonCarryAttack");
				} 
				else
				{
					int levelSkill = DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill2);
					int numRandom2 = Random.Range(1, 101);
					// Crit chance in percent is 8 plus 3 per skill2 level: at level 2, rolls 1–14
					// choose stateAttack3.
					bool isCrit = numRandom2 <= 8 + levelSkill * 3;
					if(isCrit)
					{
						stateAttack = stateAttack3;
					}
					else
					{
						stateAttack = stateAttack2;
					}
				}
			}
			skeletonAnimation.state.SetAnimation(AnimationLayer.one, stateAttack, false);
		}
    }
    public override void SkeletonAnimation_AnimationState_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if(e.Data.Name == eventAttack)
        {
			System.Action callBack = null;
			float damagePhysic = damage;
			if(trackEntry.Animation.Name == stateAttack3)
			{
				// The crit animation deals double damage and passes CallCritEffect to ArmyAttack.
				damagePhysic = 2 * damage;
				callBack = CallCritEffect;
			}
            if(trackEntry.Animation.Name == stateAttackSkill3 && rival != null)
            {
                HeroUseSkill3();
            }
            if(trackEntry.Animation.Name == stateAttack3 || trackEntry.Animation.Name == stateAttack2)
            {
                AudioManager.PlayStatic("HeroDemonAttack");
            }
            ArmyAttack(damagePhysic, callBack);       
        }
        if(e.Data.Name == eventJump)
        {
            // The jump event from stateJump starts the rise.
            Jump();
        }
    }
    void Jump()
    {
        // Stays inactive until SkillAttack, so selection and skill aiming ignore the hero while it
        // is in the air.
        active = false;
        Vector3 pos = transform.position + new Vector3(0, 2, 0);
        GameObject jumpEffect = MyLib.PullingObject(listEffectJump, effectJumpSource, true);
        jumpEffect.transform.position = transform.position + new Vector3(0, 0, 5);
        jumpEffect.GetComponent<EffectManager>().Fade(1, 2f);
        // Rises at Lerp speed 10 with no delay, then plays the fly animation and queues the drop
        // one second after it.
        Move(pos, () => 
        {
            skeletonAnimation.state.SetAnimation(AnimationLayer.one, stateFly, false);
            skeletonAnimation.state.AddAnimation(AnimationLayer.one, stateDrop, false, 1);
        }, 10, 0);
        AudioManager.PlayStatic("HeroDemonJump");
    }
    void ChangeSizeCamera(float size, float speed, bool zoomIn)
    {
        if(changeSizeCameraControl != null)
        {
            StopCoroutine(changeSizeCameraControl);
        }
        changeSizeCameraControl = StartCoroutine(ChangeSizeCameraControl(size, speed, zoomIn));
    }
    IEnumerator ChangeSizeCameraControl(float size, float speed, bool zoomIn)
    {
        Camera cameraCurrent = ObjectManager.instance.cameraView;
        GameManager.instance.CanScrollScreen = false;
        // MoveTowards lands exactly on size, so the inequality ends: going from 5 to 4 at speed 2
        // takes about half a second, with scrolling off meanwhile.
        while(cameraCurrent.orthographicSize != size)
        {
            cameraCurrent.orthographicSize = Mathf.MoveTowards(cameraCurrent.orthographicSize, size, Time.deltaTime * speed);
            yield return null;
        }
        GameManager.instance.CanScrollScreen = true;
    }
    void Drop()
    {
        AudioManager.PlayStatic("HeroDemonDrop");
        // Descends at speed 40, four times the rise speed.
        Move(posAttackSkill, () => 
        {
            SkillAttack();
        }
        , 40, 0);
    }
    void SkillAttack()
    {
        active = true;
        // Cancelling first leaves only one pending ReturnDefaultState.
        CancelInvoke("ReturnDefaultState");
        Invoke("ReturnDefaultState", 1f);
        positionFlag = posAttackSkill;
        effectSkill = CreateEffect(effectSkillSource, effectSkill);
        effectSkill.transform.position = posAttackSkill + new Vector3(0, 0, 5);
        effectSkill.GetComponent<EffectManager>().Fade(1, 3f);
        effectOnDrop = CreateEffect(effectOnDropSource, effectOnDrop);
        effectOnDrop.transform.position = posAttackSkill + new Vector3(0, 0, -1);
        effectOnDrop.GetComponent<EffectManager>().Fade(1, 2f);
        // Hits rivals within radius 1 of where the hero landed.
        Collider2D[] allCollider = Physics2D.OverlapCircleAll(transform.position, 1, layerRival);
        for (int i = 0; i < allCollider.Length; i++)
        {
            int levelSkill = DataHero.GetLevelSkill(TypeArmy.heroPurpleDemon, DataHero.TypeSkill.skill4);
            // With damage 100 and skill4 level 2: 100 × 4 / 2 = 200, times arrXDamageSkill[6].
            float damagePhysic = damage * (2 + levelSkill) / 2f * DataBalance.arrXDamageSkill[6];
            allCollider[i].GetComponent<CharacterBase>().Hit(damagePhysic, gameObject);
            if(allCollider[i].GetComponent<CharacterBase>().Hp > 0)
            {
               // Only rivals that survive the hit are stunned for 3.
               allCollider[i].GetComponent<CharacterBase>().Stun(3);
            }
        }
        if(GameManager.instance != null)
        {
            // Scrolling is off during the shake and turned back on by the Vibrate callback.
            GameManager.instance.CanScrollScreen = false;
        }
        if(ObjectManager.instance != null)
        {
            ObjectManager.instance.cameraView.GetComponent<G_Camera>().Vibrate(0.5f, 0.5f, 0f, () => 
            {
                if(GameManager.instance != null)
                {
                    GameManager.instance.CanScrollScreen = true;
                }
            }
            );
        }
        if(ObjectManager.instance != null)
        {
            ObjectManager.instance.CallShockWave(transform.position, 1);
        }
    }
    void ReturnDefaultState()
    {
        CheckAttack();
        GetComponent<Collider2D>().enabled = true;
    }
    /// <summary>
    /// Instantiates source only when effect is null; later calls reactivate the same object. The
    /// caller must store the returned object.
    /// </summary>
    GameObject CreateEffect(GameObject source, GameObject effect)
    {
        if(effect == null)
        {
            effect = Instantiate(source) as GameObject;
            effect.SetActive(true);
            effect.name = effectSkillSource.name;
        }
        else
        {
            effect.SetActive(true);
        }
        return effect;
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
        if(rangerSkillObject)
        {
            rangerSkillObject.SetActive(false);
        }
    }
    /// <summary>
    /// While aiming, the preview follows the pointer and is hidden over skill or hero buttons, over
    /// a Wall, or while the hero is inactive.
    /// </summary>
    void OnTouch()
    {
        if(isUseSkill)
        {  
            Vector3 point = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            if(!MyLib.GetTypeOnPosition<HeroSkillButton>(point) && !MyLib.GetTypeOnPosition<HeroManager>(point) && active)
            {
                Vector3 pos = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
                if(!MyLib.GetTypeOnPosition<Wall>(pos) && active)
                {
                    pos.z = 5;
                    rangerSkillObject.transform.position = pos;
                    rangerSkillObject.SetActive(true);
                }
                else
                {
                    rangerSkillObject.SetActive(false);
                }
            }
            else
            {
                rangerSkillObject.SetActive(false);
            }
        }
    }
    void OnTouchDown()
    {
        if(isUseSkill)
        {
            // Keeps the screen from scrolling while aiming.
            GameManager.instance.scrollScreen = false;
        }
    }
    /// <summary>
    /// Releasing always disarms. On open ground while active and not stunned, it starts the
    /// cooldown and the leap; otherwise ControlHero's armed skill is cleared.
    /// </summary>
    void OnTouchUp()
    {
        if(isUseSkill)
        {  
            isUseSkill = false;
            SetActiveRanger(false);
            Vector3 point = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            if(!MyLib.GetTypeOnPosition<HeroSkillButton>(point) && !MyLib.GetTypeOnPosition<HeroManager>(point))
            {
                Vector3 pos = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
                if(!MyLib.GetTypeOnPosition<Wall>(pos) && active && !IsStun)
                {
                    rangerSkillObject.SetActive(false);
                    heroManager.StartCountTime();
                    // Same z-from-y convention that HeroUseSkill applies again.
                    pos.z = pos.y;
                    HeroUseSkill(pos);
                }
                else  if(ControlHero.Instance)
                {
                    ControlHero.Instance.SkillHero = null;
                }
            }
            else  if(ControlHero.Instance)
            {
                ControlHero.Instance.SkillHero = null;
            }
        }
    }
    public override void ArmyAttack(float damage, System.Action callBack)
    {
        base.ArmyAttack(damage, callBack);
        if(rival != null)
        {
            // Besides the base attack, the rival is hit directly with the same damage.
            rival.GetComponent<CharacterBase>().Hit(damage, gameObject);
        }
    }
    public override void Die()
    {
        base.Die();
        AudioManager.PlayStatic("HeroPigDie");
    }    
    /// <summary>
    /// Stops movement and attack checks, drops the rival and disables the collider;
    /// ReturnDefaultState re-enables it after landing.
    /// </summary>
    void HeroUseSkill(Vector3 position)
    {
        posAttackSkill = position;
        posAttackSkill.z = posAttackSkill.y;
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(AnimationLayer.one, stateJump, false);
        Rotation(posAttackSkill.x > transform.position.x ? 0 : 180);
        rival = null;
        StopMovetoFlag();
        StopMove();
        StopCheckAttack();
        GetComponent<Collider2D>().enabled = false;
    }
    void Move(Vector3 position, System.Action callBack, float speed, float timeDelay = 0)
    {
        if(moveControl != null)
        {
            StopCoroutine(moveControl);
        }
        moveControl = StartCoroutine(MoveControl(position, callBack, speed, timeDelay));
    }
    IEnumerator MoveControl(Vector3 position, System.Action callBack, float speed, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        while(Vector3.Distance(transform.position, position) > 0.1f)
        {
            // Each frame covers a fraction of the remaining distance: speed 10 at 60 fps moves
            // about a sixth. Within 0.1 it snaps to the target and runs the callback.
            transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * speed);
            yield return null;
        }
        transform.position = position;
        if(callBack != null)
        {
            callBack();
        }       
    }
    void HeroUseSkill3()
    {
        GameObject skill3 = MyLib.PullingObject(listSkill3, skill3Source, true);
        skill3.transform.position = positionAttackSkill.position;
        Vector3 dir;
        dir = new Vector3();
        // Skill 3 always fires horizontally toward the rival; the attack event fires it only while
        // there is a rival.
        if(transform.position.x < rival.transform.position.x)
        {
            dir = new Vector3(1, 0, 0);
        }
        else
        {
            dir = new Vector3(-1, 0, 0);
        }
        // The projectile gets this hero, its damage and layerRival.
        skill3.GetComponent<Skill3HeroPurpleDemon>().hero = gameObject;
        skill3.GetComponent<Skill3HeroPurpleDemon>().Fire(dir, damage, layerRival);
        AudioManager.PlayStatic("HeroDemonSkill3");
    }
}
