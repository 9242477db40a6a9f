/*
 * Runs a soldier fortress. Once built, it keeps a squad of up to countMaxSoldier soldiers alive.
 * Each soldier stands at the shared rally point plus its own offset, taken from the fortress
 * manager's offset list, and gives that offset back when it dies. Upgrade calls reapply damage,
 * attack speed and hp to the living soldiers, and newly spawned soldiers get all three passes.
 * After ActiveMoveSoldier arms control, one touch gesture drags a target flag kept within Ranger
 * of the fortress. On release, every able soldier walks to the new rally point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FortressSoldier : FortressItem {
    [SerializeField] private GameObject effectSource;
    [SerializeField] private GameObject effectSource2;
    [SerializeField] private GameObject soldierSource;
    [SerializeField] private GameObject flagTarget;
    [SerializeField] private GameObject flagTargetSoldier;

    /// <summary>
    /// Cap on live soldiers. Start sets it to InfoUpgradeTowerSoldier.countSoldierAddition when
    /// countLevelFortress is above zero, otherwise to 2.
    /// </summary>
    [HideInInspector] public int countMaxSoldier;
    /// <summary>
    /// Every soldier pulled for this fortress, active or not. The upgrade passes and move orders
    /// skip the inactive ones.
    /// </summary>
    [HideInInspector] public List<GameObject> listSoldierManager = new List<GameObject>();

    List<GameObject> listEffect = new List<GameObject>();
    List<GameObject> listEffect2 = new List<GameObject>();
    List<GameObject> listSoldier = new List<GameObject>();
    /// <summary>
    /// 0 shows the body's own sprite and 1 shows its first child's. It is chosen once in
    /// SetUpFortress and reapplied by SetFortress.
    /// </summary>
    int indexRotate;
    /// <summary>
    /// Cooldown left before the next spawn round. UpgradeLevel1 sets it to zero to end the wait on
    /// the next frame.
    /// </summary>
    float countTimeSpawnSoldier;
    /// <summary>
    /// Set by ActiveMoveSoldier and cleared on touch up, so each arming covers one drag gesture.
    /// </summary>
    bool canControlSoldier;
    /// <summary>
    /// True while the latest drag sample is a valid destination. It is read on touch up.
    /// </summary>
    bool canMove;
    public System.Action onMoveSoldier;

    /// <summary>
    /// The rally point is stored on fortressManager, so spawns and move orders read and write the
    /// same value through the manager.
    /// </summary>
    private Vector3 targetPositionRoot {
        set {
            fortressManager.positionFlagSoldier = value;
        }
        get {
            return fortressManager.positionFlagSoldier;
        }
    }

    public override void Start() {
        base.Start();
        OnButton touchController = OnButton.CreateButtonControl();
        touchController.onMouseInput += OnTouchInput;
        touchController.onMouseUp += OnTouchUp;
        touchController.onMouseDown += OnTouchDown;
        countMaxSoldier = (countLevelFortress > 0)?InfoUpgradeTowerSoldier.countSoldierAddition:2;
        // Detached so the rally marker stays where it is put in the world, with no inherited
        // rotation and unit scale.
        flagTargetSoldier.transform.SetParent(null);
        flagTargetSoldier.transform.rotation = Quaternion.Euler(0, 0, 0);
        flagTargetSoldier.transform.localScale = Vector3.one;
    }

    public override void SetUpFortress() {
        base.SetUpFortress();
        //random sprite head
        indexRotate = Random.Range(0, 2);
        bodyFortress.GetComponent<SpriteRenderer>().enabled = (indexRotate == 0);
        bodyFortress.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = !(indexRotate == 0);
    }

    public override void OnBuildFortress() {
        base.OnBuildFortress();
        // Starts the endless spawn loop. Each call starts another loop.
        StartCoroutine(CreateSoldier());
    }

    public override void OnAction() {
        base.OnAction();
    }

    public override void HellFire(float timeHellFire) {
        base.HellFire(timeHellFire);
        if (listSoldierManager.Count > 0) {
            for (int i = 0; i < listSoldierManager.Count; i++) {
                // Forwards to every listed soldier, including inactive ones.
                listSoldierManager[i].GetComponent<Army>().HellFire(timeHellFire);
            }
        }
    }

    /// <summary>
    /// Tracing with countMaxSoldier 2: the first two soldiers spawn back to back, then the loop
    /// blocks until one dies. It then waits timeAttack seconds, spawns a replacement and blocks
    /// again. The next death is replaced without a cooldown, because the for loop still has one
    /// pass left. Only after that pass does the cooldown run again.
    /// </summary>
    IEnumerator CreateSoldier() {
        int countSoldier = 0;
        while (true) {
            for (int i = 0; i < countMaxSoldier; i++) {
                // Each soldier takes and removes the first shared offset and gives it back when it
                // dies, so soldiers on the slot never share a stand place.
                Vector3 offset = fortressManager.listPositionOffsetFortressSoldier[0];
                fortressManager.listPositionOffsetFortressSoldier.RemoveAt(0);
                Vector3 targetPosition = targetPositionRoot + offset;
                GameObject effect = MyLib.PullingObject(listEffect, effectSource);
                effect.transform.position = targetPosition + new Vector3(0, 0, -0.1f);
                effect.GetComponent<EffectManager>().Off(2);
                GameObject soldier = MyLib.PullingObject(listSoldier, soldierSource);
                // A soldier reused from the pool is listed already.
                if (!listSoldierManager.Contains(soldier))
                    listSoldierManager.Add(soldier);
                countSoldier++;
                soldier.GetComponent<Army>().SetPositionStand(targetPosition);
                soldier.GetComponent<Army>().offSetPosition = offset;
                soldier.GetComponent<Army>().layerRival = layerRival;
                soldier.GetComponent<Army>().fortressSoldier = this;
                soldier.GetComponent<Army>().distanceCheckAttack = 1.5f;
                if (soldier.GetComponent<ControlSoldier>() != null) {
                    soldier.GetComponent<ControlSoldier>().fortressManager = fortressManager;
                }
                Vector3 fortressPosition = fortressManager.transform.position;
                // countSoldier is captured by this closure, so a death lowers the count that the
                // WaitUntil below checks.
                soldier.GetComponent<Army>().callBackOnDie = () => {
                    countSoldier--;
                    fortressManager.listPositionOffsetFortressSoldier.Add(offset);
                };
                soldier.GetComponent<Army>().OnIdle();
                soldier.transform.position = Vector3.MoveTowards(
                    new Vector3(fortressPosition.x, fortressPosition.y, fortressPosition.y),
                    targetPosition, 0.2f);
                soldier.transform.position = targetPosition;
                soldier.GetComponent<Army>().OnIdle();
                soldier.GetComponent<Army>().ArmyAction();
                soldier.GetComponent<Army>().ReturnDefault();
                // Reset to base hp so a reused soldier loses any earlier level-3 bonus before the
                // upgrade passes below.
                soldier.GetComponent<Army>().MaxHp = DataArmy.GetInfo(ArmyBase.TypeArmy.army1).hp;
                // Order matters because each pass sets a skin. The last pass that runs with a
                // positive level decides it: "5" over "4" over the level-1 number.
                SetLevel1Soldier(soldier, countLevel1);
                SetLevel2Soldier(soldier, countLevel2);
                SetLevel3Soldier(soldier, countLevel3);
                // Resumes at once while under the cap. Otherwise it waits until a callBackOnDie
                // lowers countSoldier.
                yield return new WaitUntil(delegate { return countSoldier < countMaxSoldier; });
            }

            // Counting down by frame time lets UpgradeLevel1 cut this wait short by zeroing the
            // counter.
            countTimeSpawnSoldier = timeAttack;
            while (countTimeSpawnSoldier > 0) {
                countTimeSpawnSoldier -= Time.deltaTime;
                yield return null;
            }
        }
    }

    public override void SetFortress(int level) {
        base.SetFortress(level);

        if (level > 1) {
            // Keeps the head variant chosen in SetUpFortress for levels above 1.
            bodyFortress.GetComponent<SpriteRenderer>().enabled = (indexRotate == 0);
            bodyFortress.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = !(indexRotate == 0);
        }
    }

    public override void UpgradeLevel1() {
        base.UpgradeLevel1();
        SetLevel1Fortress(countLevel1);
        countTimeSpawnSoldier = 0;
    }

    public override void UpgradeLevel2() {
        base.UpgradeLevel2();
        SetLeve2Fortress(countLevel2);
    }

    public override void UpgradeLevel3() {
        base.UpgradeLevel3();
        SetLeve3Fortress(countLevel3);
    }

    private void SetLevel1Fortress(int level) {
        for (int i = 0; i < listSoldierManager.Count; i++) {
            if (listSoldierManager[i].activeSelf && listSoldierManager[i].GetComponent<Army>().active) {
                SetLevel1Soldier(listSoldierManager[i], level);
            }
        }
    }

    /// <summary>
    /// Damage is the type's base damage, times InfoUpgradeTowerSoldier.xDamage when
    /// countLevelFortress is above 2, times xDamage[level - 1]. For example, base 10 with factors
    /// 1.5 and 2 gives 30. level must be at least 1 for that index.
    /// </summary>
    private void SetLevel1Soldier(GameObject soldier, int level) {
        GameObject effect = MyLib.PullingObject(listEffect2, effectSource2);
        effect.transform.SetParent(soldier.transform);
        effect.transform.position = soldier.transform.position + new Vector3(0, 0.2f, -0.1f);
        effect.GetComponent<EffectManager>().Off(2);

        Army army = soldier.GetComponent<Army>();
        // The level number itself names the skin.
        string indexHead = level.ToString();
        army.skeletonAnimation.Skeleton.SetSkin(indexHead);

        DataArmy.Info armyInfo = DataArmy.GetInfo(army.typeArmy);
        float damage = armyInfo.damage;
        damage = (countLevelFortress > 2)? damage * InfoUpgradeTowerSoldier.xDamage:damage;
        army.damage = damage * InfoUpgradeTowerSoldierInGame.xDamage[level - 1];
        // Refills hp to the current MaxHp.
        army.Hp = army.MaxHp;
    }

    private void SetLeve2Fortress(int level) {
        for (int i = 0; i < listSoldierManager.Count; i++) {
            if (listSoldierManager[i].activeSelf && listSoldierManager[i].GetComponent<Army>().active)
                SetLevel2Soldier(listSoldierManager[i], level);
        }
    }

    private void SetLevel2Soldier(GameObject soldier, int level) {
        if (level > 0) {
            GameObject effect = MyLib.PullingObject(listEffect2, effectSource2);
            effect.transform.SetParent(soldier.transform);
            effect.transform.position = soldier.transform.position + new Vector3(0, 0.2f, -0.1f);
            effect.GetComponent<EffectManager>().Off(2);
            Army army = soldier.GetComponent<Army>();
            DataArmy.Info armyInfo = DataArmy.GetInfo(army.typeArmy);
            float tempTimeAttack = armyInfo.timeAttack;
            // xSpeed is indexed by level, not by level - 1 as xDamage is. Dividing shortens the
            // time between attacks: 1.2 s over a factor of 1.5 gives 0.8 s.
            army.timeAttack = tempTimeAttack / InfoUpgradeTowerSoldierInGame.xSpeed[level];
            army.skeletonAnimation.Skeleton.SetSkin("4");
        }
    }

    private void SetLeve3Fortress(int level) {
        for (int i = 0; i < listSoldierManager.Count; i++) {
            if (listSoldierManager[i].activeSelf && listSoldierManager[i].GetComponent<Army>().active) {
                SetLevel3Soldier(listSoldierManager[i], level);
            }
        }
    }

    private void SetLevel3Soldier(GameObject soldier, int level) {
        if (level > 0) {
            GameObject effect = MyLib.PullingObject(listEffect2, effectSource2);
            effect.transform.SetParent(soldier.transform);
            effect.transform.position = soldier.transform.position + new Vector3(0, 0.2f, -0.1f);
            effect.GetComponent<EffectManager>().Off(2);
            Army army = soldier.GetComponent<Army>();
            DataArmy.Info armyInfo = DataArmy.GetInfo(army.typeArmy);
            float hp = armyInfo.hp;
            // The permanent hp bonus applies once countLevelFortress is above 1, a step earlier
            // than the damage bonus. Hp is then refilled to the new MaxHp.
            hp = (countLevelFortress > 1)? hp * InfoUpgradeTowerSoldier.xHp:hp;
            army.MaxHp = hp * InfoUpgradeTowerSoldierInGame.xHp[level];
            army.Hp = army.MaxHp;
            army.skeletonAnimation.Skeleton.SetSkin("5");
        }
    }

    public override void Sell() {
        base.Sell();
        // Deactivates and flags every listed soldier, whether active or not.
        for (int i = 0; i < listSoldierManager.Count; i++) {
            listSoldierManager[i].SetActive(false);
            listSoldierManager[i].GetComponent<CharacterBase>().active = false;
        }
    }

    #region Control
    public void ActiveMoveSoldier() {
        // canMove starts false, so a release with no drag sample moves nobody.
        canMove = false;
        canControlSoldier = true;
        ActiveRanger(true);
    }

    void OnTouchInput() {
        if (canControlSoldier) {
            Vector3 tempPosition = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
            // Depth follows height, the same z = y rule used for the release point.
            tempPosition.z = tempPosition.y;
            // Clamps the point to within Ranger of the fortress.
            tempPosition = Vector3.MoveTowards(fortressManager.transform.position, tempPosition, Ranger);
            tempPosition.z = flagTarget.transform.position.z;
            flagTarget.transform.position = tempPosition;
            // Valid only if it is more than 0.5 from the fortress and MyLib.HasCollider finds no
            // Land collider there. The flag tints green or red to match.
            if ((Vector3.Distance(fortressManager.transform.position, tempPosition) > 0.5f) &&
            !MyLib.HasCollider("Land", tempPosition)) {
                MyLib.TintColor(flagTarget, Color.green);
                canMove = true;
            } else {
                canMove = false;
                MyLib.TintColor(flagTarget, Color.red);
            }
        }
    }

    void OnTouchDown() {
        if (canControlSoldier) {
            ActiveRanger(true);
            GameManager.instance.scrollScreen = false;
            flagTarget.SetActive(true);
        }
    }

    void OnTouchUp() {
        if (canControlSoldier) {
            ActiveRanger(false);
            flagTarget.SetActive(false);
            GameManager.instance.scrollScreen = true;
            canControlSoldier = false;
            if (onMoveSoldier != null)  onMoveSoldier();
            // The release point is recomputed and clamped the same way, but keeps z = y instead of
            // the flag's depth.
            Vector3 tempPosition = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
            tempPosition.z = tempPosition.y;
            tempPosition = Vector3.MoveTowards(fortressManager.transform.position, tempPosition, Ranger);
            // canMove reflects the last drag sample, not this release point.
            if (canMove) {
                canMove = false;
                flagTargetSoldier.SetActive(false);
                flagTargetSoldier.SetActive(true);
                flagTargetSoldier.transform.position = tempPosition;
                flagTargetSoldier.GetComponent<EffectManager>().Fade(0.5f, 2);

                for (int i = 0; i < listSoldierManager.Count; i++) {
                    if (listSoldierManager[i].activeSelf &&
                    listSoldierManager[i].GetComponent<Army>().active && listSoldierManager[i].GetComponent<Army>().CanMove) {
                        Army army = listSoldierManager[i].GetComponent<Army>();
                        army.StopCheckAttack();
                        army.OnMove();
                        // The rally point changes only when at least one soldier qualifies, so
                        // later spawns gather there only after a real move.
                        targetPositionRoot = tempPosition;
                        Vector3 newPositionStand = tempPosition + army.offSetPosition;
                        army.SetPositionStand(newPositionStand);
                        // StopCheckAttack above pauses attacks for the walk, and CheckAttack is
                        // handed to Move in its callback array.
                        army.Move(newPositionStand, 1, new System.Action[] {
                            army.CheckAttack
                        });
                    }
                }
            }
        }
    }
    #endregion
}
