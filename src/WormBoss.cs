/*
 * A boss enemy that rises from water, attacks at random intervals and dives after every third
 * attack. WormBossActionControl picks one of three patterns. Each pattern marks targets with hint
 * effects and calls CallAnimationAttack, which plays the attack animation on track 1 a second
 * later. The animation's attack event then calls AttackType1, 2 or 3 by indexAttack to fire pooled
 * bullets. Completing the Up animation sets active, which gates the attack loop and the self-heal;
 * hits pause the heal for five seconds. Death runs a timed sequence of effects before the object
 * is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using System;

public class WormBoss : EnemyBase{
    [SerializeField]
    private Transform positionAttack;
    #region Spine event
    [SpineAnimation]
    public string stateStart;
    [SpineAnimation]
    public string stateUp;
    [SpineAnimation]
    public string stateDown;
    #endregion
    [SerializeField]
    private GameObject effectDieSource;
    [SerializeField]
    private GameObject bombDieSource;
    [SerializeField]
    private GameObject particleDieSource;
    /// <summary>
    /// indexAttack holds the chosen pattern, 1 to 3, and the attack event reads it. countAttack
    /// counts patterns since the last dive.
    /// </summary>
    private int indexAttack, countAttack;
    /// <summary>
    /// Lets a new CallAnimationAttack cancel one that is still waiting.
    /// </summary>
    private Coroutine callAnimationAttack;
    #region Attack1
    [SerializeField]
    private GameObject bulletChaseSource;
    private List<GameObject> listBulletChase = new List<GameObject>();
    /// <summary>
    /// Target point written by PlayAttackType1 and PlayAttackType3 and read later by AttackType1
    /// and AttackType3. Each new pick overwrites it.
    /// </summary>
    private Vector3 positionRival = new Vector3();
    [SerializeField]
    private Transform[] allPosFlags;
    [SerializeField]
    private GameObject hintSource;
    private List<GameObject> listHint = new List<GameObject>();
    #endregion
    #region Attack2
    /// <summary>
    /// The three flags picked by PlayAttackType2, which AttackType2 fires at.
    /// </summary>
    private Transform[] posFlags;
    [SerializeField]
    private GameObject bullet2Source;
    private List<GameObject> listBullet2 = new List<GameObject>();
    #endregion
    #region Attack3
    [SerializeField]
    private GameObject bulletToxicSource;
    private List<GameObject> listBulletToxic = new List<GameObject>();
    #endregion
    private bool canHeal = true;
    [SerializeField]
    private float hpHeal = 100;

    /// <summary>
    /// Handle stopped in Die, which therefore relies on Start having run.
    /// </summary>
    private Coroutine controlSoundInWater;

    public override void OnEnable()
    {
        base.OnEnable();
        // Starts inactive. SkeletonAnimation_AnimationState_Complete sets active when the Up
        // animation finishes.
        this.active = false;
        StartCoroutine(AutoHeal());
    }
    public override void Start()
    {
        base.Start();
        skeletonAnimation.AnimationState.SetAnimation(0, stateStart, false);
        // Up is queued 5 seconds after Start begins, and Idle loops straight after Up.
        skeletonAnimation.AnimationState.AddAnimation(0, stateUp, false, 5);
        skeletonAnimation.AnimationState.AddAnimation(0, stateIdle, true, 0);

        controlSoundInWater = StartCoroutine(ControlSoundInWater());
        AudioManager.PlayStatic("WormApear");
    }

    public override void OnInitializationSkeletonAnimation()
    {
        base.OnInitializationSkeletonAnimation();
    }
    public override void CharacterAction()
    {
        base.CharacterAction();
        WormBossAction();
    }
    public override void Die()
    {
        base.Die();

        StopCoroutine(controlSoundInWater);

        skeletonAnimation.AnimationState.ClearTracks();
        // The die animation loops until CallEffectDie disables the object about 4.5 seconds later.
        skeletonAnimation.AnimationState.SetAnimation(0, stateDie, true);

        StartCoroutine(CallEffectDie());
    }
    private IEnumerator CallEffectDie()
    {
        // Particles and the die sound come after 1 second. The explosion follows 3 seconds later,
        // and after another 0.5 seconds the final effect is placed at local z 5 before the object
        // is disabled.
        yield return new WaitForSeconds(1);

        GameObject particelDie = Instantiate(particleDieSource);
        particelDie.transform.position = this.transform.position + new Vector3(0, 0, -0.1f);
        AudioManager.PlayStatic("WormBossDie");

        yield return new WaitForSeconds(3);

        particelDie.SetActive(false);
        GameObject bombDie = Instantiate(bombDieSource);
        bombDie.transform.position = this.transform.position + new Vector3(0, 0, -0.3f);
        AudioManager.PlayStatic("WormBossExplosion");
        bombDie.GetComponent<EffectManager>().Off(2);

        yield return new WaitForSeconds(0.5f);

        GameObject effectDie = Instantiate(effectDieSource);
        effectDie.transform.position = this.transform.position;
        Vector3 pos = effectDie.transform.localPosition;
        pos.z = 5;
        effectDie.transform.localPosition = pos;

        this.gameObject.SetActive(false);
    }

    private void WormBossAction()
    {
        StartCoroutine(WormBossActionControl());
    }
    private IEnumerator WormBossActionControl()
    {
        Action attack = null;
        // CharacterAction runs from OnEnable before EnemyBase has set the hit points, so the loop
        // starts a frame later.
        yield return null;
        while(Hp > 0)
        {
            // Attacks only while surfaced and active, and waits 5 to 15 seconds before each one.
            yield return new WaitUntil(()=>active);

            float timeAttack = UnityEngine.Random.Range(5f, 15f);
            yield return new WaitForSeconds(timeAttack);
            if(Hp == 0)
            {
                yield break;
            }
            // Integer range with an exclusive top, so patterns 1, 2 and 3 are equally likely.
            indexAttack = UnityEngine.Random.Range(1, 4);
            if(indexAttack == 1)
            {
                attack = PlayAttackType1;
            }
            else if(indexAttack == 2)
            {
                attack = PlayAttackType2;
            }
            else
            {
                attack = PlayAttackType3;
            }
            attack();
            countAttack++;
            // After every third attack it waits 2 seconds, dives and hides its health bar. It
            // stays under for 5 to 30 seconds and shows bubbles 3 seconds before rising again.
            if(countAttack == 3)
            {
                countAttack = 0;

                yield return new WaitForSeconds(2);

                AudioManager.PlayStatic("WormDown");
                skeletonAnimation.AnimationState.SetAnimation(0, stateDown, false);
                MapBossWormManager.Instance.ActiveBubbleWater(false);
                MapBossWormManager.Instance.wormBoss.active = false;
                MapBossWormManager.Instance.wormBoss.SetActiveBlood(false);

                float timeInWater = UnityEngine.Random.Range(5f, 30f);
                yield return new WaitForSeconds(timeInWater);

                MapBossWormManager.Instance.ActiveBubbleWater(true);

                yield return new WaitForSeconds(3);

                skeletonAnimation.AnimationState.SetAnimation(0, stateUp, false);
                skeletonAnimation.AnimationState.AddAnimation(0, stateIdle, true, 0);

                MapBossWormManager.Instance.wormBoss.active = true;
                MapBossWormManager.Instance.wormBoss.SetActiveBlood(true);
            }
        }
    }
    private void CallAnimationAttack()
    {
        AudioManager.PlayStatic("WormAttack");

        // Only the latest request plays: a pending attack animation is stopped before a new one is
        // scheduled.
        if(callAnimationAttack != null)
        {
            StopCoroutine(callAnimationAttack);
        }
        callAnimationAttack = StartCoroutine(CallAnimationAttackControl());
    }
    private IEnumerator CallAnimationAttackControl()
    {
        yield return new WaitForSeconds(1);

        // Track 1 layers the attack over the idle on track 0. An empty animation is queued after
        // it to mix it out over 0.2 seconds.
        skeletonAnimation.AnimationState.SetAnimation(1, stateAttack1, false);
        skeletonAnimation.AnimationState.AddEmptyAnimation(1, 0.2f, skeletonAnimation.Skeleton.Data.FindAnimation(stateAttack1).duration);
    }
    void PlayAttackType1()
    {
        StartCoroutine(ControlPlayAttackType1());
    }
    IEnumerator ControlPlayAttackType1()
    {
        int countAttack1 = 0;
        int maxCountAttack1 = 5;
        
        // Fires up to five shots, one per second, and stops early if the boss becomes inactive or
        // the search finds nothing.
        while(countAttack1 < maxCountAttack1 && active)
        {
            // Searches 10 units around the world origin, not around the boss.
            Collider2D[] cols = Physics2D.OverlapCircleAll(Vector3.zero, 10, layerRival);
            if (cols == null || cols.Length == 0)
            {
                yield break;
            }
            //Choose rival
            Hero hero = null;
            // Takes the first Hero with Hp above 0. If none is alive, hero keeps the last
            // collider's Hero component, so the target is that hero if it has one and otherwise
            // the first collider.
            for(int i = 0; i < cols.Length; i++)
            {
                hero = cols[i].GetComponent<Hero>();
                if(hero && hero.Hp > 0)
                {
                    break;
                }
            }
            if(hero)
            {
                positionRival = hero.transform.position;
            }
            else
            {
                positionRival = cols[0].transform.position;
            }
            GameObject hint = MyLib.PullingObject(listHint, hintSource, true);
            hint.transform.position = positionRival;
            hint.GetComponent<EffectManager>().Off(3);
            CallAnimationAttack();
            countAttack1++;

            yield return new WaitForSeconds(1);
        }
    }
    private void AttackType1()
    {
        float xLen =  2;
        float deviant = 0.2f;
        // The muzzle point is jittered by up to 0.2 on each axis.
        Vector3 posFire = positionAttack.position + new Vector3(UnityEngine.Random.Range(-deviant, deviant), UnityEngine.Random.Range(-deviant, deviant), 0);
        GameObject bullet = MyLib.PullingObject(listBulletChase, bulletChaseSource, true);
        bullet.transform.position = posFire;
        // The angle is a whole degree from 0 to 179, so the control point lies 2 units away in the
        // upper half. Example: 90 degrees gives posFire + (0, 2, 0).
        float angle = UnityEngine.Random.Range(0,180) * Mathf.PI / 180;
        Vector3 posCenter = posFire + new Vector3(xLen * Mathf.Cos(angle), xLen*Mathf.Sin(angle), 0);
        bullet.GetComponent<BulletChase>().layerRival = layerRival;
        bullet.GetComponent<BulletChase>().damage = damage;
        bullet.GetComponent<BulletChase>().Fire(posCenter, positionRival);
    }
    void PlayAttackType2()
    {
        // Copies the flags so picks can be removed. Drawing without replacement makes the three
        // targets distinct.
        List<Transform> list = new List<Transform>();
        for(int i = 0; i < allPosFlags.Length; i++)
        {
            list.Add(allPosFlags[i]);
        }
        int count = 3;
        posFlags = new Transform[count];
        for(int i = 0; i < count; i++)
        {
            int n = UnityEngine.Random.Range(0, list.Count);
            posFlags[i] = list[n];
            list.RemoveAt(n);
        }
        for (int i = 0; i < posFlags.Length; i++)
        {
            GameObject hint = MyLib.PullingObject(listHint, hintSource, true);
            hint.transform.position = posFlags[i].position;
            hint.GetComponent<EffectManager>().Off(3);
        }
        CallAnimationAttack();
    }
    private void AttackType2()
    {
        // Fires one cannon bullet at each picked flag, aimed 0.5 below it, from a muzzle spread of
        // up to 0.5 in x.
        for (int i = 0; i < posFlags.Length; i++)
        {
            GameObject bullet = MyLib.PullingObject(listBullet2, bullet2Source, true);
            bullet.transform.position = positionAttack.position + new Vector3(UnityEngine.Random.Range(-0.5f,0.5f),0,0);
            bullet.GetComponent<BulletBasicCannon>().damage = damage;
            bullet.GetComponent<BulletBasicCannon>().layerEnemy = layerRival;
            bullet.GetComponent<BulletBasicCannon>().Fire(posFlags[i].position - new Vector3(0,0.5f,0),10, 2);
        }
    }
    private void PlayAttackType3()
    {
        // Same target rule as pattern 1. With no colliders it returns before the hint and the
        // animation, so AttackType3 never fires.
        Collider2D[] cols = Physics2D.OverlapCircleAll(Vector3.zero, 10, layerRival);
        if (cols == null || cols.Length == 0)
        {
            return;
        }
        //Choose rival
        Hero hero = null;
        for (int i = 0; i < cols.Length; i++)
        {
            hero = cols[i].GetComponent<Hero>();
            if(hero && hero.Hp > 0)
            {
                break;
            }
        }
        if (hero)
        {
            positionRival = hero.transform.position;
        }
        else
        {
            positionRival = cols[0].transform.position;
        }
        GameObject hint = MyLib.PullingObject(listHint, hintSource, true);
        hint.transform.position = positionRival;
        hint.GetComponent<EffectManager>().Off(4);
        CallAnimationAttack();
    }
    private void AttackType3()
    {
        GameObject bullet = MyLib.PullingObject(listBulletToxic, bulletToxicSource, true);
        // The toxic bullet starts 10 units above the target and is given the target's y.
        bullet.transform.position = positionRival + new Vector3(0, 10, 0);
        bullet.GetComponent<BulletToxic>().damage = damage;
        bullet.GetComponent<BulletToxic>().layerEnemy = layerRival;
        bullet.GetComponent<BulletToxic>().Fire(positionRival.y);
    }
    #region Spine event
    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        base.SkeletonAnimation_AnimationState_Event(trackEntry, e);
        // Calls the pattern chosen most recently in WormBossActionControl.
        if (e.Data.Name == eventAttack)
        {
            if (indexAttack == 1)
            {
                AttackType1();
            }
            else if (indexAttack == 2)
            {
                AttackType2();
            }
            else if (indexAttack == 3)
            {
                AttackType3();
            }
        }   
    }
    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        base.SkeletonAnimation_AnimationState_Complete(trackEntry);
        // Finishing Up, on first appearing or after a dive, makes the boss active.
        if (trackEntry.Animation.Name == stateUp)
        {
            active = true;
        }
    }
    #endregion

    public override float GetDistanceToDestination()
    {
        // Returns a fixed 2 whatever the destination.
        return 2;
    }

    private IEnumerator AutoHeal()
    {
        while(Hp > 0)
        {
            // Adds hpHeal every second while the boss is active and healing is allowed.
            yield return new WaitUntil(()=> active && canHeal);
            Hp += hpHeal;
            yield return new WaitForSeconds(1);
        }
    }
    private void ActiveCanHeal()
    {
        canHeal = true;
    }
    public override void Hit(float loss, GameObject assailant)
    {
        base.Hit(loss, assailant);
        canHeal = false;
        // Each hit restarts the 5-second pause, so steady damage keeps healing off.
        CancelInvoke("ActiveCanHeal");
        Invoke("ActiveCanHeal", 5);
    }
    private IEnumerator ControlSoundInWater()
    {
        while(true)
        {
            // While the boss is inactive, including before it first rises, it plays the in-water
            // sound every 10 seconds.
            yield return new WaitUntil(() => active == false);
            AudioManager.PlayStatic("WormInWater");
            yield return new WaitForSeconds(10);
        }
    }
}
