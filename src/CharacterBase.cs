/*
 * Base Unity component for combat characters that tracks health and shows it on a bar, spawns hit
 * effects, and runs timed status effects (shield, stun, freeze, burn, slow), each from its own
 * coroutine. Damage enters through Hit, which lowers Hp; the Hp setter clamps the value, rescales
 * the bar and calls Die at zero, which runs the OnDie hook and then the onDie listeners.
 * Reapplying a status stops its stored coroutine and starts a fresh one, so durations restart
 * rather than stack. OnEnable resets every flag for reuse, waits for a skeleton, then calls
 * OnInitializationSkeletonAnimation and CharacterAction in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class CharacterBase : MonoBehaviour
{

    /// <summary>
    /// type move
    /// </summary>
    public enum TypeMove
    {
        run,
        fly
    }

    #region Variables

    /// <summary>
    /// spine animation
    /// </summary>
    public SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// blood bar
    /// </summary>
    [SerializeField]
    GameObject bloodBar;

    /// <summary>
    /// head
    /// </summary>
    [HideInInspector]
    public Transform head;

    [SpineAnimation]
    public string stateStun = "idle";

    /// <summary>
    /// damage
    /// </summary>
    [HideInInspector]
    public float damage;

    /// <summary>
    /// effect on hit
    /// </summary>
    [SerializeField]
    GameObject[] effectOnHitSource;

    /// <summary>
    /// One pool per entry of effectOnHitSource, at the same index; Start allocates them, so Hit
    /// fails if it runs before Start.
    /// </summary>
    List<GameObject>[] listEffectOnHit;

    /// <summary>
    /// active character
    /// </summary>
    [HideInInspector]
    public bool active = true;

    /// <summary>
    /// attack speed
    /// </summary>
    [HideInInspector]
    public float timeAttack = 3;

    /// <summary>
    /// rival
    /// </summary>
    [HideInInspector]
    public GameObject rival;

    /// <summary>
    /// on changle health event
    /// </summary>
    public Action onChangeHealthy;

    /// <summary>
    /// distance from player to point that enemy chase
    /// </summary>
    public float sizeBody;

    /// <summary>
    /// type move
    /// </summary>
    public TypeMove typeMove;

    #region Health

    /// <summary>
    /// hp
    /// </summary>
    float hhp;
    /// <summary>
    /// Raw health with no clamping; every assignment fires onChangeHealthy, so one Hp assignment
    /// notifies listeners three times.
    /// </summary>
    public float hp
    {
        get
        {
            return hhp;
        }
        set
        {
            hhp = value;
            if (onChangeHealthy != null)
                onChangeHealthy();
        }
    }

    /// <summary>
    /// Writes are ignored while the object is inactive or after death. The value is clamped to [0,
    /// MaxHp]: with MaxHp 100, setting -20 gives 0, a bar scale of 0 and a call to Die, and setting
    /// 130 gives 100.
    /// </summary>
    public float Hp
    {
        get
        {
            return hp;
        }
        set
        {
            if (gameObject.activeSelf && active)
            {
                hp = value;
                hp = Mathf.Max(hp, 0);
                hp = Mathf.Min(hp, MaxHp);
                bloodBar.transform.localScale = new Vector3(hp / MaxHp, 1, 1);
                // The bar shows once the character is damaged, and always while a Hero component
                // is attached.
                SetActiveBlood(hp < MaxHp || GetComponent<Hero>());
                if (hp == 0)
                    Die();
            }
        }
    }

    float maxHp;
    /// <summary>
    /// The stored value changes before Hp is refilled, so the refill clamps against the new
    /// maximum; any change of MaxHp fully heals.
    /// </summary>
    public float MaxHp
    {
        get
        {
            return maxHp;
        }
        set
        {
            maxHp = value;
            Hp = maxHp;
        }
    }

    float startHp;
    /// <summary>
    /// Setting this cascades through MaxHp into Hp, so it also resets current health.
    /// </summary>
    public float StartHp
    {
        get
        {
            return startHp;
        }
        set
        {
            startHp = value;
            MaxHp = startHp;
        }
    }

    #endregion

    #region Shield

    /// <summary>
    /// shield
    /// </summary>
    bool shield;

    /// <summary>
    /// cant die by accident
    /// </summary>
    [HideInInspector]
    public bool cantDie;

    /// <summary>
    /// shield control
    /// </summary>
    Coroutine shieldControl;

    /// <summary>
    /// on die
    /// </summary>
    public Action onDie;

    #endregion

    #region Stun

    /// <summary>
    /// is stun
    /// </summary>
    bool isStune;
    public bool IsStun
    {
        get
        {
            return isStune;
        }
        set
        {
            isStune = value;
        }
    }

    /// <summary>
    /// When false, Stun, FreezeMove and Slow do nothing; Burn and Hit still apply.
    /// </summary>
    public bool affected = true;

    Coroutine stunControl;

    /// <summary>
    /// While set, Stun and Slow calls are ignored.
    /// </summary>
    [HideInInspector]
    public bool isFreezeMove;

    Coroutine freezeMoveControl;

    #endregion

    #region Burn

    [HideInInspector]
    public bool isBurn;

    /// <summary>
    /// Created on the first burn and kept as a child, so later burns only reactivate it.
    /// </summary>
    GameObject effectBurn;

    Coroutine burnControl;

    #endregion

    #region Slow

    /// <summary>
    /// is slow
    /// </summary>
    bool isSlow;
    public bool IsSlow
    {
        get
        {
            return isSlow;
        }
        // Setting true shows the slow effect as a child just in front of the character (z -0.1);
        // setting false only hides it.
        set
        {
            isSlow = value;
            if (isSlow)
            {
                slowEffect = MyLib.CreateObject(slowEffectSource, slowEffect);
                slowEffect.transform.SetParent(transform);
                slowEffect.transform.localPosition = new Vector3(0, 0, -0.1f);
                slowEffect.SetActive(true);
            }
            else
            if (slowEffect != null)
                slowEffect.SetActive(false);
        }
    }

    /// <summary>
    /// effect apply after monster drop item
    /// </summary>
    [SerializeField]
    GameObject slowEffectSource;

    /// <summary>
    /// effect apply after monster drop item
    /// </summary>
    GameObject slowEffect;

    Coroutine slowControl;

    /// <summary>
    /// Animation time scale during a slow: 0.5 plays every track at half speed.
    /// </summary>
    protected float ratioSlow = 0.5f;

    #endregion

    public LayerMask layerRival;

    #endregion

    #region Base MonoBehaviour

    /// <summary>
    /// Also allocates the hit-effect pools, one per source prefab.
    /// </summary>
    public virtual void Start()
    {
        if (skeletonAnimation != null)
        {
            skeletonAnimation.AnimationState.Complete += SkeletonAnimation_AnimationState_Complete;
            skeletonAnimation.AnimationState.Event += SkeletonAnimation_AnimationState_Event;
        }
        // The bar's transform doubles as the head anchor where the burn effect is placed.
        head = bloodBar.transform;
        listEffectOnHit = new List<GameObject>[effectOnHitSource.Length];
        for (int i = 0; i < listEffectOnHit.Length; i++)
            listEffectOnHit[i] = new List<GameObject>();
    }

    public virtual void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
    }

    public virtual void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
    }

    /// <summary>
    /// Deactivating a GameObject stops its coroutines, so flags those coroutines would have cleared
    /// (shield, stun, freeze, slow) are reset by hand here. Hp is not reset.
    /// </summary>
    public virtual void OnEnable()
    {
        SetActiveBlood(true);
        active = true;
        IsStun = false;
        IsSlow = false;
        isFreezeMove = false;
        shield = false;
        cantDie = false;
        SetColor(Color.white);
        SetScale(1);
        GetComponent<Collider2D>().enabled = true;
        StartCoroutine(WaitInitializationSkeletonAnimation());
    }

    /// <summary>
    /// set scale
    /// </summary>
    /// <param name="scale"></param>
    public void SetScale(float scale)
    {
        transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// wait for initization skeleton animation
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitInitializationSkeletonAnimation()
    {
        // Subclasses may assign the skeleton late; initialization and the character's behavior
        // start only once it exists.
        yield return new WaitUntil(() => skeletonAnimation != null);
        OnInitializationSkeletonAnimation();
        CharacterAction();
    }

    /// <summary>
    /// on initization skeleton animaiton
    /// </summary>
    public virtual void OnInitializationSkeletonAnimation()
    {
        // Restores the alpha that FadeControl lowered before the object was disabled.
        skeletonAnimation.Skeleton.A = 1;
        skeletonAnimation.timeScale = 1;
        // A freeze or slow stopped by the fade leaves its time scale behind.
        skeletonAnimation.AnimationState.TimeScale = 1;
    }

    #endregion

    #region Hit && Shield

    /// <summary>
    /// when character is hit
    /// </summary>
    /// <param name="loss"></param>
    public virtual void Hit(float loss, GameObject assailant = null)
    {
        // Damage applies only while alive, unshielded and not cantDie; clamping and death are left
        // to the Hp setter.
        if (active)
            if (!shield)
                if (!cantDie)
                {
                    Hp -= loss;
                    // Picks one source prefab at random and reuses its pool, keeping index and
                    // pool in step.
                    int iEffectOnHit = UnityEngine.Random.Range(0, effectOnHitSource.Length);
                    GameObject effectOnHit = MyLib.PullingObject(listEffectOnHit[iEffectOnHit], effectOnHitSource[iEffectOnHit]);
                    // Jitters the position by ±0.1 in x and 0 to 0.2 in y, places it slightly in
                    // front (z -0.1) and adds the collider offset, so hits land on the body.
                    effectOnHit.transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(0f, 0.2f), -0.1f) + (Vector3)GetComponent<Collider2D>().offset;
                    effectOnHit.transform.SetParent(transform);
                    effectOnHit.GetComponent<EffectManager>().Fade(0.2f, 0.5f);
                    effectOnHit.GetComponent<EffectManager>().OffUntil(() => Hp <= 0);
                }
    }


    /// <summary>
    /// oh you know what shield is
    /// </summary>
    /// <param name="timeShield"></param>
    public void Shield(float timeShield)
    {
        // Stopping the old timer first means a new shield replaces the remaining time instead of
        // being ended early by the earlier coroutine.
        if (shieldControl != null)
            StopCoroutine(shieldControl);
        shieldControl = StartCoroutine(ShieldControl(timeShield));
    }

    /// <summary>
    /// control shield
    /// </summary>
    /// <param name="timeShield"></param>
    /// <returns></returns>
    IEnumerator ShieldControl(float timeShield)
    {
        shield = true;
        yield return new WaitForSeconds(timeShield);
        shield = false;
    }

    #endregion

    #region Are U OK 

    /// <summary>
    /// set acitve blood
    /// </summary>
    /// <param name="active"></param>
    public void SetActiveBlood(bool active)
    {
        // Toggles the bar's parent, so the whole bar group is hidden, not just the fill.
        bloodBar.transform.parent.gameObject.SetActive(active);
    }

    /// <summary>
    /// use in the normal way
    /// </summary>
    public virtual void Die()
    {
        // Resets playback speed so a death animation is not left frozen or slowed.
        if (skeletonAnimation != null)
            skeletonAnimation.timeScale = 1;
        SetActiveBlood(false);
        active = false;
        // With the collider off the character stops receiving physics hits; active false makes Hit
        // and Hp ignore further damage.
        GetComponent<Collider2D>().enabled = false;
        OnDie();
        if (onDie != null)
            onDie();
    }

    /// <summary>
    /// use not in the normal way
    /// </summary>
    public virtual void OnDie()
    {
    }

    #endregion

    #region Action 

    /// <summary>
    /// what does character do
    /// </summary>
    public virtual void CharacterAction()
    {
    }

    #endregion

    #region Fade

    /// <summary>
    /// fade
    /// </summary>
    public void Fade()
    {
        StartCoroutine(FadeControl());
    }

    /// <summary>
    /// control fade
    /// </summary>
    /// <returns></returns>
    IEnumerator FadeControl()
    {
        // Clears animations, holds one second, then lowers alpha by each frame's delta, taking
        // about one second.
        skeletonAnimation.AnimationState.ClearTracks();
        yield return new WaitForSeconds(1);
        float A = 1;
        // Stops while A is still above zero, so alpha never goes negative.
        while (A > Time.deltaTime)
        {
            A -= Time.deltaTime;
            skeletonAnimation.Skeleton.A = A;
            yield return null;
        }
        gameObject.SetActive(false);
        // Parks the disabled object off-screen before it is reused.
        transform.position = new Vector3(-20, -20, -100);
    }

    #endregion

    #region Stun

    /// <summary>
    /// using substance stun
    /// </summary>
    /// <param name="timeStun"></param>
    public virtual void Stun(float timeStun)
    {
        // Requires alive and not frozen; an active slow is cancelled because stun takes over the
        // animation.
        if (affected)
            if (hp > 0)
                if(!isFreezeMove)
                {
                    StopSlow();
                    // StartCoroutine fails on an inactive GameObject, so the stun is skipped
                    // there.
                    if (gameObject.activeSelf)
                    {
                        if (stunControl != null)
                            StopCoroutine(stunControl);
                        stunControl = StartCoroutine(StunControl(timeStun));
                    }
                }
    }

    /// <summary>
    /// stun
    /// </summary>
    /// <param name="timeStun"></param>
    /// <returns></returns>
    IEnumerator StunControl(float timeStun)
    {
        GameObject stunEffect = ObjectManager.instance.CreateEffectStun();
        stunEffect.GetComponent<EffectManager>().Off(timeStun);
        stunEffect.transform.position = transform.position + new Vector3(0, 0.7f, -0.1f);
        IsStun = true;
        // Track 10 loops the stun animation over the lower tracks; the queued empty animation,
        // delayed by timeStun, mixes it out over 0.2 seconds.
        skeletonAnimation.AnimationState.SetAnimation(10, stateStun, true);
        skeletonAnimation.AnimationState.AddEmptyAnimation(10, 0.2f, timeStun);
        yield return new WaitForSeconds(timeStun);
        IsStun = false;
    }

    #endregion

    #region Freeze

    /// <summary>
    /// Unlike Stun, there is no health check. StopSlow runs first and the new coroutine then sets
    /// time scale 0 before its first yield, so that order leaves the freeze in effect.
    /// </summary>
    public void FreezeMove(float timeFreezeMove)
    {
        if (affected)
        {
            StopSlow();
            if (freezeMoveControl != null)
                StopCoroutine(freezeMoveControl);
            freezeMoveControl = StartCoroutine(FreezeMoveControl(timeFreezeMove));
        }
    }

    protected void SetColor(Color color)
    {
        if (skeletonAnimation != null)
        {
            skeletonAnimation.Skeleton.R = color.r;
            skeletonAnimation.Skeleton.G = color.g;
            skeletonAnimation.Skeleton.B = color.b;
            skeletonAnimation.Skeleton.A = color.a;
        }
    }

    /// <summary>
    /// freeze
    /// </summary>
    /// <param name="timeFreezeMove"></param>
    /// <returns></returns>
    IEnumerator FreezeMoveControl(float timeFreezeMove)
    {
        // Pale cyan tint at half opacity marks the frozen state; time scale 0 pauses every
        // animation track.
        SetColor(new Color(150 / 255f, 1, 1, 0.5f));
        isFreezeMove = true;
        skeletonAnimation.AnimationState.TimeScale = 0;
        yield return new WaitForSeconds(timeFreezeMove);
        skeletonAnimation.AnimationState.TimeScale = 1;
        SetColor(Color.white);
        isFreezeMove = false;
    }


    /// <summary>
    /// stop freeze
    /// </summary>
    public void StopFreeze()
    {
        // Undoes exactly what the end of FreezeMoveControl does, for an early release.
        if (isFreezeMove)
        {
            if (freezeMoveControl != null)
                StopCoroutine(freezeMoveControl);
            skeletonAnimation.AnimationState.TimeScale = 1;
            SetColor(Color.white);
            isFreezeMove = false;
        }
    }

    #endregion

    #region Burn

    /// <summary>
    /// A new burn cancels the old one, so duration and total damage restart from the new values.
    /// </summary>
    public void Burn(float timeBurn, float loss)
    {
        if (burnControl != null)
            StopCoroutine(burnControl);
        burnControl = StartCoroutine(BurnControl(timeBurn, loss));
    }

    IEnumerator BurnControl(float timeBurn, float loss)
    {
        isBurn = true;
        if (effectBurn == null)
        {
            effectBurn = ObjectManager.instance.CreateEffectBurn();
            effectBurn.transform.SetParent(transform);
            effectBurn.transform.position = head.position + new Vector3(0.08f, 0.1f, -0.2f);
        }
        effectBurn.SetActive(true);
        // Converts total damage to damage per second; each 0.2-second tick deals a fifth of that.
        // Example: timeBurn 2, loss 10 gives 5 per second, 1 per tick, over 10 ticks for 10 in
        // total.
        loss /= timeBurn;
        float jump = 0.2f;
        // Ends early once Hp reaches 0. Ticks go through Hit, so while shielded they deal nothing
        // but still use up the duration.
        while (timeBurn > 0 && Hp > 0)
        {
            Hit(loss * jump);
            timeBurn -= jump;
            yield return new WaitForSeconds(jump);
        }
        isBurn = false;
        effectBurn.GetComponent<EffectManager>().Fade(1, 0);
    }
    #endregion

    #region Slow

    /// <summary>
    /// slow
    /// </summary>
    /// <param name="timeSlow"></param>
    public void Slow(float timeSlow)
    {
        // Ignored while frozen or stunned; any earlier slow is stopped first, so the new duration
        // starts fresh.
        if (affected)
            if (!isFreezeMove)
                if (!IsStun)
                {
                    StopSlow();
                    slowControl = StartCoroutine(SlowControl(timeSlow));
                }
    }

    /// <summary>
    /// stop slow immediate
    /// </summary>
    public void StopSlow()
    {
        // Resets the shared animation time scale too, which is why Stun and FreezeMove call this
        // before applying their own effect.
        IsSlow = false;
        skeletonAnimation.AnimationState.TimeScale = 1;
        if (slowControl != null)
            StopCoroutine(slowControl);
    }

    /// <summary>
    /// slow contrl
    /// </summary>
    /// <param name="timeSlow"></param>
    /// <returns></returns>
    IEnumerator SlowControl(float timeSlow)
    {
        skeletonAnimation.AnimationState.TimeScale = ratioSlow;
        IsSlow = true;
        yield return new WaitForSeconds(timeSlow);
        skeletonAnimation.AnimationState.TimeScale = 1;
        IsSlow = false;
    }

    #endregion

    /// <summary>
    /// get body position
    /// </summary>
    /// <returns></returns>
    public virtual Vector3 GetBodyPosition()
    {
        // Only the collider's vertical offset is applied; x and z stay at the transform's
        // position.
        return transform.position + new Vector3(0, GetComponent<Collider2D>().offset.y, 0);
    }

    public int LayerInMap
    {
        get
        {
            return 1;
        }
    }
}
