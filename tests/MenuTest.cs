/*
 * Drives the main menu: the counters and maps shown on entering, map taps that open hero selection
 * or a level choice, the star notice, the team popup, starting a battle, the home button, dragging
 * the map and the first-run hint. Enter starts from a fresh save, marks four tutorials done, sets
 * the current map and each map's stars, and runs an optional save callback. It then starts the
 * menu again and runs 1.5 seconds of frames. Saved star and level entries are zero-based, so entry
 * i belongs to Map(i+1). MenuBoardsTest reuses Enter.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTest
{
    // Starts the program at the menu as a returning player past the menu's tutorials, with this
    // saved progress.
    internal static void Enter(int mapCurrent, int[] stars, Action save = null)
    {
        Play.Start("Menu"); // a fresh save
        foreach (string tutorial in new[] { "TutorialUpgradeSkillHero", "TutorialPlayGame", "TutorialUpgradeTower", "TutorialOpenShop" })
            PlayerPrefs.SetInt(tutorial, 1);
        DataGame.SetMapCurrent(mapCurrent);
        // stars[i] is saved for the (i+1)th map, so { 5, 3, 2 } gives Map1 five stars, Map2 three
        // and Map3 two.
        for (int i = 0; i < stars.Length; i++) DataGame.SetStar(i, stars[i]);
        if (save != null) save();
        Scenes.Start("Menu");
        Host.Run(1.5f);
    }

    static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static void RunUntilScene(string scene)
    {
        // Steps up to 300 frames until the named scene is active, then asserts it.
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != scene; i++) Host.Step();
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    static InfoHeroUpgrade Hero(ArmyBase.TypeArmy type)
    {
        // Loads every InfoHeroUpgrade asset under the InfoHeroUpgrade resources folder and takes
        // the first one of the given type.
        return Resources.LoadAll<InfoHeroUpgrade>("InfoHeroUpgrade").First(h => h.typeArmy == type);
    }

    [Fact]
    public void EnteringShowsGemsExpStarTotalAndThePlayableMapsWithTheirStars()
    {
        Enter(4, new[] { 5, 3, 2 }, () => { DataGame.Gems = 120; DataGame.Exp = 45; });
        Assert.Equal("120", Scenes.Text("TextGems"));
        Assert.Equal("45", Scenes.Text("TextExp"));
        // 5 + 3 + 2 = 10 stars in total.
        Assert.Equal("10", Scenes.Text("TextStar"));
        for (int map = 1; map <= Scenes.MenuMaps; map++)
            Assert.Equal(map <= 4, Get<TargetChooseMap>("Map" + map).canPlay);
        Transform stars = GameObject.Find("Map2").transform.Find("Stars");
        // Map2's three stars turn on three of its five star children.
        Assert.Equal(3, Enumerable.Range(0, 5).Count(i => stars.GetChild(i).gameObject.activeSelf));
        Assert.True(GameObject.Find("Map1").transform.Find("Stars").GetChild(4).gameObject.activeSelf);
        // Map4 is current but has no saved stars, so its star row is hidden.
        Assert.False(GameObject.Find("Map4").transform.Find("Stars").gameObject.activeSelf);
    }

    [Fact]
    public void TapMap1LoadsTutorial1()
    {
        // Without Enter the save is fresh with no tutorials done, and Map1 leads to Tutorial1.
        Play.Start("Menu");
        Host.Run(1.5f);
        Play.Tap("Map1");
        RunUntilScene("Tutorial1");
    }

    [Fact]
    public void TapPlayableMapOpensSelectHeroOnEasyBelowMap5AndOnTheSavedLevelFrom5()
    {
        // SetLevelMap(4, ...) saves Normal for Map5, the fifth map.
        Enter(5, new[] { 5, 5, 4, 0 }, () => DataGame.SetLevelMap(4, (int)LevelMapManager.TypeLevel.Normal));
        Play.Tap("Map3");
        Assert.Equal("3", Scenes.Text("TextMapSelect"));
        // Below map 5, the hero board opens without a level choice.
        Assert.Null(GameObject.Find("ChooseLevel"));
        Play.Tap("ButtonExitSelectHero");
        Assert.Null(GameObject.Find("BoardSelectHero"));

        Play.Tap("Map5");
        Assert.Equal("5", Scenes.Text("TextMapSelect"));
        // From map 5 the saved level is shown with a border; Easy stays tappable and Hard does
        // not.
        Assert.True(GameObject.Find("LevelNormal").transform.Find("Border").gameObject.activeSelf);
        Assert.True(Get<Collider2D>("LevelEasy").enabled);
        Assert.False(Get<Collider2D>("LevelHard").enabled);
    }

    [Fact]
    public void TooFewStarsShowsTheNoticeAndYesHighlightsTheUnfinishedMaps()
    {
        // These stars total 13.
        Enter(5, new[] { 5, 3, 4, 1 });
        Play.Tap("Map5");
        Assert.Null(GameObject.Find("BoardSelectHero"));
        string[] notice = LoadData.textManager.textNoticeNotEnoughStar.Split('@');
        // The notice text has an @ where the star count from DataBalance.GetStarToPlay(4) goes.
        Assert.Equal(notice[0] + DataBalance.GetStarToPlay(4) + notice[1], Scenes.Text("TextNoticeConfirm"));
        Play.Tap("ButtonYes");
        Assert.Null(GameObject.Find("BoardConfirm"));
        for (int map = 1; map <= 5; map++)
            Assert.Equal(map >= 2 && map <= 4, GameObject.Find("Map" + map).transform.Find("Target").gameObject.activeSelf);
    }

    [Fact]
    public void ChooseTheTeamListsOwnedHeroesTapsFillAndEmptySlotsAndExitSavesIt()
    {
        Enter(3, new[] { 3, 3 }, () => DataHero.BuyHero(ArmyBase.TypeArmy.heroKnight));
        Play.Tap("Map3");
        Play.Tap("ButtonOpenPopUpHero");
        Host.Step();
        // Takes only open HeroItem entries, leaving out the slots.
        HeroItemSelect[] listed = UnityEngine.Object.FindObjectsOfType<HeroItemSelect>().Where(h => h.name == "HeroItem" && h.Open).ToArray();
        Assert.Equal(new[] { ArmyBase.TypeArmy.heroArrow, ArmyBase.TypeArmy.heroKnight }, listed.Select(h => h.typeHero).OrderBy(t => t));
        // The arrow hero starts in the first slot.
        Assert.Equal(ArmyBase.TypeArmy.heroArrow, Get<HeroItemSelect>("SlotHero1").typeHero);

        // Tapping a listed hero puts it in the free second slot.
        Host.Tap(listed.First(h => h.typeHero == ArmyBase.TypeArmy.heroKnight).gameObject);
        Assert.Equal(ArmyBase.TypeArmy.heroKnight, Get<HeroItemSelect>("SlotHero2").typeHero);
        Play.Tap("SlotHero1");
        // Tapping a filled slot empties it.
        Assert.False(Get<HeroItemSelect>("SlotHero1").Open);
        Play.Tap("ButtonExitPopUpHero");

        Assert.Null(GameObject.Find("PopUpSelectHero"));
        // Exit saves the team: slot 0 empty (None) and slot 1 the knight.
        Assert.Equal(ArmyBase.TypeArmy.None, DataGame.GetTypeHeroActive(0));
        Assert.Equal(ArmyBase.TypeArmy.heroKnight, DataGame.GetTypeHeroActive(1));
        // An empty slot's name may be null or empty, and both count as empty here.
        Assert.Equal("", Scenes.Text("NameHero1") ?? "");
        Assert.Equal(Hero(ArmyBase.TypeArmy.heroKnight).nameHero, Scenes.Text("NameHero2"));
    }

    [Fact]
    public void StartFillsGameSetupWithMapLevelTeamAndItemsAndLoadsTheBattle()
    {
        Enter(5, new[] { 5, 5, 4, 0 }, () =>
        {
            // Hard is saved for Map5, but the test picks Normal before playing, and the setup
            // records Normal.
            DataGame.SetLevelMap(4, (int)LevelMapManager.TypeLevel.Hard);
            DataGame.SetCountItem(ItemBase.TypeItem.type1, 2);
        });
        Play.Tap("Map5");
        Play.Tap("LevelNormal");
        Play.Tap("ButtonPlayGame");
        // gameSetup is already filled when Play is tapped, before the battle scene has loaded.
        Assert.Equal(5, GameManager.gameSetup.mapIndex);
        Assert.Equal(LevelMapManager.TypeLevel.Normal, GameManager.gameSetup.typeLevel);
        Assert.Equal(new[] { ArmyBase.TypeArmy.heroArrow }, GameManager.gameSetup.listTypeHero);
        // The two saved type1 items put type1 in the battle's item list.
        Assert.Equal(new[] { ItemBase.TypeItem.type1 }, GameManager.gameSetup.listDataInfoItem.Select(i => i.typeItem));
        RunUntilScene("GamePlay");
    }

    [Fact]
    public void ButtonHomeLoadsStartGame()
    {
        Enter(2, new[] { 3 });
        Play.Tap("ButtonHome");
        RunUntilScene("StartGame");
    }

    // Presses the map at (x, 2), moves the pointer by dx over a few frames and lets it go.
    static void DragMap(float x, float dx, bool letGo = true)
    {
        // WorldToScreenPoint turns the world point into the screen position the pointer presses.
        Host.Press(Camera.main.WorldToScreenPoint(new Vector3(x, 2, 0)));
        Host.Step();
        // Five steps, each one frame apart, move the pointer by dx/5; for example, x = -2 and dx =
        // 8 give -0.4, 1.2, 2.8, 4.4 and 6.
        for (int i = 1; i <= 5; i++, Host.Step()) Host.MovePointer(Camera.main.WorldToScreenPoint(new Vector3(x + dx * i / 5, 2, 0)));
        // Without a release, the caller can check positions while the press still holds.
        if (!letGo) return;
        Host.Release();
        Host.Step();
    }

    [Fact]
    public void DraggingTheMapStopsAtItsEdgeAndAnEarlierTapStartsNoDragWhileScrollIsOff()
    {
        Enter(2, new[] { 3 });
        // The map away from the world origin, its picture cut from a larger sheet.
        Transform scroll = GameObject.Find("ScrollMap").transform, viewPort = scroll.Find("View Port");
        scroll.position = new Vector3(2, 0, 0);
        Transform content = viewPort.Find("Content"), bound = scroll.Find("BoundImage");
        // The sprite uses a 100x100 rectangle cut from a 400x100 texture.
        content.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(400, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        DragMap(-2, 8, false);
        // Dragging right by 8 stops with the content's left edge on the bound's left edge, to two
        // decimals, while still pressed; each edge is its position minus half its world scale.
        Assert.Equal(bound.position.x - bound.lossyScale.x / 2, content.position.x - content.lossyScale.x / 2, 2);
        Host.Release();
        Host.Run(0.5f);
        // The edge still holds after release and half a second of frames.
        Assert.Equal(bound.position.x - bound.lossyScale.x / 2, content.position.x - content.lossyScale.x / 2, 2);

        float x = viewPort.localPosition.x;
        // A tap with no movement, made while scrolling is still on.
        DragMap(0, 0); // a tap
        scroll.GetComponent<ValnoTec.ScrollView>().EnableScrollView = false; // as the menu tutorial does
        DragMap(0, -5);
        // With scrolling off, the drag after that tap leaves the view port where it was.
        Assert.Equal(x, viewPort.localPosition.x, 3);
    }

    [Fact]
    public void NewPlayerIsHintedToSelectMap1()
    {
        Play.Start("Menu");
        Host.Run(1f);
        GameObject hand = GameObject.Find("HandTutorial");
        Assert.NotNull(hand);
        // The hand sits within 0.8 units of Map1 horizontally.
        Assert.InRange(hand.transform.position.x - GameObject.Find("Map1").transform.position.x, -0.8f, 0.8f);
        // The home button is off while Map1 stays tappable.
        Assert.False(Get<Collider2D>("ButtonHome").enabled);
        Assert.True(Get<Collider2D>("Map1").enabled);
    }
}
