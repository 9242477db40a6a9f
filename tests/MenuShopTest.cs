/*
 * Drives the menu's shop, video reward, ad removal board, prize wheel and bonus map cooldown. Most
 * tests go through Enter, which starts the menu, marks one tutorial done and map 2 current, runs
 * the optional save callback and starts the menu again. The purchase test instead boots from the
 * first scene through StartGame into the menu, and it gates each purchase through StoreStandIn's
 * Open, Approve and Reset. The cooldown tests save a target time under TimeMapBonus and then wait
 * on the real clock through AwayUntil.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuShopTest
{
    // Starts the program at the menu as a returning player past the menu's tutorials, with this
    // saved progress; video marks a video loaded before the menu's first frame.
    static void Enter(Action save = null, bool video = false)
    {
        Play.Start("Menu");
        Past();
        if (save != null) save();
        Scenes.Start("Menu");
        if (video) UnityAds.Instance.LoadVideo();
        Host.Run(1.5f);
    }

    static void Past()
    {
        PlayerPrefs.SetInt("TutorialUpgradeSkillHero", 1);
        DataGame.SetMapCurrent(2);
    }

    static void RunUntilScene(string scene)
    {
        // Steps up to 600 frames until the scene is active and then asserts it, so a scene that
        // never loads fails here instead of looping on.
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != scene; i++) Host.Step();
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    // The program is away (no frames run) until the clock reaches the target, then runs on.
    static void AwayUntil(DateTime target)
    {
        while (DateTime.Now < target) System.Threading.Thread.Sleep(100);
        // One second of frames after the target lets the menu react to the time that has passed.
        Host.Run(1);
    }

    static string Text(Component row, string name)
    {
        return row.transform.Find(name).GetComponent<TMPro.TextMeshPro>().text;
    }

    [Fact]
    public void ShopOpensOnTheNamedTabItemRowsShowOwnedAndInfoAndOnlyAPaidPurchaseGrants()
    {
        StoreStandIn.Reset();
        StoreStandIn.Open(); // the store answers, and declines what the test does not approve
        Play.Start(Scenes.First); // the Purchaser lives from the boot on
        Past();
        // Three type2 items in the save make that row the only one with a nonzero count.
        DataGame.SetCountItem(ItemBase.TypeItem.type2, 3);
        RunUntilScene("StartGame");
        Host.Run(3);
        Play.Tap("ButtonPlay");
        RunUntilScene("Menu");
        Host.Run(1.5f);

        Play.Tap("ButtonOpenExp");
        // ButtonOpenExp opens the shop on tab 4, not on tab 1.
        Assert.NotNull(GameObject.Find("Shop4"));
        Assert.Null(GameObject.Find("Shop1"));
        Play.Tap("ButtonTabShop3");
        ItemShopManager[] rows = UnityEngine.Object.FindObjectsOfType<ItemShopManager>();
        // Tab 3 shows eight item rows.
        Assert.Equal(8, rows.Length);
        string[] info = LoadData.textManager.textButtonBoardShop.itemShopExtra.infoItem;
        foreach (ItemShopManager r in rows)
        {
            ItemBase.TypeItem type = r.infoItemShop.typeItem;
            Assert.Equal(type == ItemBase.TypeItem.type2 ? "3" : "0", Text(r, "TextCount"));
            Assert.Equal("Own", Text(r, "TextOwn"));
            // The info text is indexed by the item type's enum value.
            Assert.Equal(info[(int)type], Text(r, "TextInfo"));
        }

        ItemShopManager row = rows.Single(r => r.infoItemShop.typeItem == ItemBase.TypeItem.type2);
        GameObject buy = row.transform.Find("ButtonBuy").gameObject;
        Host.Tap(buy);
        // Before approval the store declines, so the count stays at 3.
        Assert.Equal(3, DataGame.GetCountItem(ItemBase.TypeItem.type2));
        StoreStandIn.Approve(row.infoItemShop.idProduct);
        Host.Tap(buy);
        // Once approved, the same tap adds the row's pack count to the three already owned.
        Assert.Equal(3 + row.infoItemShop.count, DataGame.GetCountItem(ItemBase.TypeItem.type2));
        Assert.Equal("" + (3 + row.infoItemShop.count), Text(row, "TextCount"));
        // Clears what this test set up on StoreStandIn.
        StoreStandIn.Reset();
    }

    [Fact]
    public void VideoButtonIsHiddenWithoutAVideoAndConfirmingALoadedOnePaysItsGems()
    {
        Enter();
        Play.Tap("ButtonShop");
        Assert.NotNull(GameObject.Find("ItemShopVideo"));
        // Without a loaded video, the video row is shown but its watch button is not.
        Assert.Null(GameObject.Find("ButtonWatchVideo"));

        Enter(() => DataGame.Gems = 5, video: true);
        Play.Tap("ButtonShop");
        Play.Tap("ButtonWatchVideo");
        // Tapping watch only asks for confirmation, and gems change after Yes.
        Assert.Equal(5, DataGame.Gems);
        Play.Tap("ButtonYes");
        // 5 + 10 = 15, so confirming the loaded video pays 10 gems.
        Assert.Equal(15, DataGame.Gems);
        Assert.Equal("15", Scenes.Text("TextGems"));
        Assert.Null(GameObject.Find("ButtonWatchVideo")); // the video is used up
    }

    [Fact]
    public void RemoveAdsButtonIsGoneFromTheSecondOpeningAlsoAfterReloadingTheMenu()
    {
        // countOpenBoard is static and so outlives scene loads; zeroing it makes this test count
        // openings from the start.
        MyGame.BoardRemovalAds.countOpenBoard = 0; // a new run of the program
        Enter();
        Play.Tap("ButtonRemoveAds");
        Assert.NotNull(GameObject.Find("BoardRemovalAds"));
        Assert.NotNull(GameObject.Find("ButtonRemoveAds"));

        SceneManager.LoadScene("Menu");
        Host.Run(1.5f);
        Play.Tap("ButtonRemoveAds");
        Assert.NotNull(GameObject.Find("BoardRemovalAds"));
        // The second tap still opens the board, and after it the button is gone.
        Assert.Null(GameObject.Find("ButtonRemoveAds"));

        SceneManager.LoadScene("Menu");
        Host.Run(1.5f);
        // A further reload does not bring the button back.
        Assert.Null(GameObject.Find("ButtonRemoveAds"));
    }

    static int Owned(SpinItem prize)
    {
        // Maps a prize to the balance it adds to: gems, exp for elixir, or the count of its item
        // type.
        if (prize.typeItemSpin == SpinItem.TypeItemSpin.gem) return DataGame.Gems;
        if (prize.typeItemSpin == SpinItem.TypeItemSpin.elixir) return DataGame.Exp;
        return DataGame.GetCountItem(prize.typeItem);
    }

    [Fact]
    public void AFreeSpinStopsOnAPrizePaysItAndTheNextFreeSpinIsEightHoursAway()
    {
        Enter();
        Play.Tap("ButtonGift");
        Assert.NotNull(GameObject.Find("NoticeSpin"));
        Transform needle = GameObject.Find("Needle").transform;
        Play.Tap("ButtonSpin");
        Host.Run(0.5f);
        // Half a second in, the needle has turned away from 0 degrees.
        Assert.NotEqual(0f, needle.eulerAngles.z);
        Host.Run(15);

        SpinItem prize = UnityEngine.Object.FindObjectsOfType<SpinItem>()
            .Single(p => Vector2.Dot(needle.up, ((Vector2)(p.transform.position - needle.position)).normalized) > 0.999f);
        // After the spin, the matching balance equals the prize's count.
        Assert.Equal(prize.count, Owned(prize));
        TimeSpan left = TimeSpan.Parse(Scenes.Text("TextCountTimeSpin"));
        // The countdown reads between 7:59:30 and 8:00:00, which allows for the time the spin
        // took.
        Assert.InRange(left, TimeSpan.FromHours(8) - TimeSpan.FromSeconds(30), TimeSpan.FromHours(8));
        Assert.Null(GameObject.Find("NoticeSpin"));

        float angle = needle.eulerAngles.z;
        Play.Tap("ButtonSpin");
        Host.Run(1);
        // While the countdown runs, a second tap neither turns the needle nor pays again.
        Assert.Equal(angle, needle.eulerAngles.z);
        Assert.Equal(prize.count, Owned(prize));
    }

    [Fact]
    public void BonusMapButtonIsOffWhileItsSavedCooldownRunsAndOnOnceItHasPassed()
    {
        DateTime target = default;
        // The cooldown ends 8 seconds after the save is written, and target keeps that time for
        // AwayUntil.
        Enter(() => (target = DateTime.Now.AddSeconds(8)).SaveTime("TimeMapBonus"));
        Assert.False(GameObject.Find("ButtonBonusMap").GetComponent<Collider2D>().enabled);
        // With under 10 seconds left, the timer text begins with 00:00:0.
        Assert.StartsWith("00:00:0", Scenes.Text("TextTimeBonusMap"));
        // The image's material has _EffectAmount 1 during the cooldown and 0 after it.
        Assert.Equal(1f, GameObject.Find("ImageBonusMap").GetComponent<Renderer>().material.GetFloat("_EffectAmount"));

        AwayUntil(target);
        Assert.True(GameObject.Find("ButtonBonusMap").GetComponent<Collider2D>().enabled);
        Assert.Null(GameObject.Find("TextTimeBonusMap"));
        Assert.Equal(0f, GameObject.Find("ImageBonusMap").GetComponent<Renderer>().material.GetFloat("_EffectAmount"));
    }

    [Fact]
    public void AShopTapAfterTheShopHintLeavesTheBonusMapButtonAsItIsNow()
    {
        DateTime target = default;
        Enter(() =>
        {
            DataGame.SetMapCurrent(7); // the menu hints the shop
            PlayerPrefs.SetInt("TutorialUpgradeTower", 1);
            DataHero.BuyHero(ArmyBase.TypeArmy.heroKnight);
            (target = DateTime.Now.AddSeconds(3)).SaveTime("TimeMapBonus");
        });
        Play.Tap("ButtonShop");
        Play.Tap("ButtonCloseShop");
        // The three-second cooldown passes after the shop has been opened and closed once.
        AwayUntil(target);
        Play.Tap("ButtonShop");
        // After the cooldown, a later shop tap leaves the bonus map button enabled.
        Assert.True(GameObject.Find("ButtonBonusMap").GetComponent<Collider2D>().enabled);
    }
}
