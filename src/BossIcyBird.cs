/*
 * Drives a boss enemy through two phases. It starts inactive, with its collider off. While in its
 * cave it casts an attack every timeAutoAttack seconds. ActionMove stops that, points the camera
 * at the bird and plays the break animation. The animation's break event runs BrokenLock, which
 * activates the bird and starts BirdMoveControl. That loop flies the bird next to a living hero.
 * It then stands still for five seconds, during which CheckAttackControl picks targets and queues
 * attack animations. Spine animation events then run Attack1, Attack2 or Attack3 and the sounds.
 * OnDie stops the loops and plays the death animation, and the bird fades once that animation
 * completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class BossIcyBird : EnemyBase
{
    public static BossIcyBird Instance = null;

    [SpineAnimation]
    public string stateBreak;
    [SpineEvent]
    public string eventBreak, eventAttacking, eventWing, eventFreeze, eventFreezeBroken;

    bool isStandStill;
    /// <summary>
    /// Every write stops the attack-check coroutine. Writing true starts a fresh one, so the bird
    /// only attacks while standing still.
    /// </summary>
    bool IsStandStill
    {
        get
        {
            return isStandStill;
        }
        set
        {
            isStandStill = value;
            StopCheckAttack();
            if (value == true)
            {
                CheckAttack();
            }
        }
    }

    float timeAutoAttack = 10;
    Coroutine birdMoveControl, attackInCaveControl;
    [SerializeField]
    GameObject lockLighting;
    [SerializeField]
    GameObject effect1, effect2;

    /// <summary>
    /// Number of basic attacks left before a special attack. It starts at 4.
    /// </summary>
    int countNormalAttack = 4;

    Coroutine birdMoveToControl;

    string stateAttack;
    Coroutine checkAttackControl;

    [SerializeField]
    [HeaderAttribute("Attack 1")]
    Transform transformAttack1;
    [SerializeField]
    Transform transformAttack1End;
    [SerializeField]
    GameObject effectAttackSource;
    List<GameObject> listEffectAttack = new List<GameObject>();

    [SerializeField]
    [HeaderAttribute("Attack 2")]
    Transform transformAttack2;
    [SerializeField]
    Transform transformEnd2;
    [SerializeField]
    GameObject icyBallSource;
    List<GameObject> listIcyBall = new List<GameObject>();

    [HeaderAttribute("Attack 3")]
    [SerializeField]
    GameObject icyItemSouce;
    [SerializeField]
    Transform transfromAttack3;
    List<GameObject> listIcyItem = new List<GameObject>();

    public void Awake()
    {
        Instance = this;

        // The matching increment is in Start.
        onDie = () => {
            GameManager.instance.countEnemy--;
        };
    }
	
	public override void Start () {
		base.Start();
		
		if (GameManager.instance != null) {
			GameManager.instance.countEnemy ++;
		}
    }
    public override void OnEnable() {
        base.OnEnable();
        // Each enable puts the bird back into its inactive, collider-off state.
        Active(false);
    }

    public void Active(bool active)
    {
        this.active = active;
        GetComponent<Collider2D>().enabled = active;
    }

    public override void CharacterAction() {
        base.CharacterAction();
        // The cave-phase auto attack. ActionMoveControl stops it by this handle.
        attackInCaveControl = StartCoroutine(AttackInCaveControl());
    }

    IEnumerator BirdMoveControl() {
        while(true)
        {
            // The target defaults to the first army object found, but the first Hero with Hp above
            // 0 overrides it.
            ArmyBase[] armies = GameObject.FindObjectsOfType<ArmyBase>();
            GameObject rival = null;
            if (armies != null && armies.Length > 0)
            {
                rival = armies[0].gameObject;
            }
            for (int i = 0; i < armies.Length; i ++)
            {
                Hero h = armies[i].GetComponent<Hero>();
                if (h && h.Hp > 0)
                {
                    rival = h.gameObject;
                    break;
                }
            }

            if (rival != null)
            {
                Vector3 positionTo = rival.transform.position;
                // The collider stays off while flying and is turned back on in the arrival
                // callback.
                Active(false);
                float xOffset = 0;
                // Stops half of ranger short, on the bird's own side of the target. For example,
                // with the bird at x 5, the target at x 2 and ranger 4, the bird heads for x 4.
                if (transform.position.x > positionTo.x)
                {
                    xOffset = ranger / 2;
                } else
                {
                    xOffset = -ranger / 2;
                }
                positionTo += new Vector3(xOffset, 0, 0);
                BirdMove(positionTo, speedMove, () => {
                    Active(true);
                    IsStandStill = true;
                });
                // Waits for the arrival callback, then stands for 5 seconds. Setting the flag to
                // false stops the attack checks before the next target is chosen.
                yield return new WaitUntil(() => IsStandStill);
                yield return new WaitForSeconds(5);
                IsStandStill = false;
            } else
            {
                yield return new WaitForSeconds(1);
            }
        }

    }

    IEnumerator AttackInCaveControl()
    {
        while(true)
        {
            yield return new WaitForSeconds(timeAutoAttack);
            AttackAnimation(stateAttack2);
        }
    }

    void AttackAnimation(string stateAttack)
    {
        // AddAnimation queues behind what is already on track 0, so the attack plays after the
        // current entry and idle loops after the attack.
        skeletonAnimation.AnimationState.AddAnimation(0, stateAttack, false, 0);
        skeletonAnimation.AnimationState.AddAnimation(0, stateIdle, true, 0);
    }

    public void ActionMove() {
        StartCoroutine(ActionMoveControl());
    }

    IEnumerator ActionMoveControl()
    {
        // Stopping this handle ends the cave-phase attacks before the break animation is queued.
        StopCoroutine(attackInCaveControl);
        GameManager.instance.SetPositionCamera(transform.position);
        yield return new WaitForSeconds(2);
        skeletonAnimation.AnimationState.AddAnimation(0, stateBreak, false, 0);
        skeletonAnimation.AnimationState.AddAnimation(0, stateIdle, true, 0);
    }

    IEnumerator BrokenLock() {
        effect2.SetActive(true);
        lockLighting.SetActive(false);
        yield return new WaitForSeconds(1);
        Active(true);
        birdMoveControl = StartCoroutine(BirdMoveControl());
    }

    void BirdMove(Vector3 end, float speed, System.Action onArrive) {
        // Stops any earlier flight so only one move coroutine moves the transform.
        if (birdMoveToControl != null)
        {
            StopCoroutine(birdMoveToControl);
        }
        birdMoveToControl = StartCoroutine(BirdMoveToControl(end, speed, onArrive));
    }
    IEnumerator BirdMoveToControl(Vector3 end, float speed, System.Action onArrive) {

        // Death ends the flight, and the arrival callback is then skipped. While CanMove is false
        // the loop keeps running but holds position.
        while(transform.position != end && Hp > 0) {
            Vector3 mediate = Vector3.MoveTowards(transform.position, end, speed * Time.deltaTime);
            if (CanMove)
            {
                // Faces 0 degrees when moving toward larger x and 180 degrees otherwise.
                float angle = (transform.position.x < mediate.x) ? 0 : 180;
                Rotation(angle);
                transform.position = mediate;
            }
            yield return null;
        }
        if (onArrive != null && Hp > 0)
        {
            onArrive();
        }

    }

    void CheckAttack() {
        StopCheckAttack();
        checkAttackControl = StartCoroutine(CheckAttackControl());
    }

    void StopCheckAttack() {
        if (checkAttackControl != null) {
            StopCoroutine(checkAttackControl);
        }
    }

    IEnumerator CheckAttackControl() {
        while(true) {
            // Drops a target that has died or left range, then searches the ranger circle on
            // layerRival for the nearest acceptable collider.
            if (rival && !AceptRival(rival)) {
                rival = null;
            }

            if (rival == null) {
                Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, ranger, layerRival);
                if (cols != null && cols.Length > 0) {
                    rival = GetGameObjectNearest(cols);
                }

            }

            onAttackOnRoad = rival != null;
            if (rival != null) {

                float timeAttack = this.timeAttack;

                // With the counter at 4, the bird makes four stateAttack1 attacks and then one
                // special attack. The counter is then reset to 4, 5 or 6. Random.Range(1, 3)
                // returns 1 or 2, choosing stateAttack2 or stateAttack3.
                if (countNormalAttack == 0) {
                    countNormalAttack = Random.Range(4, 7);
                    int random = Random.Range(1, 3);
                    if (random == 1) {
                        stateAttack = stateAttack2;
                    } else if (random == 2) {
                        stateAttack = stateAttack3;
                    }
                } else
                {
                    stateAttack = stateAttack1;
                    countNormalAttack --;
                }
                // Faces 180 degrees when the target is at smaller x.
                float angleRotate = transform.position.x > rival.transform.position.x ? 180 : 0;
                Rotation(angleRotate);
                AttackAnimation(stateAttack);
                // After an attack the loop waits timeAttack plus the 0.5 seconds below before it
                // checks again.
                yield return new WaitForSeconds(timeAttack);
            }
            yield return new WaitForSeconds(0.5f);
        }

    }

    GameObject GetGameObjectNearest(Collider2D[] cols) {
        GameObject enemy = null;
        // The start value of 100 means colliders 100 or more units away are never chosen. The
        // method returns null when none are accepted.
        float distance = 100f;
        for (int i = 0; i < cols.Length; i ++) {
            float dis2 = Vector3.Distance(transform.position, cols[i].transform.position);
            if (dis2 < distance && AceptRival(cols[i].gameObject)) {
                enemy = cols[i].gameObject;
                distance = dis2;
            }
        }
        return enemy;
    }
    bool AceptRival(GameObject rival) {
        return rival.GetComponent<CharacterBase>() && rival.GetComponent<CharacterBase>().Hp > 0 && rival.GetComponent<CharacterBase>() &&
        MyLib.InRanger(transform.position, rival.transform.position, ranger, 0.3f);
    }
    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry) {
        base.SkeletonAnimation_AnimationState_Complete(trackEntry);
        // Fade is called only after the death animation finishes.
        if (trackEntry.Animation.Name == stateDie) {
            Fade();
        }
    }

    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e) {
        base.SkeletonAnimation_AnimationState_Event(trackEntry, e);
        // The shared attack event picks its effect from the name of the animation that raised it.
        if (e.Data.Name == eventAttack){
            AudioManager.PlayStatic("IcyBirdAttack");
            if (trackEntry.Animation.Name == stateAttack1) {
                Attack1();
            }
            if (trackEntry.Animation.Name == stateAttack2) {
                Attack2();
            }
            if (trackEntry.Animation.Name == stateAttack3) {
                Attack3();
            }
        }
        // The break event is what moves the bird out of its cave phase.
        if (e.Data.Name == eventBreak) {
            StartCoroutine(BrokenLock());
        }
        if (e.Data.Name == eventAttacking) {
            AudioManager.PlayStatic("IcyBirdAwake");
            effect1.SetActive(true);
        }
        if (e.Data.Name == eventFreeze) {
            AudioManager.PlayStatic("IcyBirdFreeze");
        }
        if (e.Data.Name == eventFreezeBroken) {
            AudioManager.PlayStatic("IcyBirdFreezeBroken");
        }
        if (e.Data.Name == eventWing) {
            AudioManager.PlayStatic("IcyBirdWing");
        }
    }

    void Attack1() {
        GameObject effectAttack = MyLib.PullingObject(listEffectAttack, effectAttackSource, true);
        Vector3 p = transformAttack1.position;
        // The z value is copied from y, as is done for the other spawn points.
        p.z = p.y;
        effectAttack.transform.position = p;
        effectAttack.transform.rotation = body.transform.rotation;
        effectAttack.GetComponent<EffectManager>().Off(2f);
        // Every CharacterBase on layerRival inside the rectangle spanned by the two transforms
        // takes damage and is slowed for 3 seconds.
        Collider2D[] cols = Physics2D.OverlapAreaAll(transformAttack1.position, transformAttack1End.position, layerRival);
        for (int i = 0; i < cols.Length; i ++) {
            CharacterBase c = cols[i].GetComponent<CharacterBase>();
            if (c) {
                c.Hit(damage, gameObject);
                float time = 3f;
                c.Slow(time);
            }
        }
    }

    void Attack2() {
        GameObject iceBallAttack = MyLib.PullingObject(listIcyBall, icyBallSource, true);
        Vector3 p = transformAttack2.position;
        p.z = p.y;
        iceBallAttack.transform.position = p;
        // In the inactive cave phase the ball flies ten times ranger, and four times ranger
        // otherwise. For example, ranger 2 gives 20 and 8.
        float d = active == false ? ranger * 10 : ranger * 4;
        Vector3 endAttack = GetPositionAttack2(p, transformEnd2.position, d);
        iceBallAttack.GetComponent<Icyball>().damage = damage;
        iceBallAttack.GetComponent<Icyball>().layerRival = layerRival;
        iceBallAttack.GetComponent<Icyball>().Fire(endAttack);
    }

    /// <summary>
    /// Returns the point d units from A towards B: A plus u times d over the length of u, where u
    /// is B minus A. A equal to B divides by zero.
    /// </summary>
    Vector3 GetPositionAttack2(Vector3 A, Vector3 B, float d) {
        // Copying B's z into A keeps u in the x-y plane. For example, A at (0,0), B at (3,4) and d
        // 10 give a u of length 5 and a result of (6,8).
        A.z = B.z;
        Vector3 u = B - A;
        float t = u.magnitude;
        Vector3 kq = d * u / t;
        return kq + A;
    }

    void Attack3() {
        GameObject icyItem = MyLib.PullingObject(listIcyItem, icyItemSouce, true);
        Vector3 p = transfromAttack3.position;
        // The position is converted from the view camera to the UI camera, with z fixed at 5.
        p.z = 5;
        p = MyLib.ChangePosition(p, ObjectManager.instance.cameraView, ObjectManager.instance.cameraUI);
        icyItem.transform.position = p;
        icyItem.GetComponent<ItemFreezeLocal>().layerRival = layerRival;
        icyItem.GetComponent<ItemFreezeLocal>().timeFreeze = 5;
        icyItem.GetComponent<ItemFreezeLocal>().Action();
    }

    public override void OnDie() {
        base.OnDie();
        // Clearing tracks drops any queued attack or idle animation so the death animation plays
        // alone.
        skeletonAnimation.AnimationState.ClearTracks();
        skeletonAnimation.AnimationState.SetAnimation(0, stateDie, false);
        StopCheckAttack();
        StopCoroutine(birdMoveControl);
        AudioManager.PlayStatic(soundDie);
    }

}
