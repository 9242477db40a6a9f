/*
 * Runs a tower with two archers, 0 and 1, each with its own Spine skeleton, target slot and
 * endless ActionControl loop started on build. A loop keeps or picks an enemy, AttackRival records
 * it in rivals, aims the body and plays the attack, and the animation's attack event calls
 * FireRival to launch a pooled bullet at the recorded enemy. Both archers share damage,
 * timeAttack, Ranger and the burn-arrow counter, which upgrades and hell fire change while the
 * loops run.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using Event = Spine.Event;
using System.Collections.Generic;

public class FortressArrow : FortressItem {
    [SerializeField]
    private GameObject bulletSource;
    [SerializeField]
    private GameObject bulletFireSource;
    [SpineEvent()]
    public string nameEventAttack;
    [SpineAnimation()]
    public string stateAttack;
    [SpineAnimation()]
    public string stateIdle;
    public SkeletonAnimation[] skeletonAnimation;
    [SerializeField]
    private GameObject[] bodySoldier;
    [SerializeField]
    private Transform[] flagBarrels;

    /// <summary>
    /// Current target per archer, set by AttackRival and emptied when lost or when the targeting
    /// mode changes; a null slot makes FireRival do nothing.
    /// </summary>
    GameObject[] rivals;
    List<GameObject> listBullet = new List<GameObject>();
    List<GameObject> listBulletFire = new List<GameObject>();
    /// <summary>
    /// Shots since the last burn arrow, shared by both archers; it only advances once
    /// countLevelFortress exceeds 2.
    /// </summary>
    private int countFire;

    [SerializeField]
    Transform[] posleft, posRight;
    /// <summary>
    /// Layout variant 0, 1 or 2, choosing the active child of bodyFortress and the archers' spots
    /// in posleft and posRight.
    /// </summary>
    int randomRotate;

    Coroutine[] returnDefault = new Coroutine[2];
    public override void Start () {
        base.Start();
        rivals = new GameObject[2];

        // Each skeleton's attack event shoots for its own archer, at that moment of the animation
        // rather than when the attack starts.
        skeletonAnimation[0].AnimationState.Event += EventAnimation;
        skeletonAnimation[1].AnimationState.Event += EventAnimation1;
    }

    public override IEnumerator WaitCreateRanger () {
        yield return base.WaitCreateRanger();
        // Star bonuses by countLevelFortress: above 0 adds range, above 1 speeds attacks, above 2
        // unlocks burn arrows in FireRival.
        float increaseRanger = countLevelFortress > 0 ? InfoUpgradeTowerArrow.increaseRanger :0;
        Ranger = DataFortress.GetInfo(typeFortress).ranger + increaseRanger;
        if (countLevelFortress > 1) {
            // A base of 1 s with an xSpeedAttack of 1.25 gives an interval of 0.8 s.
            timeAttack = DataFortress.GetInfo(typeFortress).timeAttack * 1f/InfoUpgradeTowerArrow.xSpeedAttack;
        }
    }
    void EventAnimation (TrackEntry trackEntry, Event e) {
        if (e.Data.Name == nameEventAttack) {
            FireRival(0);
        }
    }
    
    void EventAnimation1 (TrackEntry trackEntry, Event e) {
        if (e.Data.Name == nameEventAttack) {
            FireRival(1);
        }
    }

    void FireRival (int index) {
        if (rivals[index] != null) {
            GameObject bullet = null;
            // Burn arrows deal six times the damage. With countTimeBurnArrow at 3, shots one to
            // three see 0, 1 and 2, shot four burns, and the reset plus the increment below leave
            // 1, so every third shot burns after that; hell fire makes every shot burn.
            if (countFire == InfoUpgradeTowerArrow.countTimeBurnArrow || isHellFire) {
                bullet = MyLib.PullingObject(listBulletFire, bulletFireSource);
                bullet.transform.position = flagBarrels[index].position;
                bullet.GetComponent<BulletBasicCannon>().damage = damage * 6f;
                countFire = 0;
            } else {
                bullet = MyLib.PullingObject(listBullet, bulletSource);
                bullet.transform.position = flagBarrels[index].position;
                bullet.GetComponent<BulletBasicCannon>().damage = damage;
            }
            
            if (countLevelFortress > 2) {
                countFire ++;
            }

            bullet.GetComponent<BulletBasicCannon>().rival = rivals[index].GetComponent<CharacterBase>();
            Vector3 rivalPosition = rivals[index].transform.position;
            Vector3 posShoot = flagBarrels[index].transform.position;
            // Vector3.Angle runs 0 to 180 from straight up; clamped at 60 and mapped by 1.5a - 90,
            // it gives 0 at 60, 45 for a level shot and 180 straight down.
            float angle = Vector3.Angle(Vector3.up, rivalPosition - posShoot);
            float angleZ = 0;
            if (angle < 60) {
                angle = 60f;
            }
            angleZ = (1.5f) * (angle) - 90f;
            bullet.GetComponent<BulletBasicCannon>().FireTo(rivals[index].transform.position + (Vector3)rivals[index].GetComponent<Collider2D>().offset, angleZ);
            // Straightens the body later unless the next AttackRival cancels it first.
            returnDefault[index] = StartCoroutine(ReturnDefault(index));

            AudioManager.PlayStatic("FireArrow");
        }
    }

    public override void OnEnable () {
        base.OnEnable();
        StartCoroutine(WaitIntiAnimation());
    }

    /// <summary>
    /// Polls each frame until both skeletons exist, then loops idle on track 0, beneath the attack
    /// tracks.
    /// </summary>
    IEnumerator WaitIntiAnimation () {
        yield return new WaitUntil(()=> {
            return skeletonAnimation[0] != null && skeletonAnimation[1] != null;
        });
        skeletonAnimation[0].AnimationState.SetAnimation(0, stateIdle, true);
        skeletonAnimation[1].AnimationState.SetAnimation(0, stateIdle, true);
    }

    public override void OnBuildFortress () {
        base.OnBuildFortress();
        skeletonAnimation[0].transform.rotation = Quaternion.Euler(0, 0, 0);
        skeletonAnimation[1].transform.rotation = Quaternion.Euler(0, 0, 0);
        DefenseAction();
    }

    void DefenseAction () {
        StartCoroutine(ActionControl(0));
        StartCoroutine(ActionControl(1));
    }

    public override void OnChangeTypeCheckTarget()
    {
        base.OnChangeTypeCheckTarget();
        // The loops then pick again under the new mode, and a pending attack event finds no target
        // and fires nothing.
        rivals[0] = null;
        rivals[1] = null;
    }
    public override void SetUpFortress()
    {
        base.SetUpFortress();
        // Int Random.Range excludes the upper bound; posleft and posRight need at least three
        // entries.
        randomRotate = Random.Range(0, 3);
        
        for (int i = 0; i < bodyFortress.transform.childCount; i++) {
            bodyFortress.transform.GetChild(i).gameObject.SetActive(i == randomRotate);
        }
        skeletonAnimation[0].transform.position =  posleft[randomRotate].position;
        skeletonAnimation[1].transform.position = posRight[randomRotate].position;
    }

    public override void SetFortress(int level)
    {
        base.SetFortress(level);
        // Reapplies the variant stored by SetUpFortress, keeping the same layout across levels.
        for (int i = 0; i < bodyFortress.transform.childCount; i++) {
            bodyFortress.transform.GetChild(i).gameObject.SetActive(i == randomRotate);
        }
        skeletonAnimation[0].transform.position =  posleft[randomRotate].position;
        skeletonAnimation[1].transform.position = posRight[randomRotate].position;
    }
    IEnumerator ActionControl (int index) {
        while (true) {
            yield return new WaitForEndOfFrame();
            // The circle query uses Ranger as radius; InRanger then trims it to the ellipse.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, Ranger, layerRival);
            float countTime = 0;
            // A still-set slot keeps its target while it stays active and in range; only an empty
            // slot triggers a new choice.
            GameObject rival = rivals[index];
            if (rival == null) {
                if (typeChooseTarget == TypeChooseTarget.Nearest) {
                    if (cols != null && cols.Length > 0) {
                        // Starting at 100 ignores enemies 100 units or more away; ones within 0.5
                        // units horizontally of this archer's barrel are skipped.
                        float distance = 100f;

                        for (int i = 0 ; i < cols.Length; i++) {
                            if (GetDistance(cols[i].gameObject, gameObject) < distance && InRanger(cols[i].transform)) {
                                if (Mathf.Abs(cols[i].transform.position.x - flagBarrels[index].position.x) > 0.5f)
                                {
                                    rival = cols[i].gameObject;
                                    distance = GetDistance(rival, gameObject);
                                }
                            }
                        }
                    }
                } else if (typeChooseTarget == TypeChooseTarget.Weakest) {
                    float minHp = float.MaxValue;
                    for (int i = 0; i < cols.Length; i++) {
                        if (cols[i].GetComponent<CharacterBase>().Hp < minHp && InRanger(cols[i].gameObject.transform)) {
                            rival = cols[i].gameObject;
                            minHp = cols[i].GetComponent<CharacterBase>().Hp;
                        }
                    }
                } else if (typeChooseTarget == TypeChooseTarget.Strongest) {
                    float maxHp = -1;
                    for (int i = 0; i < cols.Length; i++) {
                        if (cols[i].GetComponent<CharacterBase>().Hp > maxHp && InRanger(cols[i].gameObject.transform)) {
                            rival = cols[i].gameObject;
                            maxHp = cols[i].GetComponent<CharacterBase>().Hp;
                        }
                    }
                }
            }
            // Enemies that are inactive or outside the ellipse empty the slot instead.
            if (rival != null && rival.GetComponent<CharacterBase>().active && InRanger(rival.gameObject.transform)) {
                AttackRival(rival, index);
                // timeAttack is read every frame, so hell fire or an upgrade changes a wait
                // already under way.
                while (countTime < timeAttack) {
                    countTime += Time.deltaTime;
                    yield return null;
                }
            } else {
                rivals[index] = null;
                // 0.5 plus 0.1 to 0.5 gives 0.6 to 1.0 s, such as 0.8 s for a draw of 0.3, capped
                // by timeAttack.
                float timeDelay = Mathf.Min(0.5f + Random.Range(0.1f, 0.5f), timeAttack);
                yield return new WaitForSeconds(timeDelay);
            }
        }
    }

    float GetDistance (GameObject g1 , GameObject g2) {
        Vector3 posG1 = g1.transform.position;
        Vector3 posG2 = g2.transform.position;
        posG1.z = posG2.z;
        return Vector3.Distance(posG1, posG2);
    }

    void AttackRival (GameObject rival, int index) {
        // A track index equal to the track count lies above every existing track, so the attack
        // plays over idle; the queued empty animation starts after the attack's duration and fades
        // it out over 0.2 s.
        int systemTrack = skeletonAnimation[index].AnimationState.Tracks.Count;
        skeletonAnimation[index].AnimationState.SetAnimation(systemTrack, stateAttack, false);
        skeletonAnimation[index].AnimationState.AddEmptyAnimation(systemTrack, 0.2f, skeletonAnimation[index].Skeleton.Data.FindAnimation(stateAttack).duration);
        rivals[index] = rival;
        float angle = (skeletonAnimation[index].transform.position.x > rivals[index].transform.position.x) ? 180 : 0;
        skeletonAnimation[index].transform.rotation = Quaternion.Euler(0, angle, 0);
        Vector3 rivalPosition = rivals[index].transform.position;
        Vector3 posShoot = flagBarrels[index].transform.position;
        float angleShoot = Vector3.Angle(Vector3.up, rivalPosition - posShoot);
        float angleZ = 0;
        if (angleShoot < 60) {
            angleShoot = 60f;
        }
        angleZ = (1.5f) * (angleShoot) - 90f;
        // The body takes the bullet's tilt minus 90, so the 60-degree clamp gives -90.
        bodySoldier[index].transform.localRotation = Quaternion.Euler(0, 0, angleZ - 90);

        // A straighten-up still pending from the previous shot would otherwise undo this aim.
        if (returnDefault[index] != null) {
            StopCoroutine(returnDefault[index]);
        }
    }

    IEnumerator ReturnDefault (int index) {
        float timeDelay = Mathf.Min(0.5f, timeAttack);
        yield return new WaitForSeconds(timeDelay);
        bodySoldier[index].transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public override void UpgradeLevel1 () {
        base.UpgradeLevel1();
        DataFortress.Info fortressInfo = DataFortress.GetInfo(typeFortress);
        // Recomputed from base damage, not stacked: countLevel1 2 uses xDamage[0], while 3 uses
        // xDamage[1] and skin "3".
        damage = fortressInfo.damage * InfoUpgradeTowerArrowInGame.xDamage[countLevel1 - 2];
        ///set skin
        skeletonAnimation[0].Skeleton.SetSkin("" + countLevel1);
        skeletonAnimation[1].Skeleton.SetSkin("" + countLevel1); 
    }
    public override void UpgradeLevel2 () {
        base.UpgradeLevel2();
        DataFortress.Info fortressInfo = DataFortress.GetInfo(typeFortress);
        // The star speed bonus of WaitCreateRanger stays on top of the branch's.
        timeAttack = fortressInfo.timeAttack * 1f/InfoUpgradeTowerArrowInGame.xSpeed[countLevel2 - 1] / (countLevelFortress > 1 ? InfoUpgradeTowerArrow.xSpeedAttack : 1);
    }
    public override void UpgradeLevel3 () {
        base.UpgradeLevel3();
        // Adds to the current Ranger, so additions accumulate on the range set by
        // WaitCreateRanger.
        Ranger += InfoUpgradeTowerArrowInGame.rangerAddition[countLevel3 - 1];
    }
    public override void HellFire (float timeHellFire) {
        base.HellFire(timeHellFire);
        StartCoroutine(HellFireControl());
    }

    IEnumerator HellFireControl () {
        // Hell fire fires five times as fast and restores the interval when it ends. An upgrade
        // during hell fire sets a fresh interval, which stays as it is.
        timeAttack /= 5f;
        float timeHellFire = timeAttack;
        yield return new WaitUntil(()=> {
            return !isHellFire;
        });
        if (timeAttack == timeHellFire) timeAttack *= 5f;
    }
}
