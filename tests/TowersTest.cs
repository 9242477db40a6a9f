/*
 * Each test starts GamePlay on map index 5 at Easy and then works the towers only through
 * simulated input. Drag presses a bar button, moves 60 pixels away, then moves onto the slot and
 * releases. Build adds the 1.2 s build wait and returns the newest FortressItem of the slot. Panel
 * opens the shared upgrade panel only when it is closed. Money checks start from 800 and subtract
 * prices written as literals. Enemy spawns a copy of the first enemy prefab beside a slot with a
 * chosen MaxHp, giving targets at known distances.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The towers of the battle scene: the tower bar and the slot popup build them, the slot's panel
// upgrades, sells, sets the target rule and moves the soldiers' flag; the hell fire burns a slot.
public class TowersTest
{
    /// <summary>
    /// Tower numbers used in the bar names Tower1 to Tower4 and the popup names TowerPopup1 to
    /// TowerPopup4. Entry i-1 of towerOpen is tower i's switch, so (true, true, false, true) locks
    /// Magic.
    /// </summary>
    const int Soldier = 1, Cannon = 2, Magic = 3, Arrow = 4;

    static void StartBattle(params bool[] towerOpen)
    {
        GameManager.gameSetup = new GameManager.GameSetup { mapIndex = 5, typeLevel = LevelMapManager.TypeLevel.Easy,
            towerOpen = towerOpen.Length > 0 ? towerOpen : new[] { true, true, true, true } };
        Play.Start("GamePlay");
        Host.Run(1);
    }

    /// <summary>
    /// Slots are found by object name; the FortressManager sits on a child of the slot.
    /// </summary>
    static FortressManager Slot(int i) { return GameObject.Find("Slot" + i).GetComponentInChildren<FortressManager>(); }

    /// <summary>
    /// Reads the money label as shown on screen; int.Parse throws if the label is not a whole
    /// number.
    /// </summary>
    static int Money { get { return int.Parse(Scenes.Text("TextMoney")); } }

    // Drags from the tower bar (or the hell-fire button) onto a slot and drops it there.
    static void Drag(string button, FortressManager slot)
    {
        Vector2 from = Host.ScreenPointOf(GameObject.Find(button));
        Host.Press(from);
        Host.Step();
        // The 60-pixel move away from the button comes before the move to the slot. The pointer
        // then rests 0.05 s over the slot before the release.
        Host.MovePointer(from + new Vector2(0, 60));
        Host.Step();
        Host.MovePointer(Host.ScreenPointOf(slot.gameObject));
        Host.Run(0.05f);
        Host.Release();
        Host.Step();
    }

    // Builds a tower from the bar and waits for its build time.
    static FortressItem Build(int tower, FortressManager slot)
    {
        Drag("Tower" + tower, slot);
        Host.Run(1.2f);
        // A slot can stack several items, so Last() is the one this drag just added.
        return slot.listFortressItem.Last();
    }

    // Taps a button of the panel of a built slot (opening the panel first).
    static void Panel(FortressManager slot, params string[] buttons)
    {
        // The slot is tapped only while the panel is inactive, so several Panel calls in a row
        // keep using the panel already open.
        if (!ObjectManager.instance.upgradeObject.gameObject.activeSelf) Host.Tap(slot.gameObject);
        foreach (string button in buttons) Play.Tap(button);
    }

    // An enemy standing at an offset from a slot, with the given hit points.
    static EnemyBase Enemy(FortressManager slot, float x, float hp)
    {
        Vector3 p = slot.transform.position + new Vector3(x, 0, 0);
        // Only x is offset, so enemies sit at set distances left or right of the slot; z is given
        // the y value.
        EnemyBase enemy = Object.Instantiate(ObjectManager.instance.allEnemy[0], new Vector3(p.x, p.y, p.y), Quaternion.identity).GetComponent<EnemyBase>();
        // Tests then expect Hp to equal this value until the enemy is hit.
        enemy.MaxHp = hp;
        return enemy;
    }

    static string Cost(string button) { return GameObject.Find(button).transform.Find("TextCost").GetComponent<TextMesh>().text; }

    static Vector2 OnScreen(Vector3 world) { return ObjectManager.instance.cameraView.WorldToScreenPoint(world); }

    [Fact]
    public void BuildFromTheBarOrThePopupAfterItsBuildTimeButNoLockedTower()
    {
        StartBattle(true, true, false, true);
        Drag("Tower" + Magic, Slot(1));
        Host.Run(1.2f);
        // Magic is locked, so the drop builds nothing and countLevel stays 0.
        Assert.Equal(0, Slot(1).countLevel);

        Drag("Tower" + Arrow, Slot(1));
        // The arrow tower's 95 is paid at the drop, while its item only appears once the build
        // time has passed.
        Assert.Equal(800 - 95, Money);
        Assert.Empty(Slot(1).listFortressItem);
        Host.Run(1.2f);
        Assert.IsType<FortressArrow>(Assert.Single(Slot(1).listFortressItem));

        Host.Tap(Slot(2).gameObject);
        // The slot's popup refuses the locked Magic tower too; Cannon then costs 180.
        Play.Tap("TowerPopup" + Magic);
        Assert.Equal(0, Slot(2).countLevel);
        Host.Tap(Slot(2).gameObject);
        Play.Tap("TowerPopup" + Cannon);
        Host.Run(1.2f);
        Assert.IsType<FortressCannon>(Assert.Single(Slot(2).listFortressItem));
        Assert.Equal(800 - 95 - 180, Money);
    }

    [Fact]
    public void ShootsTheEnemyInRangeItsTargetRuleChooses()
    {
        StartBattle();
        Build(Arrow, Slot(1));
        // near stands 1 unit to the right, far 1.6 units to the left, outside 4 units to the left.
        // Under the starting rule only near loses hp within 3 s.
        EnemyBase near = Enemy(Slot(1), 1, 5000), far = Enemy(Slot(1), -1.6f, 1000), outside = Enemy(Slot(1), -4, 100);
        Host.Run(3);
        Assert.True(near.Hp < 5000);
        Assert.Equal(1000, far.Hp);

        Panel(Slot(1), "ChooseTarget");
        Assert.Equal(FortressItem.TypeChooseTarget.Weakest, Slot(1).typeChooseTarget);
        // near's hp is sampled after 1 s and must then stay fixed for 3 s. Meanwhile far, the
        // weakest in range, loses hp, and outside is never reached.
        Host.Run(1);
        float nearHp = near.Hp;
        Host.Run(3);
        Assert.True(far.Hp < 1000);
        Assert.Equal(nearHp, near.Hp);
        Assert.Equal(100, outside.Hp);
    }

    [Fact]
    public void UpgradeTapsShowThenPayThenBranchesOpenAtLevelThree()
    {
        StartBattle();
        FortressItem tower = Build(Soldier, Slot(1));
        GameManager.instance.Money = 1000;
        Panel(Slot(1), "UpgradeItem1");
        // The first tap on an upgrade only shows its price, 110; money and level are unchanged
        // until the second tap.
        Assert.Equal("110", Cost("UpgradeItem1"));
        Assert.Equal((1000, 1), (Money, tower.countLevel1));
        Play.Tap("UpgradeItem1");
        Assert.Equal((890, 2), (Money, tower.countLevel1));
        // Level 2 to 3 costs 160 (890 to 730), again as a show tap followed by a pay tap.
        Panel(Slot(1), "UpgradeItem1", "UpgradeItem1");
        Assert.Equal((730, 3), (Money, tower.countLevel1));

        Panel(Slot(1), "UpgradeItem1");
        // At level 3 the branch buttons appear, and this first Extra2 tap already buys a level.
        Play.Tap("UpgradeExtra2");
        Assert.Equal(1, tower.countLevel3);
        Play.Tap("UpgradeExtra1");
        Play.Tap("UpgradeExtra2");
        Play.Tap("UpgradeExtra2");
        Play.Tap("UpgradeExtra2");
        // Four more branch taps add two Extra2 levels. The Extra1 tap leaves countLevel2 at 0, and
        // of the three Extra2 taps after it, two pay. Three branch levels cost 140, 165 and 190.
        Assert.Equal((0, 3), (tower.countLevel2, tower.countLevel3));
        Assert.Equal(730 - 140 - 165 - 190, Money);
    }

    [Fact]
    public void SellPaysBackFortyPercentOfAllSpentOnTheSlot()
    {
        StartBattle();
        FortressItem arrow = Build(Arrow, Slot(1));
        Build(Soldier, Slot(1));
        Panel(Slot(1), "UpgradeItem1", "UpgradeItem1");
        // Arrow 95, soldier 80, one upgrade 120. The sell price is two fifths with integer
        // division: 295 * 2 / 5 = 118.
        int spent = 95 + 80 + 120;
        Panel(Slot(1), "SellButton");
        Assert.Equal("" + spent * 2 / 5, Cost("SellButton"));
        // SellButton shows the price and SellFortress confirms it. The slot is then empty, the
        // arrow item inactive, and no soldier active.
        Play.Tap("SellFortress");
        Assert.Equal(800 - spent + spent * 2 / 5, Money);
        Assert.Equal(0, Slot(1).countLevel);
        Assert.Empty(Slot(1).listFortressItem);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.DoesNotContain(Object.FindObjectsOfType<Army>(), a => a.active);
    }

    [Fact]
    public void SoldiersGoToTheFlagMovedInsideTheRangeAndNoFarther()
    {
        StartBattle();
        FortressSoldier barracks = (FortressSoldier)Build(Soldier, Slot(1));
        Host.Run(1);
        Vector3 slot = Slot(1).transform.position;
        // The first flag lies 1.3 units right, inside the range. The second lies 4 units right,
        // beyond it, so the soldiers are expected to stop at barracks.Ranger along x.
        foreach (Vector3 flag in new[] { slot + new Vector3(1.3f, 0, 0), slot + new Vector3(4, 0, 0) })
        {
            Panel(Slot(1));
            Host.Run(1);
            Play.Tap("ControlSoldier");
            // A press, a 5-pixel move and a release on the flag's spot place the flag after
            // ControlSoldier is tapped.
            Host.Press(OnScreen(flag));
            Host.Step();
            Host.MovePointer(OnScreen(flag) + new Vector2(5, 0));
            Host.Step();
            Host.Release();
            Host.Run(3);
            Vector3 expected = slot + new Vector3(Mathf.Min(flag.x - slot.x, barracks.Ranger), 0, 0);
            foreach (GameObject soldier in barracks.listSoldierManager)
                Assert.True(Vector2.Distance(soldier.transform.position, expected) < 0.45f, soldier.transform.position + " far from " + expected);
        }
    }

    [Fact]
    public void HellFireWhenChargedMakesTheSlotFireSuperShotsForEightSeconds()
    {
        StartBattle();
        FortressItem cannon = Build(Cannon, Slot(1));
        // Before the cooldown has run the drop is refused and the cannon gets no hell fire.
        Drag("HellFire", Slot(1));
        Assert.False(cannon.isHellFire);

        Host.Run(DataBalance.timeCoolDownHellFire);
        // An enemy with 100000 hp gives the cannon a target for its super shots.
        Enemy(Slot(1), 1, 100000);
        Drag("HellFire", Slot(1));
        Assert.True(cannon.isHellFire);
        Host.Run(2);
        Assert.Contains(Object.FindObjectsOfType<BulletBasicCannon>(), b => b.name == "BulletCannonSuper");
        // After 8.1 s in all since the drop the effect is over, the charge is spent, and the
        // button's fill lies between 0.8 and 0.9.
        Host.Run(6.1f);
        Assert.False(cannon.isHellFire);
        Assert.False(AdditionHellFireManager.canGetHellFire);
        Assert.InRange(Object.FindObjectOfType<AdditionHellFireManager>().GetComponentInChildren<UnityEngine.UI.Image>().fillAmount, 0.8f, 0.9f);
    }

    [Fact]
    public void SpeedBoughtDuringHellFireKeepsItsPaceAfterIt()
    {
        StartBattle();
        FortressItem arrow = Build(Arrow, Slot(1));
        FortressSoldier barracks = (FortressSoldier)Build(Soldier, Slot(1));
        GameManager.instance.Money = 5000;
        foreach (string item in new[] { "UpgradeItem1", "UpgradeItem2" })
        {
            // Two Panel calls of two taps each give two show taps and two paying taps, taking the
            // tower to level 3 so its branches open.
            Panel(Slot(1), item, item);
            Panel(Slot(1), item, item);
        }
        Host.Run(DataBalance.timeCoolDownHellFire);
        Drag("HellFire", Slot(1));
        Assert.True(arrow.isHellFire);
        foreach (string item in new[] { "UpgradeItem1", "UpgradeItem2" })
        {
            Panel(Slot(1), item, "UpgradeExtra1");
            // A press and release 2 units below the slot lands on the map away from the panel
            // before the next item is opened.
            Host.Press(OnScreen(Slot(1).transform.position + new Vector3(0, -2, 0)));
            Host.Step();
            Host.Release();
            Host.Step();
        }
        Host.Run(DataBalance.timeHellFire + 0.5f);
        // After the hell fire ends, the arrow's attack interval is its base divided by xSpeed[0],
        // and each soldier's is its base divided by xSpeed[1], both to 4 decimals.
        Assert.Equal(DataFortress.GetInfo(FortressItem.TypeFortress.fortressArrow).timeAttack / InfoUpgradeTowerArrowInGame.xSpeed[0], arrow.timeAttack, 4);
        foreach (GameObject soldier in barracks.listSoldierManager)
            Assert.Equal(DataArmy.GetInfo(ArmyBase.TypeArmy.army1).timeAttack / InfoUpgradeTowerSoldierInGame.xSpeed[1], soldier.GetComponent<Army>().timeAttack, 4);
    }

    [Fact]
    public void MagicNearestRuleTakesTheNearestGroundEnemy()
    {
        StartBattle();
        Build(Magic, Slot(1));
        // near stands 0.8 units left and far 1.4 units right; only near may lose hp within 2 s.
        EnemyBase near = Enemy(Slot(1), -0.8f, 50000), far = Enemy(Slot(1), 1.4f, 50000);
        Host.Run(2);
        Assert.True(near.Hp < 50000);
        Assert.Equal(50000, far.Hp);
    }

    [Fact]
    public void ArrowTowerFindsTargetsInAllTheRangeItGained()
    {
        StartBattle();
        // Three arrow towers stack on Slot 2, and the enemy 3.4 units away must still be hit.
        for (int i = 0; i < 3; i++) Build(Arrow, Slot(2));
        EnemyBase enemy = Enemy(Slot(2), 3.4f, 50000);
        Host.Run(3);
        Assert.True(enemy.Hp < 50000);
    }

    [Fact]
    public void MagicTowerHasNoStarSpeedBonusAtStarLevelZero()
    {
        StartBattle();
        Assert.Equal(DataFortress.GetInfo(FortressItem.TypeFortress.fortressMagic).timeAttack, Build(Magic, Slot(1)).timeAttack);
    }

    [Fact]
    public void CannonKeepsItsStarDamageBonusThroughAnUpgrade()
    {
        StartBattle();
        // The star level is saved before the build, so the new cannon starts at base damage times
        // xDamage.
        DataGame.SetLevelTower(FortressItem.TypeFortress.fortressCannon, 1);
        FortressItem cannon = Build(Cannon, Slot(1));
        float star = DataFortress.GetInfo(FortressItem.TypeFortress.fortressCannon).damage * InfoUpgradeTowerCannon.xDamage;
        Assert.Equal(star, cannon.damage);
        Panel(Slot(1), "UpgradeItem1", "UpgradeItem1");
        // The in-game upgrade multiplies on top of the star bonus instead of starting again from
        // the base damage.
        Assert.Equal(star * InfoUpgradeTowerCannonInGame.xDamage[0], cannon.damage);
    }

    [Fact]
    public void ArrowKeepsItsStarSpeedBonusThroughABranchUpgrade()
    {
        StartBattle();
        DataGame.SetLevelTower(FortressItem.TypeFortress.fortressArrow, 2);
        FortressItem arrow = Build(Arrow, Slot(1));
        float star = DataFortress.GetInfo(FortressItem.TypeFortress.fortressArrow).timeAttack / InfoUpgradeTowerArrow.xSpeedAttack;
        Assert.Equal(star, arrow.timeAttack, 4);
        Panel(Slot(1), "UpgradeItem1", "UpgradeItem1");
        Panel(Slot(1), "UpgradeItem1", "UpgradeItem1");
        // Four Panel taps reach level 3; then UpgradeItem1 opens the branches and UpgradeExtra1
        // buys the first one.
        Panel(Slot(1), "UpgradeItem1", "UpgradeExtra1");
        Assert.Equal(star / InfoUpgradeTowerArrowInGame.xSpeed[0], arrow.timeAttack, 4);
    }

    [Fact]
    public void SoldiersStillComeBackAfterNineHaveSpawnedOnASlot()
    {
        StartBattle();
        // Three barracks stack on one slot. Every soldier is killed, and one attack interval plus
        // 2 s later six soldiers are expected to be active.
        FortressSoldier[] barracks = Enumerable.Range(0, 3).Select(i => (FortressSoldier)Build(Soldier, Slot(1))).ToArray();
        Host.Run(1);
        foreach (Army army in Object.FindObjectsOfType<Army>()) army.Hit(10000);
        Host.Run(DataFortress.GetInfo(FortressItem.TypeFortress.fortressSoldier).timeAttack + 2);
        Assert.Equal(6, barracks.Sum(b => b.listSoldierManager.Count(s => s.GetComponent<Army>().active)));
    }

    [Fact]
    public void ASoldierKilledWhileSlowedComesBackAnimatingAtFullSpeed()
    {
        StartBattle();
        Build(Soldier, Slot(1));
        Host.Run(1);
        Army soldier = Object.FindObjectsOfType<Army>().First();
        soldier.Slow(5); // as the icy bird's ball slows it
        soldier.Hit(10000);
        // First waits up to 5 s of frames for the soldier to be deactivated, then up to 30 s for
        // it to return. One more step lets its animation settle.
        for (int frame = 0; frame < 60 * 5 && soldier.gameObject.activeSelf; frame++) Host.Step();
        for (int frame = 0; frame < 60 * 30 && !soldier.gameObject.activeSelf; frame++) Host.Step();
        Host.Step();
        Assert.Equal(1, soldier.skeletonAnimation.AnimationState.TimeScale);
    }

    [Fact]
    public void TwoMagicTowersOfASlotBothHealWithTheirSecondBranch()
    {
        StartBattle();
        Build(Soldier, Slot(1));
        Build(Magic, Slot(1));
        Build(Magic, Slot(1));
        GameManager.instance.Money = 5000;
        foreach (string item in new[] { "UpgradeItem2", "UpgradeItem3" })
        {
            // Items 2 and 3 are the two magic towers; each is raised to level 3 and given its
            // second branch.
            Panel(Slot(1), item, item);
            Panel(Slot(1), item, item);
            Panel(Slot(1), item, "UpgradeExtra2");
            Host.Press(OnScreen(Slot(1).transform.position + new Vector3(0, -2, 0)));
            Host.Step();
            Host.Release();
            Host.Step();
        }
        Army soldier = Object.FindObjectsOfType<Army>().First();
        soldier.Hit(100);
        Host.Run(4.1f);
        // After 4.1 s the soldier is expected at MaxHp - 100 plus four times hpAddition[0].
        Assert.Equal(soldier.MaxHp - 100 + 4 * InfoUpgradeTowerMagicInGame.hpAddition[0], soldier.Hp);
    }
}
