/*
 * Checks the in-battle item bar on map 5. Start writes each item's saved count, puts the matching
 * DataInfoItem assets into gameSetup, runs a tenth of a second and taps the bar. An item is used
 * by pressing its button and dragging onto the map. Tests check the counts shown and saved, the
 * item's effect on an enemy or a hero, the shop that an empty item opens, the free item that
 * refills over time, and enemies sent back along their road.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using T = ItemBase.TypeItem;

public class ItemsTest
{
    // Map 5 with the items taken (their saved counts written), as the menu starts it: the DataItem
    // assets are loaded once the game's prefabs exist, before the battle's first frame.
    static void Start(params (T type, int count)[] items) { Start(new ArmyBase.TypeArmy[0], items); }

    static void Start(ArmyBase.TypeArmy[] team, params (T type, int count)[] items)
    {
        GameManager.gameSetup = new GameManager.GameSetup { mapIndex = 5, typeLevel = LevelMapManager.TypeLevel.Easy,
            towerOpen = new[] { true, true, true, true }, listTypeHero = team.ToList() };
        Play.Start("GamePlay");
        UnityEngine.Random.InitState(1);
        foreach ((T type, int count) in items) DataGame.SetCountItem(type, count);
        // Each requested type must match exactly one loaded DataInfoItem; Single throws on none or
        // on duplicates.
        DataInfoItem[] data = Resources.LoadAll<DataInfoItem>("DataItem");
        GameManager.gameSetup.listDataInfoItem = items.Select(i => data.Single(d => d.typeItem == i.type)).ToList();
        Host.Run(0.1f);
        Play.Tap("ButtonShowItem");
    }

    static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
        return done();
    }

    // Calls the wave (if it has not come by itself) and waits for an enemy that has walked past x.
    static EnemyBase Enemy(float x = -7)
    {
        Func<EnemyBase> find = () => UnityEngine.Object.FindObjectsOfType<EnemyBase>().FirstOrDefault(e => e.active && e.transform.position.x > x);
        // When the next-wave button is shown, two taps call the wave. When the wave has already
        // come there is no button and nothing is tapped.
        ButtonNextWave wave = UnityEngine.Object.FindObjectOfType<ButtonNextWave>();
        if (wave != null) { Host.Tap(wave.gameObject); Host.Tap(wave.gameObject); }
        Assert.True(RunUntil(() => find() != null, 20));
        return find();
    }

    static ItemDisplayInGame Button(T type)
    {
        return UnityEngine.Object.FindObjectsOfType<ItemDisplayInGame>().Single(d => d.typeItem == type);
    }

    /// <summary>
    /// Shows a number, or at zero the markup
    /// "&lt;color=green&gt;&lt;size=5&gt;+&lt;/size&gt;&lt;/color&gt;" asserted later.
    /// </summary>
    static string Count(T type) { return Button(type).GetComponentInChildren<TextMesh>().text; }

    // Presses the item's button, drags it out onto the map and lets it go there.
    static void Drag(T type, Vector3 onMap)
    {
        // The pointer is pressed on the button, moved to the map point, held for two frames and
        // released, with a frame after each change.
        Host.Press(Host.ScreenPointOf(Button(type).gameObject));
        Host.Step();
        Host.MovePointer(ObjectManager.instance.cameraView.WorldToScreenPoint(onMap));
        Host.Step();
        Host.Step();
        Host.Release();
        Host.Step();
    }

    [Fact]
    public void TheBarShowsTheItemsTakenWithTheirSavedCounts()
    {
        Start((T.type2, 3), (T.type6, 1), (T.type9, 12));
        // Only objects named "Item" are bar slots. Sorted top to bottom, they follow the order in
        // which the items were passed.
        ItemDisplayInGame[] bar = UnityEngine.Object.FindObjectsOfType<ItemDisplayInGame>().Where(d => d.name == "Item")
            .OrderByDescending(d => d.transform.position.y).ToArray();
        Assert.Equal(new[] { "AvatarItem2", "AvatarItem6", "AvatarItem9" }, bar.Select(d => d.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal(new[] { "3", "1", "12" }, bar.Select(d => Count(d.typeItem)));
    }

    [Fact]
    public void ButtonShowItemHidesAndShowsTheBar()
    {
        Start((T.type2, 3));
        Transform items = GameObject.Find("ItemParent").transform;
        // The bar folds itself at the start; Start has tapped it open.
        Host.Run(0.2f);
        Assert.Equal(1, items.localScale.y);
        Play.Tap("ButtonShowItem");
        Host.Run(0.2f);
        Assert.Equal(0, items.localScale.y);
        Play.Tap("ButtonShowItem");
        Host.Run(0.2f);
        Assert.Equal(1, items.localScale.y);
    }

    [Fact]
    public void DraggedOntoTheMapAnItemActsOnWhatIsThereAndItsCountFalls()
    {
        // Each type gets a fresh battle with 2 in stock. Dropping one on an enemy must leave 1
        // saved and shown.
        foreach (T type in new[] { T.type2, T.type5, T.type8, T.type4 })
        {
            Start((type, 2));
            EnemyBase enemy = Enemy();
            Drag(type, enemy.transform.position);
            Assert.Equal((1, "1"), (DataGame.GetCountItem(type), Count(type)));
            // Position is sampled 1.5 seconds after the drop and again a second later. The type8
            // freeze must keep the enemy still, and the type4 charm must move it back left.
            Host.Run(1.5f);
            Vector3 position = enemy.transform.position;
            Host.Run(1);
            // type2 takes exactly 50 hp, and type5 leaves the enemy burning and hurt.
            if (type == T.type2) Assert.Equal(enemy.MaxHp - 50, enemy.Hp);
            if (type == T.type5) Assert.True(enemy.isBurn && enemy.Hp < enemy.MaxHp);
            if (type == T.type8) Assert.True(enemy.isFreezeMove && enemy.transform.position == position);
            if (type == T.type4) Assert.True(enemy.isEnchanted && enemy.transform.position.x < position.x);
        }

        Start(new[] { ArmyBase.TypeArmy.heroKnight }, (T.type3, 1));
        Host.Run(8);
        Hero hero = UnityEngine.Object.FindObjectOfType<Hero>();
        // After a 1000 hit, type3 dropped on the knight brings it from 1000 to 950 below MaxHp.
        // Using the last one leaves the "+" markup in place of a count.
        hero.Hit(1000);
        Drag(T.type3, hero.transform.position);
        Host.Run(1.5f);
        Assert.Equal(hero.MaxHp - 950, hero.Hp);
        Assert.Equal((0, "<color=green><size=5>+</size></color>"), (DataGame.GetCountItem(T.type3), Count(T.type3)));
    }

    [Fact]
    public void ItemsOfTheImmediateKindActAsSoonAsTheyLeaveTheBar()
    {
        // type1, type9 and type7 act wherever they are released. type1 freezes the enemy and shows
        // FreezeScreen, type9 adds 300 money at once, and type7 hurts the enemy within 4 seconds.
        Start((T.type1, 2), (T.type7, 2), (T.type9, 2));
        EnemyBase enemy = Enemy();
        int money = GameManager.instance.Money;

        Drag(T.type1, Vector3.zero);
        Assert.True(enemy.isFreezeMove);
        Assert.NotNull(GameObject.Find("FreezeScreen"));
        Drag(T.type9, Vector3.zero);
        Assert.Equal((money + 300).ToString(), Scenes.Text("TextMoney"));
        Drag(T.type7, Vector3.zero);
        Assert.True(RunUntil(() => enemy.Hp < enemy.MaxHp, 4));
        Assert.Equal(new[] { "1", "1", "1" }, new[] { T.type1, T.type7, T.type9 }.Select(Count));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { T.type1, T.type7, T.type9 }.Select(DataGame.GetCountItem));
    }

    [Fact]
    public void AnItemUsedAtOnceLetsGoOfItsButtonSoALaterTapOnTheMapUsesNoOther()
    {
        // After an immediate item no OffItem object remains, and a later tap on the map must not
        // use another type9.
        Start((T.type9, 2));
        Drag(T.type9, Vector3.zero);
        Assert.Null(GameObject.Find("OffItem"));
        Host.Press(ObjectManager.instance.cameraView.WorldToScreenPoint(new Vector3(1, 1, 0)));
        Host.Step();
        Host.Release();
        Host.Step();
        Assert.Equal(1, DataGame.GetCountItem(T.type9));
    }

    [Fact]
    public void AnItemAtZeroOpensTheShopOnItsTab()
    {
        Start((T.type2, 1));
        Drag(T.type2, Vector3.zero);
        // With type2 at zero, a tap on its button opens the shop on its first tab, whose row shows
        // 0 and the item's description.
        Host.Press(Host.ScreenPointOf(Button(T.type2).gameObject));
        Host.Step();
        Host.Release();
        Host.Step();
        Assert.NotNull(GameObject.Find("BoardShop"));
        Assert.Equal(new[] { true, false, false, false }, new[] { "Shop1", "Shop2", "Shop3", "Shop4" }.Select(n => GameObject.Find(n) != null));
        Transform row = UnityEngine.Object.FindObjectsOfType<ItemShopManager>().Single(r => r.infoItemShop.typeItem == T.type2).transform;
        Assert.Equal(("0", "Drop a bomb on a group of enemies."),
            (row.Find("TextCount").GetComponent<TMPro.TMP_Text>().text, row.Find("TextInfo").GetComponent<TMPro.TMP_Text>().text));

        DataGame.SetCountItem(T.type2, 5); // as a purchase there adds them
        // Closing the shop must refresh the bar count to the saved 5.
        Play.Tap("ButtonClose");
        Assert.Null(GameObject.Find("BoardShop"));
        Assert.Equal("5", Count(T.type2));
    }

    [Fact]
    public void AFreeItemComesEveryFewSecondsUpToFive()
    {
        Start();
        // The free type10 reads 1 at 100% after 8.5 seconds. A second later the percent restarts
        // at 11%, and 40 seconds on the count stops at 5.
        Host.Run(8.5f);
        Assert.Equal(("1", "100%"), (Count(T.type10), Scenes.Text("TextPercent")));
        Host.Run(1);
        Assert.Equal(("1", "11%"), (Count(T.type10), Scenes.Text("TextPercent")));
        Host.Run(40);
        Assert.Equal(("5", "100%"), (Count(T.type10), Scenes.Text("TextPercent")));

        EnemyBase enemy = Enemy(-5);
        // Using one drops the count to 4, and 9.5 seconds after the hit it reads 5 again.
        Drag(T.type10, enemy.transform.position);
        Assert.Equal("4", Count(T.type10));
        Assert.True(RunUntil(() => enemy.Hp < enemy.MaxHp, 2));
        Host.Run(9.5f);
        Assert.Equal("5", Count(T.type10));
    }

    [Fact]
    public void AnEnemyTheBlackHoleSwallowsWalksItsRoadAgainFromTheStart()
    {
        Start((T.type6, 1));
        EnemyBase enemy = Enemy(-3);
        Drag(T.type6, enemy.transform.position);
        // The black hole puts the enemy on its road's first point. Two seconds later it has walked
        // more than a unit on, at normal scale.
        Assert.True(RunUntil(() => enemy.transform.position == enemy.listPoint[0], 5));
        Host.Run(2);
        Assert.True(enemy.transform.position.x > enemy.listPoint[0].x + 1);
        Assert.Equal(Vector3.one, enemy.transform.localScale);
    }

    [Fact]
    public void ACharmedEnemyBackAtTheStartOfItsRoadWaitsThereTillTheCharmEnds()
    {
        Start((T.type4, 1));
        EnemyBase enemy = Enemy(-6.5f);
        Drag(T.type4, enemy.transform.position);
        // Charmed, the enemy walks back to its first point and must stay there a second, then walk
        // forward once the charm ends.
        Assert.True(RunUntil(() => enemy.transform.position == enemy.listPoint[0], 8));
        Host.Run(1);
        Assert.Equal(enemy.listPoint[0], enemy.transform.position);
        Assert.True(RunUntil(() => !enemy.isEnchanted, 10));
        Host.Run(1);
        Assert.True(enemy.transform.position.x > enemy.listPoint[0].x);
    }

    [Fact]
    public void ACharmedEnemyKilledComesBackFromThePoolUncharmed()
    {
        Start((T.type4, 1));
        EnemyBase enemy = Enemy();
        Drag(T.type4, enemy.transform.position);
        Assert.True(RunUntil(() => enemy.isEnchanted, 3));
        // Killed while charmed, the enemy goes inactive and comes back within 40 seconds,
        // uncharmed and with animation time scale 1.
        enemy.Hit(enemy.MaxHp);
        Assert.True(RunUntil(() => !enemy.gameObject.activeSelf, 5));
        Assert.True(RunUntil(() => enemy.gameObject.activeSelf, 40));
        Assert.False(enemy.isEnchanted);
        Assert.Equal(1, enemy.skeletonAnimation.AnimationState.TimeScale);
    }
}
