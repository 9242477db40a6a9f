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
        Until(() => Scenes.Text("TextHeroTalk") == LoadData.textManager.textHeroTalk.talkMap1[0]);
        TapSky();
        Until(() => Shows("HandTutorial"));
        Drag(OnMap(hero.transform.position + new Vector3(0, 0.3f)), OnMap(At("PointFlag2")));
        Until(() => Scenes.Text("TextHeroTalk") == LoadData.textManager.textHeroTalk.talkMap1[1]);
        TapSky();
        Until(() => hero.transform.position == At("PointFlag3") && Shows("HandTutorial"));
        Drag(OnMap(hero.transform.position + new Vector3(0, 0.3f)), OnMap(At("PointFlag4")));
        Until(() => Shows("HandTutorial"));
        return hero;
    }

    [Fact]
    public void Tutorial1HeroToTheFlagTowerOnItsPlaceNextWaveThenTheWaveAndTheBossAndTheWinBoard()
    {
        Hero hero = PlayToTheOfferedTower();
        Assert.Equal(hero.transform.position.x, At("PointFlag4").x, 1);
        Worm worm = UnityEngine.Object.FindObjectOfType<Worm>();
        // The tower goes on its place each time the hand shows it again; then the hand shows NextWave.
        for (int i = 0; i < 2; i++)
        {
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
}
