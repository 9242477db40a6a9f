/*
 * Plays the tutorial maps by input alone. Until steps frames until a condition holds, for at most
 * 3600 frames, then asserts it, so a stall fails instead of hanging. Drag moves the pointer in
 * five steps, and TapSky presses an empty spot to close talks. Tutorial1 is started as its own
 * scene and played up to the offered tower. Maps 2 to 4 run in GamePlay through Battle with a
 * fixed random seed. Hand, Talk and Locks read the guide's state: the hand's place, the talk text,
 * and one L or - per tower.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTest
{
    static Vector2 OnMap(Vector3 world) { return ObjectManager.instance.cameraView.WorldToScreenPoint(world); }

    static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

    static bool Shows(string name) { return GameObject.Find(name) != null; }

    // Runs frames until the condition holds (at most a minute of game time).
    static void Until(Func<bool> condition)
    {
        for (int frame = 0; frame < 60 * 60 && !condition(); frame++) Host.Step();
        Assert.True(condition());
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        Host.Press(from);
        Host.Step();
        // The for header steps a frame after each move, so the five moves land at 20%, 40% and so
        // on up to 100% of the way.
        for (int i = 1; i <= 5; i++, Host.Step()) Host.MovePointer(from + (to - from) * (i / 5f));
        Host.Release();
        Host.Step();
    }

    // A touch on the sky of the map, where nothing is: it closes a talk.
    static void TapSky() { Host.Press(new Vector2(1700, 900)); Host.Step(); Host.Release(); Host.Step(); }

    // Tutorial1 up to the offered tower: the hero sent to flag 2 then to flag 4, as the hand shows,
    // each talk closed by a touch.
    static Hero PlayToTheOfferedTower()
    {
        Play.Start("Tutorial1");
        Hero hero = UnityEngine.Object.FindObjectOfType<Hero>();
        // Talks are compared with the loaded text data, so the check holds in any language.
        Until(() => Scenes.Text("TextHeroTalk") == LoadData.textManager.textHeroTalk.talkMap1[0]);
        TapSky();
        Until(() => Shows("HandTutorial"));
        // The drag starts 0.3 units above the hero's position, on the hero, and ends on flag 2.
        Drag(OnMap(hero.transform.position + new Vector3(0, 0.3f)), OnMap(At("PointFlag2")));
        Until(() => Scenes.Text("TextHeroTalk") == LoadData.textManager.textHeroTalk.talkMap1[1]);
        TapSky();
        // Exact position equality: the hero must have come to rest on flag 3.
        Until(() => hero.transform.position == At("PointFlag3") && Shows("HandTutorial"));
        Drag(OnMap(hero.transform.position + new Vector3(0, 0.3f)), OnMap(At("PointFlag4")));
        Until(() => Shows("HandTutorial"));
        return hero;
    }

    [Fact]
    public void Tutorial1HeroToTheFlagTowerOnItsPlaceNextWaveThenTheWaveAndTheBossAndTheWinBoard()
    {
        Hero hero = PlayToTheOfferedTower();
        // The hero's x must match flag 4 to one decimal.
        Assert.Equal(hero.transform.position.x, At("PointFlag4").x, 1);
        Worm worm = UnityEngine.Object.FindObjectOfType<Worm>();
        // The tower goes on its place each time the hand shows it again; then the hand shows NextWave.
        for (int i = 0; i < 2; i++)
        {
            // Each drag from Tower4 drops 0.3 units above Slot1. After two drags, two arrow towers
            // stand there and the worm is at half hp or less.
            Drag(Host.ScreenPointOf(GameObject.Find("Tower4")), OnMap(At("Slot1") + new Vector3(0, 0.3f)));
            Until(() => Shows("HandTutorial"));
        }
        Assert.Equal(2, GameObject.Find("Slot1").GetComponentsInChildren<FortressArrow>().Length);
        Assert.True(worm.Hp <= worm.MaxHp / 2);
        Play.Tap("NextWave");
        Assert.Equal(LoadData.textManager.textBossTalk.talkMap1[0], Scenes.Text("TextBossTalk"));
        Until(() => UnityEngine.Object.FindObjectsOfType<Enemy>().Any(e => e.active));
        Until(() => worm.active);
        Until(() => Scenes.Text("TextBossTalk") == LoadData.textManager.textBossTalk.talkMap1[1]);
        TapSky();
        Until(() => Shows("BoardWin"));
        Host.Run(3);
        Assert.Equal(2, DataGame.GetMapCurrent());
        Assert.Equal(5, DataGame.GetStar(0));
        Assert.Equal(5, GameObject.Find("BoardWin").transform.Cast<Transform>().Count(t => t.name.StartsWith("Star") && t.gameObject.activeSelf));
    }

    [Fact]
    public void TheTowersBuiltWhenTheTowersAreOfferedAlternateBetweenTheTwoOfferedKinds()
    {
        PlayToTheOfferedTower();
        string Towers(string slot) { return string.Join(",", GameObject.Find(slot).GetComponentsInChildren<FortressItem>().Select(f => f.typeFortress)); }
        Assert.Equal("fortressArrow", Towers("Slot2"));
        Assert.Equal("fortressCannon", Towers("Slot3"));
        Assert.Equal("fortressArrow,fortressCannon", Towers("Slot4"));
    }

    // The battle of a tutorial map as the menu starts it (Easy, every tower open).
    static void Battle(int map)
    {
        GameManager.gameSetup = new GameManager.GameSetup { mapIndex = map, typeLevel = LevelMapManager.TypeLevel.Easy, towerOpen = new[] { true, true, true, true } };
        Play.Start("GamePlay");
        // Seeds Unity's random generator once the scene has started, so later waves repeat from
        // run to run.
        UnityEngine.Random.InitState(1);
        Host.Run(2);
    }

    /// <summary>
    /// Slot i is the first child of the i-th child of allFortress.
    /// </summary>
    static GameObject Slot(int i) { return RoadManager.instance.allFortress.transform.GetChild(i).GetChild(0).gameObject; }

    static string Talk { get { return Scenes.Text("TextTalk"); } }

    // Where the hand stands (it stays on the spot of a tap hint), or null when it is hidden.
    static Vector2? Hand { get { Host.Step(); return (Vector2?)GameObject.Find("HandTutorial")?.transform.position; } }

    static void HandOn(GameObject target) { Assert.True(Vector2.Distance(target.transform.position, Hand.Value) < 0.01f); }

    static string Locks { get { return string.Concat(Enumerable.Range(1, 4).Select(i => GameObject.Find("Tower" + i).transform.Find("Lock").gameObject.activeSelf ? "L" : "-")); } }

    // Maps 2 and 3 begin alike: the hero talks, then the hand leads to the first tower and its upgrade.
    static void TalkThenUpgradeTheFirstTower(string[] talk)
    {
        // At start the first talk shows, all four towers are locked and there is no hand.
        Assert.Equal((talk[0], "LLLL", (Vector2?)null), (Talk, Locks, Hand));
        TapSky();
        Assert.Equal(talk[1], Talk);
        HandOn(Slot(0));
        Host.Tap(Slot(0));
        HandOn(GameObject.Find("UpgradeItem1"));
        Play.Tap("UpgradeItem1");
        Play.Tap("UpgradeItem1");
    }

    [Fact]
    public void Map2TutorialLeadsFromTheTowerToItsUpgradeAndItsSoldiersThenUnlocksTheTowers()
    {
        Battle(2);
        string[] talk = LoadData.textManager.textHeroTalk.talkMap2;
        TalkThenUpgradeTheFirstTower(talk);
        Assert.Equal(talk[2], Talk);
        Assert.Equal(2, Slot(0).GetComponentInChildren<FortressItem>().countLevel1);
        HandOn(Slot(0));
        Host.Tap(Slot(0));
        HandOn(GameObject.Find("ControlSoldier"));
        Play.Tap("ControlSoldier");
        HandOn(GameObject.Find("PosTutorialSoldier"));
        Host.Press(OnMap(At("PosTutorialSoldier")));
        Host.Step();
        Host.Release();
        Host.Step();
        // The talk is closed, only tower 3 stays locked, and the hand is gone.
        Assert.Equal((null, "--L-", (Vector2?)null), (Talk, Locks, Hand));
        Assert.Equal(3, Slot(1).GetComponentsInChildren<FortressItem>().Length);
        Until(() => UnityEngine.Object.FindObjectsOfType<Enemy>().Any(e => e.active));
    }

    [Fact]
    public void Map3TutorialLeadsToTheUpgradeThenInTheWaveToTheBranchUpgradeThenUnlocksTheTowers()
    {
        Battle(3);
        string[] talk = LoadData.textManager.textHeroTalk.talkMap3;
        TalkThenUpgradeTheFirstTower(talk);
        Assert.Equal((null, (Vector2?)null), (Talk, Hand));
        Until(() => UnityEngine.Object.FindObjectsOfType<Enemy>().Any(e => e.active) && Talk == talk[2]);
        // The game is paused while talk[2] waits for the branch upgrade.
        Assert.Equal(0, Time.timeScale);
        HandOn(Slot(0));
        Host.Tap(Slot(0));
        HandOn(GameObject.Find("UpgradeItem1"));
        Play.Tap("UpgradeItem1");
        HandOn(GameObject.Find("UpgradeExtra1"));
        Play.Tap("UpgradeExtra1");
        Assert.Equal((null, "--L-", (Vector2?)null, 1f), (Talk, Locks, Hand, Time.timeScale));
        Assert.Equal(1, Slot(0).GetComponentInChildren<FortressItem>().countLevel2);
    }

    [Fact]
    public void Map4TutorialPausesWhenTheHellFireIsChargedAndEnemiesCrowdATowerUntilItIsDroppedThere()
    {
        Battle(4);
        for (int frame = 0; frame < 60 * 150 && Time.timeScale > 0; frame++)
        {
            Host.Step();
            ButtonNextWave next = UnityEngine.Object.FindObjectOfType<ButtonNextWave>();
            // The next-wave button is tapped twice whenever the hell fire is charged; the loop
            // runs at most 150 s of frames, until the game pauses.
            if (next != null && AdditionHellFireManager.canGetHellFire) { Host.Tap(next.gameObject); Host.Tap(next.gameObject); }
        }
        Assert.Equal(0, Time.timeScale);
        // The hand runs from the hell fire to the tower (seen when the game paused) where it is to go.
        Vector2[] slots = { OnMap(Slot(0).transform.position), OnMap(Slot(1).transform.position) };
        Vector2 start = Hand.Value, end = start;
        // Each of the 120 reads of Hand steps a frame; end keeps the point farthest from where the
        // hand started.
        for (int frame = 0; frame < 120; frame++) if (Vector2.Distance(Hand.Value, start) > Vector2.Distance(end, start)) end = Hand.Value;
        Assert.True(Vector2.Distance(start, At("HellFire")) < 0.01f);
        Until(() => Vector2.Distance(Hand.Value, start) < 0.01f); // and back, the game still paused
        // The hand moves in UI-camera world space, so end is turned into pixels with cameraUI,
        // while the slots were projected with cameraView.
        Vector2 pointed = ObjectManager.instance.cameraUI.WorldToScreenPoint(end);
        // Picks whichever of the two slots lies nearer the pointed spot, which must then be within
        // a pixel.
        int slot = Vector2.Distance(slots[0], pointed) < Vector2.Distance(slots[1], pointed) ? 0 : 1;
        Assert.True(Vector2.Distance(slots[slot], pointed) < 1);
        Drag(Host.ScreenPointOf(GameObject.Find("HellFire")), OnMap(Slot(slot).transform.position + new Vector3(0, 0.3f)));
        Assert.Equal((1f, (Vector2?)null), (Time.timeScale, Hand));
        Assert.True(Slot(slot).GetComponentInChildren<FortressItem>().isHellFire);
    }
}
