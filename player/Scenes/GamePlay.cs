using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The battle scene, which the menu loads with GameManager.gameSetup filled: GameManager loads the
    // map and its waves. The map and its popups are seen by the view camera (under "Screen", which
    // scrolls); the UI lives around (0, 100), seen by the UI camera, in front.
    static void GamePlay()
    {
        BattlePrefabs();

        // Cameras
        GameObject screen = Obj("Screen");
        Camera cameraScrollScreen = Obj("CameraScrollScreen", screen, 0, 0, -10).AddComponent<Camera>();
        cameraScrollScreen.depth = -1;
        Camera cameraView = Obj("CameraView", screen, 0, 0, -10).AddComponent<Camera>();
        cameraView.tag = "MainCamera";
        cameraView.orthographicSize = 3.5f;
        Add<G_Camera>(cameraView.gameObject);
        GameObject ui = Obj("UI", null, 0, 100);
        Camera cameraUI = Obj("CameraUI", ui, 0, 0, -10).AddComponent<Camera>();
        cameraUI.depth = 1;

        // The top bar: money, lives (and the extra life for a video), wave and enemy counters,
        // settings, speed and pause.
        TextMesh textMoney = Text("TextMoney", ui, -7.5f, 4.4f);
        TextMesh textHealthy = Text("TextHealthy", ui, -5.5f, 4.4f);
        GameObject buttonGetHealthy = Button("ButtonGetHealthy", ui, -5.5f, 3.5f);
        buttonGetHealthy.SetActive(false);
        GameObject boardWave = Obj("BoardWave", ui);
        TextMesh textWave = Text("TextWave", boardWave, -3, 4.4f);
        TextMesh textCountEnemy = Text("TextCountEnemy", boardWave, -0.5f, 4.4f);
        TextMesh textCountMap = Text("TextCountMap", ui, 2, 4.4f);
        GameObject buttonSettings = Button("ButtonSettings", ui, 5.2f, 4.4f);
        GameObject buttonSpeed = Button("ButtonChangeSpeedGame", ui, 6.5f, 4.4f);
        GameObject buttonPause = Button("ButtonPause", ui, 7.8f, 4.4f);

        // The next-wave buttons (one per road, made by GameManager) and the wave preview.
        GameObject nextWaveSource = Host.Prefab(null, () =>
        {
            GameObject button = Button("ButtonNextWave", null, 0, 0, -1);
            return Add<ButtonNextWave>(button, ("fill", Obj("Fill", button).AddComponent<Image>()), ("waveSelect", Art("WaveSelect", button))).gameObject;
        });
        GameObject waveButtons = Obj("WaveButtons", ui);
        GameObject infoWave = Art("BoardInfoWave", ui, 0, 0, -2);
        Add<BoardInfoWave>(infoWave, ("itemSource", Host.Prefab(null, () =>
        {
            GameObject row = Obj("EnemyWave");
            row.AddComponent<SpriteRenderer>();
            Text("TextCount", row, 0.5f, 0);
            return row;
        })));
        infoWave.SetActive(false);
        GameObject hintRoadSource = Host.Prefab(null, () => Add<HintOnRoad>(Art("HintOnRoad")).gameObject);

        // The tower bar and the build popup of an empty slot, a button per tower (Towers below gives
        // each its tower); the hell fire is its neighbour.
        GameObject towerBar = Obj("TowerBar", ui, 0, -4.3f);
        GameObject uiPopup = Obj("UIPopup");
        GameObject buildTowerLevel1 = Obj("BuildTowerLevel1", uiPopup, 0, 0, -20);
        GameObject[] allTower = new GameObject[4], allTowerPopup = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject tower = Button("Tower" + (i + 1), towerBar, -2.25f + 1.5f * i, 0);
            Add<AdditionFortressManager>(tower, ("spriteRenderer", tower.GetComponent<SpriteRenderer>()),
                ("textCost", Text("TextCost", tower, 0, -0.5f)), ("lockObject", Art("Lock", tower, 0, 0, -0.1f)));
            Obj("ChoosePosition", tower, 0, 0.2f, -0.2f);
            allTower[i] = tower;
            GameObject popup = Button("TowerPopup" + (i + 1), buildTowerLevel1, -1.5f + i, 0.8f);
            Add<AdditionFortressPopup>(popup, ("additionFortressManager", tower.GetComponent<AdditionFortressManager>()),
                ("textCost", Text("TextCost", popup, 0, -0.4f)), ("lockObject", Art("Lock", popup, 0, 0, -0.1f)));
            allTowerPopup[i] = popup;
        }
        Add<AdditionFortressPopupManager>(buildTowerLevel1);
        buildTowerLevel1.SetActive(false);
        GameObject chooseTower = Art("ChooseTower", ui, 0, 0, -100);
        GameObject chooseHellFire = Art("ChooseHellFire", ui, 4, -4.3f, -0.5f);
        chooseHellFire.SetActive(false);

        // The tower panel of a built slot, then the towers that the bar's buttons build.
        UpgradeManager upgradeObject = UpgradePanel(uiPopup, Obj("UIHero", ui));
        Towers(allTower, ui);

        // The item bar: a button per item of gameSetup.listDataInfoItem, shown or hidden by
        // "ButtonShowItem", locked on the tutorial maps.
        GameObject itemBar = Obj("ItemBar", ui, 8, 2);
        Button("ButtonShowItem", itemBar, 0, 0.6f);
        GameObject listShowItem = Obj("ListShowItem", itemBar);
        GameObject boderItem = Art("BoderItem", Obj("Border", listShowItem), 0, 0, 0.1f);
        GameObject itemParent = Obj("ItemParent", listShowItem);
        GameObject lockItem = Art("LockItem", itemBar);
        GameObject offItemObject = Art("OffItem", itemBar);
        offItemObject.SetActive(false);
        GameObject itemSource = Host.Prefab(null, () =>
        {
            GameObject item = Button("Item", null);
            Add<ItemDisplayInGame>(item, ("avatar", item.GetComponent<SpriteRenderer>()), ("textCount", Text("TextCount", item, 0.3f, -0.3f)));
            return Add<AdditionItemManager>(item).gameObject;
        });

        // The boards: win, lose (its home button leaves to the menu), settings (Resume closes it),
        // feedback, the shop, the selected hero, the heroes' experience at the end, and the
        // tutorials' hand and talk.
        BoardWin boardWin = WinBoard(ui, out GameObject boardInfoHeroEndGame, feedback: true);
        GameObject boardLose = Art("BoardLose", ui, 0, 0, -5);
        GameObject buttonContinueHome = Button("ButtonContinueHome", boardLose, 0, -2, -0.1f);
        Tmp("NameButtonHomeLose", buttonContinueHome, LoadData.textManager.textBoardGameOver.nameButtonHomeLose);
        boardLose.SetActive(false);
        GameObject boardSettings = Art("BoardSettings", ui, 0, 0, -5);
        boardSettings.AddComponent<BoxCollider2D>().size = new Vector2(17.78f, 10f); // takes the taps meant for the map
        Tmp("NameBoardSettings", boardSettings, LoadData.textManager.textBoardSettingsInGame.nameBoard, 0, 2);
        GameObject buttonResume = Button("ButtonResume", boardSettings, 0, -1, -0.1f);
        Tmp("NameButtonResume", buttonResume, LoadData.textManager.textBoardSettingsInGame.nameButtonResume);
        Add<BoardManager>(boardSettings, ("buttonExit", buttonResume));
        boardSettings.SetActive(false);
        GameObject boardFeedback = Art("BoardFeedback", ui, 0, 0, -6);
        Add<BoardManager>(boardFeedback, ("buttonExit", Button("ButtonExitFeedback", boardFeedback, 3, 3, -0.1f)));
        boardFeedback.SetActive(false);
        GameObject boardShop = Art("BoardShop", ui, 0, 0, -5);
        Add<BoardShopInGame>(boardShop, ("tabs", new GameObject[0]), ("buttonClose", Button("ButtonClose", boardShop, 3, 3, -0.1f)));
        ItemBar(listShowItem, boardShop);
        boardShop.SetActive(false);
        GameObject boardInfoHero = Art("BoardInfoHero", ui, -5, -2, -3);
        Add<BoardInfoHeroInGame>(boardInfoHero, ("avatar", Art("Avatar", boardInfoHero).GetComponentInChildren<SpriteRenderer>()),
            ("textName", Text("TextName", boardInfoHero, 0, 0.6f)), ("textDamage", Text("TextDamage", boardInfoHero, 0, 0.2f)),
            ("textHp", Text("TextHp", boardInfoHero, 0, -0.2f)), ("textSpeed", Text("TextSpeed", boardInfoHero, 0, -0.6f)),
            ("textSpeedAttack", Text("TextSpeedAttack", boardInfoHero, 0, -1)));
        boardInfoHero.SetActive(false);
        GameObject hand = Art("HandTutorial", null, 0, 0, -40);
        Add<HandTutorial>(hand, ("avatar", hand.GetComponentInChildren<SpriteRenderer>()),
            ("sprites", new[] { Sprite.Blank("Hand"), Sprite.Blank("HandDown") }));
        hand.SetActive(false);
        GameObject heroTalk = Art("HeroTalk", ui, -4, -2.5f, -4);
        Add<HeroTalk>(heroTalk, ("textTalk", Tmp("TextTalk", heroTalk)));
        heroTalk.SetActive(false);

        // Effects and what items and hints show over the screen.
        GameObject textPop = Obj("TextPop", null, 0, 0, -35);
        Add<TextPop>(textPop, ("textMesh", textPop.AddComponent<TextMesh>()), ("icon", Art("Icon", textPop).GetComponentInChildren<SpriteRenderer>()));
        textPop.SetActive(false);
        GameObject freezeScreen = Add<EffectManager>(Art("FreezeScreen", cameraView.gameObject, 0, 0, 5)).gameObject;
        GameObject meteorScreen = Add<EffectManager>(Art("MeteorScreen", cameraView.gameObject, 0, 0, 5)).gameObject;
        GameObject boardHealthy = Art("BoardHealthy", ui, -5.5f, 3.6f);
        foreach (GameObject hidden in new[] { freezeScreen, meteorScreen, boardHealthy }) hidden.SetActive(false);

        Add<ObjectManager>(Obj("ObjectManager"), ("allEnemy", enemyPrefabs), ("cameraScrollScreen", cameraScrollScreen),
            ("cameraView", cameraView), ("cameraUI", cameraUI), ("screen", screen), ("freezeScreen", freezeScreen), ("meteorScreen", meteorScreen),
            ("chooseTower", chooseTower), ("chooseHellFire", chooseHellFire), ("buildTowerLevel1", buildTowerLevel1), ("boardHealthy", boardHealthy),
            ("uiPopup", uiPopup), ("textPop", textPop.GetComponent<TextPop>()), ("spriteBonusMoney", Sprite.Blank("BonusMoney")),
            ("debug", Text("Debug", ui, 0, -3.5f)), ("upgradeObject", upgradeObject), ("effectCritSource", Effect("EffectCrit")),
            ("effectStunSource", Effect("EffectStun")), ("effectBurnSource", Effect("EffectBurn")), ("heroApearEffect", Effect("HeroApearEffect")),
            ("effectUpgradeSource", Effect("EffectUpgrade")), ("shockWaveObjSource", Effect("ShockWave")), ("layerUI", (LayerMask)LayerMask.GetMask("UI")));

        UIManager uiManager = Add<UIManager>(Obj("UIManager"), ("boardSettings", boardSettings), ("hand", hand), ("boardFeedback", boardFeedback));
        Nested(uiManager, "buttonTotal", ("buttonPause", buttonPause), ("buttonSettings", buttonSettings), ("buttonChangeSpeedGame", buttonSpeed), ("buttonContinueHome", buttonContinueHome));
        Nested(uiManager, "stateButtonSpeed", ("defaultState", Sprite.Blank("Speed1")), ("x2State", Sprite.Blank("Speed2")));

        GameObject heroDirection = Obj("HeroDirection", null, 0, 0, 4.5f);
        GameObject line = Art("Line", heroDirection);
        Add<HeroDirection>(heroDirection, ("line", line), ("lineSpr", line.GetComponentInChildren<SpriteRenderer>()),
            ("circleSpr", Art("Circle", heroDirection).GetComponentInChildren<SpriteRenderer>()));
        GameObject boder = Art("BoderHero", null, 0, 0, 5);
        boder.SetActive(false);
        ControlHero controlHero = Add<ControlHero>(Obj("ControlHero"), ("boder", boder), ("boardInfoHeroInGame", boardInfoHero.GetComponent<BoardInfoHeroInGame>()),
            ("allSkillHero", new HeroSkillButton[0]), ("heroDirection", heroDirection), ("arrowMoveSource", Effect("ArrowMove")));

        Add<GameManager>(Obj("GameManager"), ("textMoney", textMoney), ("textHealthy", textHealthy), ("textWave", textWave),
            ("textCountEnemy", textCountEnemy), ("textCountMap", textCountMap), ("itemParent", itemParent.transform), ("itemSource", itemSource),
            ("boderItem", boderItem), ("offItemObject", offItemObject), ("handTutorial", hand.GetComponent<HandTutorial>()),
            ("herotalk", heroTalk.GetComponent<HeroTalk>()), ("posTutorialSoldier", Obj("PosTutorialSoldier", null, -1, -0.5f).transform),
            ("boardWin", boardWin), ("boardLose", boardLose), ("boardInfoHero", boardInfoHero), ("boardShop", boardShop),
            ("boardInfoWave", infoWave.GetComponent<BoardInfoWave>()), ("boardWave", boardWave), ("buttonGetHealthy", buttonGetHealthy),
            ("nextWaveSource", nextWaveSource), ("canvas", waveButtons.transform), ("allTower", allTower), ("allTowerPopup", allTowerPopup),
            ("hintRoadSource", hintRoadSource), ("listShowItem", listShowItem), ("lockItem", lockItem));

        HeroSlots(ui, controlHero, boardWin, boardInfoHeroEndGame);
        LoadingDoor(ui);
        // What the UI camera shows is on the UI layer (ObjectManager.layerUI), the buttons made later too.
        foreach (GameObject root in new[] { ui, nextWaveSource, itemSource })
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = LayerMask.NameToLayer("UI");
    }

    // The win board: the stars, Replay and Home (Home shows the heroes' experience first when there
    // are heroes, whose board leads on to the menu), the feedback button where the scene has the
    // feedback board, and the first-time bonus: gems, elixir and items.
    static BoardWin WinBoard(GameObject ui, out GameObject boardInfoHeroEndGame, bool feedback = false)
    {
        GameObject board = Art("BoardWin", ui, 0, 0, -5);
        GameObject[] stars = Enumerable.Range(0, 5).Select(i => Art("Star" + (i + 1), board, -2 + i, 1.5f, -0.1f)).ToArray();
        GameObject replay = Button("ButtonReplay", board, -1.5f, -2.5f, -0.1f);
        GameObject home = Button("ButtonHome", board, 1.5f, -2.5f, -0.1f);
        GameObject bonus = Obj("Bonus", board, 0, -0.5f, -0.1f);
        BonusObject[] bonusObjects = new[] { "BonusGems", "BonusElixir", "BonusItem" }.Select(name =>
        {
            GameObject b = Obj(name, bonus);
            return Add<BonusObject>(b, ("textCount", Tmp("TextCount", b, "", 0, -0.4f)), ("icon", b.AddComponent<SpriteRenderer>()));
        }).ToArray();
        boardInfoHeroEndGame = Add<BoardManager>(Art("BoardInfoHeroEndGame", ui, 0, 0, -6)).gameObject;
        GameObject buttonContinue = Button("ButtonContinue", boardInfoHeroEndGame, 0, -3, -0.1f);
        Tmp("NameButtonContinue", buttonContinue, LoadData.textManager.textBoardGameOver.nameButtonHome);
        boardInfoHeroEndGame.SetActive(false);
        BoardWin boardWin = Add<BoardWin>(board, ("stars", stars), ("bonusGems", bonusObjects[0]), ("bonusElixir", bonusObjects[1]),
            ("bonusItem", bonusObjects[2]), ("boardInfoHeroEndGame", boardInfoHeroEndGame), ("heroManager", new HeroManager[0]));
        Nested(boardWin, "buttonTotal", ("buttonReplay", replay), ("buttonHome", home), ("buttonContinue", buttonContinue),
            ("buttonFeedback", feedback ? Button("ButtonFeedback", board, 0, -3.5f, -0.1f) : null));
        Nested(boardWin, "nameTotal", ("nameButtonHome", Tmp("NameButtonHome", home)), ("nameButtonReplay", Tmp("NameButtonReplay", replay)));
        board.SetActive(false);
        return boardWin;
    }

    // The panel over a built slot: upgrade, the two branches, sell, target rule, soldiers' flag.
    static UpgradeManager UpgradePanel(GameObject uiPopup, GameObject uiHero)
    {
        GameObject panel = Obj("UpgradeObject", uiPopup, 0, 0, -30);
        GameObject extra = Obj("UpgradeExtra", panel, -1, 0.6f); // on the first upgrade button, which opens it there
        GameObject[] extras = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            extras[i] = Button("UpgradeExtra" + (i + 1), extra, -0.6f + 1.2f * i, 1);
            Add<UpgradeExtraItem>(extras[i], ("line", Art("Line", extras[i])), ("spriteRenderer", extras[i].GetComponent<SpriteRenderer>()),
                ("levelObject", Enumerable.Range(0, 3).Select(l => Art("Level" + (l + 1), extras[i], -0.3f + 0.3f * l, -0.4f)).ToArray()),
                ("indexExtra", i + 1), ("costText", Text("TextCost", extras[i], 0, -0.6f)));
        }
        GameObject[] upgradeItems = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            upgradeItems[i] = Button("UpgradeItem" + (i + 1), panel, -1 + i, 0.6f);
            Add<UpgradeItem>(upgradeItems[i], ("spriteRenderer", upgradeItems[i].GetComponent<SpriteRenderer>()),
                ("line", Art("Line", upgradeItems[i])), ("costText", Text("TextCost", upgradeItems[i], 0, -0.4f)), ("upgradeExtra", extra));
        }
        GameObject sell = Button("SellButton", panel, 1, -0.6f);
        GameObject sellObject = Button("SellFortress", sell, 0, -0.6f);
        Add<SellFortress>(sellObject);
        sellObject.SetActive(false);
        Add<SellButton>(sell, ("sellObject", sellObject.GetComponent<SellFortress>()), ("costText", Text("TextCost", sell, 0, -0.4f)));
        GameObject chooseTarget = Button("ChooseTarget", panel, -1, -0.6f);
        Add<ChooseTarget>(chooseTarget, ("spriteIcon", chooseTarget.GetComponent<SpriteRenderer>()),
            ("icons", new[] { Sprite.Blank("TargetNearest"), Sprite.Blank("TargetWeakest"), Sprite.Blank("TargetStrongest") }));
        GameObject controlSoldier = Add<ControlSoldier>(Button("ControlSoldier", panel, 0, -0.6f)).gameObject;
        Add<Animator>(panel, ("m_Controller", new RuntimeAnimatorController(new AnimationClip("ItemUpgradeOn", 0.2f), new AnimationClip("ItemUpgradeOff", 0.2f))));
        UpgradeManager upgradeManager = Add<UpgradeManager>(panel, ("upgradeItems", upgradeItems), ("sellFortress", sell.GetComponent<SellButton>()),
            ("chooseTarget", chooseTarget.GetComponent<ChooseTarget>()), ("controlSoldier", controlSoldier.GetComponent<ControlSoldier>()),
            ("iconDefault", Sprite.Blank("IconTower")), ("upgradeExtra1", extras[0]), ("upgradeExtra2", extras[1]), ("UIHero", uiHero));
        panel.SetActive(false);
        return upgradeManager;
    }

    // The loading door: it opens when the scene starts and closes before the next scene loads.
    static void LoadingDoor(GameObject parent)
    {
        GameObject loading = Obj("Loading", parent, 0, 0, -8);
        Add<Animator>(loading, ("m_Controller", new RuntimeAnimatorController(
            new AnimationClip("OpenLoading", 1f).AddEvent(0.2f, "PlaySoundOpenDoor"),
            new AnimationClip("CloseLoading", 1f).AddEvent(0.2f, "PlaySoundSword").AddEvent(0.7f, "PlaySoundCloseDoor").AddEvent(1f, "Load"))));
        Add<Loading>(loading, ("textLoading", Obj("TextLoading", loading).AddComponent<TextMesh>()));
    }

    // A tappable blank picture.
    static GameObject Button(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(name);
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.8f);
        return go;
    }

    static TextMesh Text(string name, GameObject parent, float x, float y)
    {
        return Obj(name, parent, x, y, -0.1f).AddComponent<TextMesh>();
    }

    // A serialized field of a nested class (such as ButtonTotal), made and filled by name.
    static void Nested(Component owner, string field, params (string, object)[] fields)
    {
        FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        object value = Activator.CreateInstance(f.FieldType, true);
        Set(value, fields);
        f.SetValue(owner, value);
    }
}
