/*
 * Drives a magic tower stacked in a FortressManager slot. Once built, ActionControl loops for the
 * tower's life, choosing a running enemy in range by the slot's target mode and firing a
 * BulletFortressMagic at it every timeAttack seconds. Upgrade levels add a damage multiplier, a
 * repeating tornado skill that teleports enemies near the slot, and a heal aura that tops up
 * allies every two seconds. The tower reads its manager's listFortressItem to sync its rotate
 * animation with other magic towers and to decide whether to show its heal ring. HellFire makes it
 * fire ten times faster for a while.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FortressMagic : FortressItem {

    [SerializeField]
    private GameObject bulletSource;
    [SerializeField]
    private Transform flagBarrel;
    [SerializeField]
    private GameObject effectBurnSource;

    [HideInInspector]
    public float angleRotate;

    private Coroutine rotateControl;

    /// <summary>
    /// Target kept across shots; it is chosen again only after it leaves range, turns inactive, or
    /// OnChangeTypeCheckTarget clears it.
    /// </summary>
    private GameObject rival;

    [Header("Extra Upgrade")]
    [SerializeField]
    private GameObject tornadoSource;
    private Coroutine controlTeleportEnemy;

    [SerializeField]
    private GameObject healEffectSource;
    [SerializeField]
    private GameObject rangerHealSource;
    /// <summary>
    /// Heal range ring taken from the pool in Start; HealControl sizes and places it, and OnDisable
    /// hides it.
    /// </summary>
    private GameObject rangerHeal;
    private Coroutine healControl;


    List<GameObject> listBullet = new List<GameObject>();
    List<GameObject> listEffectBurn = new List<GameObject>();
    List<GameObject> listTornado = new List<GameObject>();
    [SerializeField]
    private LayerMask layerAlly = 0;

    List<GameObject> listHealEffect = new List<GameObject>();
    List<GameObject> listRangerHeal = new List<GameObject>();

    public override void Start() {
        base.Start();
        rangerHeal = MyLib.PullingObject(listRangerHeal, rangerHealSource, false);
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// Starts the rotate clip at the normalized time of the first magic tower already in the slot,
    /// so stacked wizards turn in step. FortressManager calls this before adding the new tower to
    /// listFortressItem, so only earlier towers are found; with none, the clip starts at 0.
    /// </summary>
    public override void SetUpFortress()
    {
        base.SetUpFortress();
        float timeAnim = 0;
        if (fortressManager.listFortressItem.Count > 0)
        {
            for(int i = 0; i < fortressManager.listFortressItem.Count; i++)
            {
                if (fortressManager.listFortressItem[i].GetComponent<FortressMagic>() != null)
                {
                    GameObject parentAnim = fortressManager.listFortressItem[i].GetComponent<FortressMagic>().bodyFortress;
                    Animator animatorParentAnim = parentAnim.GetComponent<Animator>();
                    timeAnim = animatorParentAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    break;
                }
            }
        }
        bodyFortress.GetComponent<Animator>().Play("TowerWizardRotate",0, timeAnim);
    }

    public override IEnumerator WaitCreateRanger()
    {
        yield return base.WaitCreateRanger();
        // From star level 1, a larger xSpeedAttack shortens the pause between shots. For example, a
        // base timeAttack of 2 with xSpeedAttack 1.25 gives 1.6 seconds.
        if (countLevelFortress > 0)
            timeAttack = DataFortress.GetInfo(typeFortress).timeAttack * 1 / InfoUpgradeTowerMagic.xSpeedAttack;
    }


    /// <summary>
    /// Stopping the old coroutine first keeps two loops from both advancing angleRotate.
    /// </summary>
    public void Rotate(float angle) {
        if (rotateControl != null) StopCoroutine(rotateControl);
        rotateControl = StartCoroutine(RotateControl(angle));
    }
    IEnumerator RotateControl(float angle) {
        angleRotate = angle;
        while (true) {
            transform.localRotation = Quaternion.Euler(-125, 0, angleRotate);
            angleRotate += Time.deltaTime * 20;
            yield return null;
        }
    }


    public override void OnBuildFortress()
    {
        base.OnBuildFortress();
        DefenseAction();
    }

    private void DefenseAction() {
        StartCoroutine(ActionControl());
    }

    public override void OnChangeTypeCheckTarget()
    {
        base.OnChangeTypeCheckTarget();
        rival = null;
    }
    /// <summary>
    /// Each pass waits for the end of the frame and gathers colliders within Ranger on layerRival;
    /// each one is expected to carry EnemyBase and CharacterBase. When no target is held, only
    /// enemies whose typeMove is run and that pass InRanger are candidates.
    /// </summary>
    IEnumerator ActionControl() {
        while (true) {
            yield return new WaitForEndOfFrame();
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, Ranger, layerRival);
            // Reset each pass, so every shot is followed by a full timeAttack wait; timeAttack is
            // reread each frame, so a HellFire change also shortens a wait already under way.
            float countTime = 0;
            if (rival == null)
            {
                if (typeChooseTarget == TypeChooseTarget.Nearest) {
                    if (cols != null && cols.Length > 0)
                    {
                        // With a starting bound of 100, enemies farther than 100 units in the
                        // plane are never picked; each closer match lowers the bound, leaving the
                        // nearest.
                        float distance = 100;
                        for (int i = 0; i < cols.Length; i++)
                        {
                            if (cols[i].GetComponent<EnemyBase>().typeMove == CharacterBase.TypeMove.run && GetDistance(cols[i].gameObject, this.gameObject) < distance && InRanger(cols[i].transform))
                            {
                                rival = cols[i].gameObject;
                                distance = GetDistance(rival, this.gameObject);
                            }
                        }
                    }
                }
                else if (typeChooseTarget == TypeChooseTarget.Weakest)
                {
                    float minHp = float.MaxValue;
                    for (int i = 0; i < cols.Length; i++)
                    {
                        if (cols[i].GetComponent<EnemyBase>().typeMove == CharacterBase.TypeMove.run && cols[i].GetComponent<CharacterBase>().Hp < minHp && InRanger(cols[i].gameObject.transform))
                        {
                            rival = cols[i].gameObject;
                            minHp = cols[i].GetComponent<CharacterBase>().Hp;
                        }
                    }
                }
                else if (typeChooseTarget == TypeChooseTarget.Strongest)
                {
                    // As with minHp, the strict comparison keeps the first of equal candidates;
                    // starting at -1 lets even an enemy at 0 Hp qualify.
                    float maxHp = -1;
                    for (int i = 0; i < cols.Length; i++)
                    {
                        if (cols[i].GetComponent<EnemyBase>().typeMove == CharacterBase.TypeMove.run && cols[i].GetComponent<CharacterBase>().Hp > maxHp && InRanger(cols[i].gameObject.transform))
                        {
                            rival = cols[i].gameObject;
                            maxHp = cols[i].GetComponent<CharacterBase>().Hp;
                        }
                    }
                }

            }
            // A held target is checked again each pass, so it is dropped as soon as it goes
            // inactive or out of range.
            if (rival != null && rival.GetComponent<CharacterBase>().active && InRanger(rival.gameObject.transform))
            {
                AttackRival(rival);

                while (countTime < timeAttack)
                {
                    countTime += Time.deltaTime;
                    yield return null;
                }
            }
            else
            {
                rival = null;
                // Random.Range on floats gives 0.1 to 0.5, so the idle pause is 0.6 to 1.0
                // seconds.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f) + 0.5f);
            }
        }
    }
    /// <summary>
    /// Measures in the x-y plane only: g1 takes g2's z first, so (0,0,5) and (3,4,0) are 5 apart.
    /// </summary>
    private float GetDistance(GameObject g1, GameObject g2) {
        Vector3 vec1 = g1.transform.position;
        Vector3 vec2 = g2.transform.position;
        vec1.z = vec2.z;
        return Vector3.Distance(vec1, vec2);
    }
    private void AttackRival(GameObject rival ) {
        if (rival != null) {
            GameObject bullet = MyLib.PullingObject(listBullet, bulletSource, true);
            bullet.transform.position = flagBarrel.position;
            // From star level 2 the bullet's ranger is scaled by xRangerBullet; 1.5 gives 0.15
            // instead of 0.1.
            bullet.GetComponent<BulletFortressMagic>().ranger = countLevelFortress > 1 ? 0.1f * InfoUpgradeTowerMagic.xRangerBullet : 0.1f;
            bullet.GetComponent<BulletFortressMagic>().parent = fortressManager.gameObject;
            bullet.GetComponent<BulletFortressMagic>().fortressMagic = this;
            bullet.GetComponent<BulletFortressMagic>().damage = damage;
            bullet.GetComponent<BulletFortressMagic>().layerEnemy = layerRival;
            bullet.GetComponent<BulletFortressMagic>().Fire(rival.transform.position);
            AudioManager.PlayStatic("FireMagic");
        }
    }

    public override void UpgradeLevel1()
    {
        base.UpgradeLevel1();

        DataFortress.Info info = DataFortress.GetInfo(typeFortress);

        // Rebuilt from base data instead of scaling the current damage, so upgrades never
        // compound. The index needs countLevel1 to be at least 2 here; at 2 it reads xDamage[0].
        damage = info.damage * (InfoUpgradeTowerMagicInGame.xDamage[countLevel1 - 2]);

    }

    public override void UpgradeLevel2()
    {
        base.UpgradeLevel2();
        // Restarting keeps one tornado loop per tower, and the new loop reads the new countLevel2.
        if (controlTeleportEnemy != null) StopCoroutine(controlTeleportEnemy);
        controlTeleportEnemy = StartCoroutine(ControlTeleportEnemy());
    }

    /// <summary>
    /// countEnemy is a teleport budget per cooldown, refilled from countEnemyTeleport only once
    /// fully spent, so leftovers carry over between scans. Enemies are sought around the slot, and
    /// any active one in range qualifies whatever its typeMove.
    /// </summary>
    IEnumerator ControlTeleportEnemy()
    {
        int countEnemy = 0;
        float timeAdd = 0;
        while (true)
        {
            if (countEnemy == 0)
            {
                countEnemy = InfoUpgradeTowerMagicInGame.countEnemyTeleport[countLevel2 - 1];
            }
            Collider2D[] cols = Physics2D.OverlapCircleAll(fortressManager.transform.position, Ranger, layerRival);
            for (int i = 0;i < cols.Length; i++)
            {
                if (countEnemy > 0 && InRanger(cols[i].transform.position, 0) && cols[i].GetComponent<CharacterBase>().active)
                {

                    countEnemy--;
                    GameObject enemy = cols[i].gameObject;
                    GameObject tornado = MyLib.PullingObject(listTornado, tornadoSource, true);
                    tornado.transform.position = enemy.transform.position + new Vector3(0, 0, -0.1f);
                    tornado.GetComponent<Tornado>().TeleportEnemy(enemy, InfoUpgradeTowerMagicInGame.timeAction);
                    AudioManager.PlayStatic("WindMagic");
                }
            }
            // Once the budget is spent with enemies present, the cooldown runs minus timeAdd, the
            // seconds already waited one at a time. Example: cooldown 10 and budget 3. Two enemies
            // are found, then one more after a 1-second wait, so timeAdd is 1 and the wait is 9.
            if (cols != null && cols.Length > 0 && countEnemy == 0)
            {
                yield return new WaitForSeconds(InfoUpgradeTowerMagicInGame.timeAttackSkill[countLevel2 - 1] - timeAdd);
                timeAdd = 0;
            }
            else
            {
                timeAdd++;
                yield return new WaitForSeconds(1);
            }
        }
    }

    public override void UpgradeLevel3()
    {
        base.UpgradeLevel3();
        // The ring shows unless another magic tower in this slot already has a heal level, since
        // that tower's ring is also centred on the slot.
        rangerHeal.SetActive(true);
        for (int i = 0; i < fortressManager.listFortressItem.Count; i++){
            if (fortressManager.listFortressItem[i].GetComponent<FortressMagic>() != null && fortressManager.listFortressItem[i] != this && fortressManager.listFortressItem[i].countLevel3 != 0)
            {
                rangerHeal.SetActive(false);
                break;
            }
        }
        if (healControl != null) StopCoroutine(healControl);
        healControl = StartCoroutine(HealControl());
    }
    /// <summary>
    /// For levels above 1 the body model is swapped, so the clip's normalized time is read from the
    /// old body before base.SetFortress and replayed on levelFortress[level - 1], keeping the spin
    /// continuous.
    /// </summary>
    public override void SetFortress(int level)
    {
        float timeAnim = 0;
        if(level > 1)
        {
            Animator animatorParentAnim = bodyFortress.GetComponent<Animator>();
            timeAnim = animatorParentAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
        base.SetFortress(level);
        if(level > 1)
        {
            levelFortress[level - 1].GetComponent<Animator>().Play("TowerWizardRotate", 0, timeAnim);
        }
    }
    public virtual void OnDisable()
    {
        if(rangerHeal != null)rangerHeal.SetActive(false);
    }
    IEnumerator HealControl()
    {
        Vector3 pos = fortressManager.transform.position;
        pos.z = 5;
        rangerHeal.transform.position = pos;
        // A sprite's world height is texture.height / pixelsPerUnit. Multiplying by this ratio
        // makes the ring one unit tall, so the scale below turns its height into the range
        // diameter, 2 * Ranger. The 0.7 on y flattens it to the ellipse used by InRanger. The ring
        // may be hidden (another tower of the slot shows its own), so inactive children count.
        float ratio = rangerHeal.GetComponentInChildren<SpriteRenderer>(true).sprite.pixelsPerUnit / rangerHeal.GetComponentInChildren<SpriteRenderer>(true).sprite.texture.height;
        rangerHeal.transform.localScale = new Vector3(1, 0.7f, 1) * Ranger * 2 * ratio;
        while (true)
        {
            // Every two seconds, each active ally inside InRanger and below MaxHp gains hpAddition
            // for the current countLevel3.
            Collider2D[] cols = Physics2D.OverlapCircleAll(fortressManager.transform.position, Ranger, layerAlly);
            for(int i = 0; i < cols.Length; i++)
            {
                if (InRanger(cols[i].transform.position, 0) && cols[i].GetComponent<CharacterBase>().active && cols[i].GetComponent<CharacterBase>().Hp < cols[i].GetComponent<CharacterBase>().MaxHp)
                {
                    GameObject healEffect = MyLib.PullingObject(listHealEffect, healEffectSource, true);
                    healEffect.transform.position = cols[i].transform.position + new Vector3(0,0,-0.1f);
                    // Parenting makes the effect follow the healed ally.
                    healEffect.transform.SetParent(cols[i].transform);
                    healEffect.GetComponent<EffectManager>().Off(2);
                    cols[i].GetComponent<CharacterBase>().Hp += InfoUpgradeTowerMagicInGame.hpAddition[countLevel3 - 1];
                }
            }
            yield return new WaitForSeconds(2);
        }
    }
    public override void HellFire(float timeHellFire)
    {
        base.HellFire(timeHellFire);
        StartCoroutine(HellFireControl(timeHellFire));
    }
    IEnumerator HellFireControl(float timeHellFire)
    {
        // Dividing by 10 makes firing ten times faster, e.g. 1.6 s becomes 0.16 s; the same factor
        // restores it once isHellFire turns false.
        timeAttack = timeAttack / 10;
        GameObject effectBurn = MyLib.PullingObject(listEffectBurn, effectBurnSource, true);
        effectBurn.transform.position = MyLib.ChangePosition(fortressManager.transform.position, ObjectManager.instance.cameraView, ObjectManager.instance.cameraUI);
        effectBurn.GetComponent<ItemBurn>().timeBurn = timeHellFire;
        effectBurn.GetComponent<ItemBurn>().damage = 8000;
        effectBurn.GetComponent<ItemBurn>().Action();
        yield return new WaitUntil(() => isHellFire == false);
        timeAttack = timeAttack * 10;
    }
}
