/*
 * Drives the menu's quest board, wiki, exp, Facebook, leaderboard and settings buttons, checking
 * what each one opens, shows and saves. Enter starts the program at the menu, marks four tutorials
 * done and map 5 current, and runs an optional save callback. It then starts the menu again so the
 * menu reads that data. Child and Text reach a named child under a named parent. TapAndWait taps
 * an object, then runs frames long enough for the wiki's fades before the next step.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuInfoTest
{
    // Starts the program at the menu as a player on map 5, past the menu's tutorials, with this
    // saved progress.
    static void Enter(Action save = null)
    {
        Play.Start("Menu");
        foreach (string tutorial in new[] { "TutorialUpgradeSkillHero", "TutorialPlayGame", "TutorialUpgradeTower", "TutorialOpenShop" })
            PlayerPrefs.SetInt(tutorial, 1);
        DataGame.SetMapCurrent(5);
        if (save != null) save();
        // The menu starts again only after the flags and the callback have written the save.
        Scenes.Start("Menu");
        Host.Run(1.5f);
    }

    static GameObject Child(string parent, string name)
    {
        // Transform.Find also returns inactive children, unlike GameObject.Find, so the activeSelf
        // of hidden buttons can still be checked.
        return GameObject.Find(parent).transform.Find(name).gameObject;
    }

    static string Text(string parent, string name)
    {
        // The child must carry a TextMeshPro component.
        return Child(parent, name).GetComponent<TextMeshPro>().text;
    }

    static void TapAndWait(string name)
    {
        Play.Tap(name);
        Host.Run(0.6f); // the wiki's fades
    }

    [Fact]
    public void QuestBoardShowsProgressPaysAFinishedQuestOnceAndGoPointsAtTheMaps()
    {
        Enter(() =>
        {
            DataGame.Gems = 10;
            // These flags leave Quest2 unfinished at 2/5, while Quest4's count of 1 finishes it.
            DataQuest.Quest2.passMap2 = DataQuest.Quest2.passMap3 = true;
            DataQuest.Quest2.SetPassQuestMap(1, true);
            DataQuest.Quest2.SetPassQuestMap(2, true);
            DataQuest.Quest4.CountQuest = 1;
        });
        Play.Tap("ButtonQuest");
        // One frame lets the quest rows appear before they are read.
        Host.Step();
        Assert.Equal("2/5", Text("Quest2", "TextCountQuest"));
        Assert.Equal("1/1", Text("Quest4", "TextCountQuest"));
        Assert.Equal("0/1", Text("Quest5", "TextCountQuest"));
        Assert.Equal("Win map 5 with 5 stars", Text("Quest4", "NameQuest"));
        Assert.Equal("30", Text("Quest4", "TextGemsBonus"));
        Assert.False(Child("Quest2", "ButtonClaim").activeSelf); // unfinished: Go only
        Assert.True(Child("Quest2", "ButtonGo").activeSelf);

        Host.Tap(Child("Quest4", "ButtonClaim"));
        // The 10 starting gems plus Quest4's 30 give 40.
        Assert.Equal(40, DataGame.Gems);
        Assert.Equal("40", Scenes.Text("TextGems"));
        Assert.Null(GameObject.Find("Quest4"));
        Play.Tap("ButtonExitQuest");
        Play.Tap("ButtonQuest");
        Host.Step();
        // A claimed quest stays off the board when it reopens, and it pays nothing again.
        Assert.Null(GameObject.Find("Quest4"));
        Assert.Equal(40, DataGame.Gems);

        Host.Tap(Child("Quest2", "ButtonGo"));
        Assert.Null(GameObject.Find("BoardQuest"));
        Assert.True(DataQuest.Quest2.isActionQuest);
        // After Go on Quest2, only maps 4 and 5 show a target.
        for (int map = 1; map <= Scenes.MenuMaps; map++)
            Assert.Equal(map == 4 || map == 5, Child("Map" + map, "Target").activeSelf);
    }

    [Fact]
    public void WikiTabsShowATipAnEnemyAndATowerWithTheirTextsAndStats()
    {
        Enter();
        // Descriptions are compared with the loaded text data by zero-based index, so WikiEnemy3
        // and WikiTower3 read entry 2.
        TextManager.TextBoardWiki wiki = LoadData.textManager.textBoardWiki;
        TapAndWait("ButtonWiki");
        Assert.Equal("Enemies", Scenes.Text("TextNameEnemy"));

        TapAndWait("ButtonShowPlayTips");
        // Opening the tips tab hides the main tab.
        Assert.Null(GameObject.Find("TabMain"));
        TapAndWait("WikiTip2");
        Assert.Equal("Upgrade", Scenes.Text("NameTip"));
        Assert.Equal("-Tap a tower to upgrade or sell it.\n-Upgraded towers hit harder.\n", Scenes.Text("DescriptionTip"));

        TapAndWait("ButtonShowMain");
        TapAndWait("ButtonShowEnemy");
        TapAndWait("WikiEnemy3");
        Assert.Equal("Enemy3", Scenes.Text("NameEnemy"));
        Assert.Equal(wiki.textTabEnemies.descriptionEnemies[2], Scenes.Text("DescriptionEnemy"));
        Assert.Equal(new[] { "20 hp/atk", "1000 hp", "10 m/s", "0.83 atk/s" },
            new[] { "DamageEnemy", "HealthyEnemy", "SpeedMoveEnemy", "SpeedAttackEnemy" }.Select(Scenes.Text));

        TapAndWait("ButtonShowMain");
        TapAndWait("ButtonShowTower");
        TapAndWait("WikiTower3");
        Assert.Equal("Magic Tower", Scenes.Text("NameTower"));
        Assert.Equal(wiki.textTabTower.descriptionTower[2], Scenes.Text("DescriptionTower"));
        Assert.Equal("112 hp/atk", Scenes.Text("DamageTower"));
        Assert.Equal("0.37 atk/s", Scenes.Text("SpeedAttackTower"));
        TapAndWait("WikiTower1"); // the soldiers' tower attacks as army1
        // The expected speed truncates 100 / timeAttack to an integer and divides by 100, which
        // keeps two decimals; for example, a timeAttack of 1.2 gives 83.33, cut to 83, shown as
        // 0.83 atk/s.
        Assert.Equal((int)(100 / DataArmy.GetInfo(ArmyBase.TypeArmy.army1).timeAttack) / 100f + " atk/s", Scenes.Text("SpeedAttackTower"));

        Play.Tap("ButtonExitWiki");
        Assert.Null(GameObject.Find("BoardWiki"));
    }

    [Fact]
    public void GetExpWithoutInternetShowsTheNoticeAndNoBoard()
    {
        Enter();
        Play.Tap("ButtonGetExp");
        // Without an internet connection the notice appears and no exp board opens.
        Assert.Equal("No internet connection", Scenes.Text("TextNotification"));
        Assert.Null(GameObject.Find("BoardGetExp"));
    }

    [Fact]
    public void FacebookLogoutConfirmsClosesAndReloads()
    {
        Enter();
        Play.Tap("ButtonBoardFb");
        Play.Tap("ButtonLogOut");
        Assert.Equal("Log out of Facebook?", Scenes.Text("TextNoticeConfirm"));
        UIMenuManager menu = UIMenuManager.instance;
        Play.Tap("ButtonYes");
        Assert.Null(GameObject.Find("BoardFacebook"));
        // A new UIMenuManager instance marks the reloaded menu, and the loop waits up to 300
        // frames for it.
        for (int i = 0; i < 300 && UIMenuManager.instance == menu; i++) Host.Step();
        Assert.NotEqual(menu, UIMenuManager.instance);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LeaderboardWithNoSignInDoesNothing()
    {
        Enter();
        StringWriter log = new StringWriter();
        TextWriter error = Console.Error;
        // Anything written to Console.Error during the tap is captured, and the finally block
        // restores the previous writer even if the tap throws.
        Console.SetError(log);
        try { Play.Tap("ButtonShowLeaderBoard"); Host.Run(0.5f); }
        finally { Console.SetError(error); }
        Assert.Equal("", log.ToString());
        // No BoardManager exists afterwards, so nothing was opened.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BoardManager>());
    }

    [Fact]
    public void SettingsBoardOpensAndCloses()
    {
        Enter();
        Play.Tap("ButtonSettings");
        Assert.NotNull(GameObject.Find("BoardSettings"));
        Play.Tap("ButtonExitSettings");
        Assert.Null(GameObject.Find("BoardSettings"));
    }
}
