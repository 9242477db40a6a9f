/*
 * Builds the menu scene in one pass. Menu registers the battle prefabs, then creates the scrolling
 * world map with its markers, the fixed top and bottom button rows, every board, the tutorial
 * objects and the loading door, and sets each component's fields by name as the objects are made.
 * All boards are switched off together only after MenuBoards, MenuShop and MenuInfo have wired
 * them. References between the select-hero board and its pop-up are completed with Set once both
 * components exist. The helpers below make the repeated pieces: markers, pop-up hero items, scroll
 * children, boards, buttons, sprites, texts and nested serialized objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using ValnoTec;

public static partial class Scenes
{
    // The world map: a marker per map that ships, scrolled by ValnoTec.ScrollView, the menu's
    // buttons and texts, its boards (the select-hero board with its hero pop-up, the confirm board
    // and the boards of the hero, tower, shop, quest, gift, wiki ... buttons), the menu tutorial and
    // the door of the loading screen.
    public const int MenuMaps = 7; // Tutorial1 and the battle maps 2..7 (Maps.cs)

    static void Menu()
    {
        BattlePrefabs(); // LockMap counts the map prefabs
        Camera camera = MainCamera();
        // Two clips, with Idle looping and On playing once.
        Add<ButtonEffect>(Obj("ButtonEffect"), ("animatorEffectButton",
            new RuntimeAnimatorController(new AnimationClip("Idle", 0.1f, loop: true), new AnimationClip("On", 0.1f))));

        // The map, three sections of 20.48 wide, and its markers two units apart.
        GameObject scrollMap = Obj("ScrollMap");
        // The bound is 17.78 × 10, the same size as each board's collider. The content is 61.44
        // wide (3 × 20.48) and is centred at x = 20.48. The returned bound image becomes
        // UIMenuManager's boundMap.
        GameObject boundMap = MenuScroll(scrollMap, new Vector2(17.78f, 10f), new Vector2(61.44f, 10.24f), 20.48f);
        // This depends on MenuScroll naming the child exactly "View Port"; Find returns null for
        // any other name.
        GameObject viewPort = scrollMap.transform.Find("View Port").gameObject;
        GameObject mapTarget = Obj("MapTarget", viewPort);
        GameObject[] markers = new GameObject[MenuMaps];
        // Markers are numbered 1 to 7 and sit at x = -6, -4, up to 6. markers[0] is map 1, which
        // the tutorial points at.
        for (int i = 0; i < MenuMaps; i++) markers[i] = MenuMarker(mapTarget, i + 1, -6 + 2 * i);
        Add<ScrollView>(scrollMap, ("type", ScrollView.TypeScroll.horizoltal), ("lockBound", true));
        Add<MapManager>(scrollMap, ("mapTarget", mapTarget.transform), ("viewPort", viewPort.transform));
        GameObject lockMap = Obj("LockMap", viewPort);
        BoxCollider2D boxMin = lockMap.AddComponent<BoxCollider2D>(), boxMax = Obj("BoxMax", lockMap).AddComponent<BoxCollider2D>();
        boxMin.enabled = boxMax.enabled = false; // camera bounds only, not buttons
        Add<LockMap>(lockMap, ("boxMin", boxMin), ("boxMax", boxMax), ("maskMap", MenuSprite("MaskMap", lockMap, 0, 0)));

        // The buttons and texts that stay on the screen.
        GameObject ui = Obj("UI", null, 0, 0, -1);
        string[] top = { "ButtonHome", "ButtonSettings", "ButtonCredit", "ButtonOpenGem", "ButtonOpenExp", "ButtonRemoveAds", "ButtonLoginFb", "ButtonBoardFb" };
        string[] bottom = { "ButtonHero", "ButtonBoardUpgradeTower", "ButtonShop", "ButtonQuest", "ButtonGift", "ButtonWiki", "ButtonGetExp", "ButtonShowLeaderBoard", "ButtonFeedback" };
        Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();
        // Eight top buttons 2.2 apart from x = -8, so the last sits at 7.4. The nine bottom
        // buttons are 2 apart, ending at x = 8. Later lookups index this dictionary by these exact
        // strings; a name not listed here throws KeyNotFoundException.
        for (int i = 0; i < top.Length; i++) buttons[top[i]] = MenuButton(top[i], ui, -8 + 2.2f * i, 4.4f);
        for (int i = 0; i < bottom.Length; i++) buttons[bottom[i]] = MenuButton(bottom[i], ui, -8 + 2f * i, -4.4f);
        TextMesh textGems = MenuText("TextGems", ui, -3, 3.6f), textExp = MenuText("TextExp", ui, 0, 3.6f), textStar = MenuText("TextStar", ui, 3, 3.6f);
        // Makes an instance of UIMenuManager's nested NameButton class, each label a TextMesh
        // child of its own button. The instance is stored later as UIMenuManager's nameButton.
        object nameButton = MenuNew(typeof(UIMenuManager), "NameButton",
            ("buttonQuest", MenuText("NameButtonQuest", buttons["ButtonQuest"])), ("buttonShop", MenuText("NameButtonShop", buttons["ButtonShop"])),
            ("buttonHero", MenuText("NameButtonHero", buttons["ButtonHero"])), ("buttonTower", MenuText("NameButtonTower", buttons["ButtonBoardUpgradeTower"])),
            ("buttonGift", MenuText("NameButtonGift", buttons["ButtonGift"])), ("buttonGetExp", MenuText("NameButtonGetExp", buttons["ButtonGetExp"])),
            ("buttonLeaderBoard", MenuText("NameButtonLeaderBoard", buttons["ButtonShowLeaderBoard"])), ("buttonFb", MenuText("NameButtonFb", buttons["ButtonLoginFb"])),
            ("buttonFeedback", MenuText("NameButtonFeedback", buttons["ButtonFeedback"])));
        GameObject notification = Obj("Notification", ui, 0, 2);
        Add<EffectManager>(notification);
        MenuText("TextNotification", notification).text = "No internet connection";
        // The notification text is set once here and starts hidden.
        notification.SetActive(false);

        // The boards, in front of the map; each blocks the taps behind it.
        GameObject boardHero = MenuBoard("BoardHero", -3);
        GameObject buttonSkill = MenuButton("ButtonSkill", boardHero, -2, 0), buttonUpgradeSkill = MenuButton("ButtonUpgradeSkillHero", boardHero, 2, -2);
        GameObject buttonBuyHero = MenuButton("ButtonBuyHero", boardHero, 2, -3);
        GameObject scrollHero = Obj("ScrollViewHero", boardHero, 0, 2);
        // The bound and content are both 14 × 2, with the content at x = 0.
        MenuScroll(scrollHero, new Vector2(14, 2), new Vector2(14, 2), 0);
        Add<ScrollView>(scrollHero, ("type", ScrollView.TypeScroll.horizoltal), ("lockBound", true));
        Add<BoardUpgradeHero>(boardHero, ("textGem", Tmp("TextGemBoardHero", boardHero, "", 6, 4)));

        GameObject boardSelectHero = MenuBoard("BoardSelectHero", -3);
        // The pop-up sits at z -5, in front of the select-hero board at -3.
        GameObject popUp = MenuBoard("PopUpSelectHero", -5);
        GameObject chooseLevel = Obj("ChooseLevel", boardSelectHero, 0, 1.5f);
        LevelMapManager[] levelMaps = new LevelMapManager[3];
        for (int i = 0; i < 3; i++)
        {
            // i = 0, 1, 2 cast to TypeLevel; the tile's name uses the enum member's name.
            LevelMapManager.TypeLevel level = (LevelMapManager.TypeLevel)i;
            GameObject tile = MenuButton("Level" + level, chooseLevel, -2 + 2 * i, 0);
            levelMaps[i] = Add<LevelMapManager>(tile, ("lockObj", MenuSprite("Lock", tile, 0, 0)), ("unlockObj", MenuSprite("Unlock", tile, 0, 0)),
                ("boderChooseLevelMap", MenuSprite("Border", tile, 0, 0)), ("typeLevel", level));
        }
        SpriteRenderer[] avatarHeroes = new SpriteRenderer[3];
        TextMeshPro[] nameHeroes = new TextMeshPro[3];
        for (int i = 0; i < 3; i++)
        {
            avatarHeroes[i] = MenuSprite("AvatarHero" + (i + 1), boardSelectHero, -2 + 2 * i, -0.5f).GetComponent<SpriteRenderer>();
            nameHeroes[i] = Tmp("NameHero" + (i + 1), boardSelectHero, "", -2 + 2 * i, -1.3f);
        }
        GameObject buttonOpenPopUpHero = MenuButton("ButtonOpenPopUpHero", boardSelectHero, 4.5f, -0.5f);
        GameObject buttonPlayGame = MenuButton("ButtonPlayGame", boardSelectHero, 0, -3.5f);
        // popUpSelectHero starts null, because the pop-up's component needs this BoardSelectHero
        // first; Set fills it once the pop-up exists.
        Add<BoardSelectHero>(boardSelectHero, ("boardUpgradeHero", boardHero), ("popUpSelectHero", null),
            ("buttonOpenPopUpHero", buttonOpenPopUpHero), ("buttonPlay", buttonPlayGame),
            ("buttonExit", MenuButton("ButtonExitSelectHero", boardSelectHero, 7.5f, 4)), ("textMap", Tmp("TextMapSelect", boardSelectHero, "", 0, 3.5f)),
            ("chooseLevel", chooseLevel), ("levelMaps", levelMaps), ("avatarHeroes", avatarHeroes), ("nameHeroes", nameHeroes));

        // The hero pop-up: the owned heroes in a scrolling row, the team's slots below.
        GameObject scrollHeroSelect = Obj("ScrollHeroSelect", popUp, 0, 1.5f);
        MenuScroll(scrollHeroSelect, new Vector2(14, 2), new Vector2(14, 2), 0);
        Add<ScrollView>(scrollHeroSelect, ("type", ScrollView.TypeScroll.horizoltal), ("lockBound", true));
        GameObject heroItemSource = MenuHeroItem("HeroItemSource", popUp, 0, 0);
        // The template item stays inactive and goes to PopUpSelectHero as heroItemSource.
        heroItemSource.SetActive(false);
        HeroItemSelect[] slots = new HeroItemSelect[3];
        // Three team slots at y = -2 and x = -2, 0, 2. GetComponent finds the HeroItemSelect that
        // MenuHeroItem added.
        for (int i = 0; i < 3; i++) slots[i] = MenuHeroItem("SlotHero" + (i + 1), popUp, -2 + 2 * i, -2).GetComponent<HeroItemSelect>();
        GameObject buttonExitPopUp = MenuButton("ButtonExitPopUpHero", popUp, 7.5f, 4);
        // parentItem is the View Port child that MenuScroll created under the scrolling row.
        PopUpSelectHero popUpSelectHero = Add<PopUpSelectHero>(popUp, ("boardSelectHero", boardSelectHero.GetComponent<BoardSelectHero>()),
            ("heroItemSource", heroItemSource), ("parentItem", scrollHeroSelect.transform.Find("View Port")),
            ("textNameBoard", Tmp("TextNamePopUpHero", popUp, "", 0, 3.5f)), ("allHeroItemSelected", slots), ("buttonExit", buttonExitPopUp));
        Set(boardSelectHero.GetComponent<BoardSelectHero>(), ("popUpSelectHero", popUpSelectHero));

        GameObject boardUpgradeTower = MenuBoard("BoardUpgradeTower", -3);
        GameObject buttonTowerProperty = MenuButton("ButtonTowerProperty", boardUpgradeTower, -4, 0);
        GameObject buttonTowerUpgrade = MenuButton("ButtonUpgradeTower", boardUpgradeTower, 2, -3);
        GameObject buttonDone = MenuButton("ButtonDone", boardUpgradeTower, 6, -3);
        GameObject boardShop = MenuBoard("BoardShop", -3);
        GameObject[] shops = new GameObject[4];
        for (int i = 0; i < 4; i++) shops[i] = Obj("Shop" + (i + 1), boardShop);
        Add<BoardShop>(boardShop, ("shops", shops));
        GameObject boardGetExp = MenuBoard("BoardGetExp", -3);
        Add<MyGame.BoardGetExp>(boardGetExp);
        // The exit button goes on the BoardManager that MenuBoard put on the board, through
        // GetComponent.
        Set(boardGetExp.GetComponent<BoardManager>(), ("buttonExit", MenuButton("ButtonExitGetExp", boardGetExp, 7.5f, 4)));
        GameObject boardQuest = MenuBoard("BoardQuest", -3);
        // The quest board starts with an empty quest list.
        Add<BoardQuest.BoardQuest>(boardQuest, ("itemQuests", new ItemQuest[0]));
        GameObject boardRemovalAds = MenuBoard("BoardRemovalAds", -3);
        Add<MyGame.BoardRemovalAds>(boardRemovalAds, ("buttonOpenBoard", buttons["ButtonRemoveAds"]));
        Set(boardRemovalAds.GetComponent<BoardManager>(), ("buttonExit", MenuButton("ButtonExitRemoveAds", boardRemovalAds, 7.5f, 4)));
        GameObject boardGetGift = MenuBoard("BoardGetGift", -3), boardSettings = MenuBoard("BoardSettings", -3), boardInfo = MenuBoard("BoardInfo", -3),
            boardWiki = MenuBoard("BoardWiki", -3), boardFeedback = MenuBoard("BoardFeedback", -3), boardFacebook = MenuBoard("BoardFacebook", -3);

        MenuBoards(boardHero, boardUpgradeTower); // MenuBoards.cs
        // z -8 puts the confirm board in front of every other board (at -3 and -5).
        GameObject boardConfirm = MenuBoard("BoardConfirm", -8);
        Add<BoardConfirm>(boardConfirm, ("textNotice", Tmp("TextNoticeConfirm", boardConfirm, "", 0, 1)),
            ("buttonYes", MenuButton("ButtonYes", boardConfirm, -2, -2)), ("buttonNo", MenuButton("ButtonNo", boardConfirm, 2, -2)));
        // Both helpers get the boards while they are still active; the loop below switches them
        // off afterwards.
        MenuShop(ui, buttons, textGems, boardShop, boardGetGift, boardConfirm.GetComponent<BoardConfirm>());
        MenuInfo(boardQuest, boardWiki, boardFacebook, boardConfirm.GetComponent<BoardConfirm>(), boardSettings, boardInfo, boardFeedback);

        // Fifteen boards. The same array goes to UIMenuManager as "board".
        GameObject[] boards = { boardHero, boardSelectHero, popUp, boardUpgradeTower, boardShop, boardGetExp, boardGetGift, boardSettings,
            boardQuest, boardInfo, boardWiki, boardRemovalAds, boardFeedback, boardFacebook, boardConfirm };
        foreach (GameObject board in boards) board.SetActive(false);

        Add<UIMenuManager>(Obj("UIMenuManager"), ("boardHero", boardHero), ("boardSelectHero", boardSelectHero), ("boardUpgradeTower", boardUpgradeTower),
            ("boardShop", boardShop), ("boardGetExp", boardGetExp), ("boardGetGift", boardGetGift), ("boardSettings", boardSettings),
            ("boardQuest", boardQuest), ("notification", notification), ("boardInfo", boardInfo), ("boardWiki", boardWiki),
            ("boardRemovalAds", boardRemovalAds), ("boardFeedback", boardFeedback), ("boardFacebook", boardFacebook),
            ("boardConfirm", boardConfirm.GetComponent<BoardConfirm>()), ("textGems", textGems), ("textExp", textExp), ("textStar", textStar),
            ("board", boards), ("scrollMap", scrollMap.GetComponent<ScrollView>()), ("boundMap", boundMap), ("nameButton", nameButton));

        // The menu tutorial: a dimmed background and a hand over the one button left to tap.
        GameObject hand = Obj("HandTutorial", null, 0, 0, -12);
        Add<HandTutorial>(hand, ("avatar", hand.AddComponent<SpriteRenderer>()), ("sprites", new[] { Sprite.Blank("HandUp"), Sprite.Blank("HandDown") }));
        hand.SetActive(false);
        // The dimmed background is at z -11, one unit behind the hand at -12.
        GameObject backGround = MenuSprite("BackGroundHint", null, 0, 0, -11);
        backGround.SetActive(false);
        Add<HintTutorial>(Obj("HintTutorial"), ("handTutorial", hand.GetComponent<HandTutorial>()), ("backGround", backGround));
        // The select-hero board takes every owned item along (BoardSelectHero.Play) and has no item
        // choice, so the tutorial's select-item step points at its Play button.
        Add<TutorialMenu>(Obj("TutorialMenu"), ("buttonBoardUpgradeHero", buttons["ButtonHero"]), ("buttonBuyHero", buttonBuyHero),
            ("buttonSelectMap1", markers[0]), ("buttonOpenBoardHero", buttonOpenPopUpHero), ("scrollViewHero", scrollHero.GetComponent<ScrollView>()),
            ("scrollViewMap", scrollMap.GetComponent<ScrollView>()), ("boardUpgradeHero", boardHero.GetComponent<BoardUpgradeHero>()),
            ("cameraView", camera), ("cameraUI", camera), ("scrollHeroSelect", scrollHeroSelect.GetComponent<ScrollView>()),
            ("buttonExitPopupHero", buttonExitPopUp), ("buttonSelectItem", buttonPlayGame), ("buttonPlayGame", buttonPlayGame),
            ("buttonOpenTowerUpgrade", buttons["ButtonBoardUpgradeTower"]), ("buttonTowerProperty", buttonTowerProperty),
            ("buttonTowerUpgrade", buttonTowerUpgrade), ("buttonDone", buttonDone), ("buttonShop", buttons["ButtonShop"]),
            ("buttonSkill", buttonSkill), ("buttonUpgradeSkillHero", buttonUpgradeSkill));

        // The door: it opens when the scene starts, and closes before the next scene loads.
        GameObject loading = Obj("Loading", null, 0, 0, -15);
        // OpenLoading fires its sound at 0.2 s. CloseLoading fires two sounds at 0.2 s and 0.7 s,
        // and Load at 1 s, the clip's end, so the next scene loads only once the door is shut.
        Add<Animator>(loading, ("m_Controller", new RuntimeAnimatorController(
            new AnimationClip("OpenLoading", 1f).AddEvent(0.2f, "PlaySoundOpenDoor"),
            new AnimationClip("CloseLoading", 1f).AddEvent(0.2f, "PlaySoundSword").AddEvent(0.7f, "PlaySoundCloseDoor").AddEvent(1f, "Load"))));
        Add<Loading>(loading, ("textLoading", Obj("TextLoading", loading).AddComponent<TextMesh>()));
    }

    // A map marker: its number, stars, the current-map target, and the sprites of each state.
    static GameObject MenuMarker(GameObject parent, int countMap, float x)
    {
        GameObject marker = MenuButton("Map" + countMap, parent, x, 0);
        marker.AddComponent<Animator>();
        GameObject starParent = Obj("Stars", marker, 0, -0.7f);
        GameObject[] stars = new GameObject[5];
        // Five stars spaced 0.3 apart, from x = -0.6 to 0.6.
        for (int i = 0; i < 5; i++) stars[i] = MenuSprite("Star" + (i + 1), starParent, -0.6f + 0.3f * i, 0);
        GameObject bottom = MenuSprite("Bottom", marker, 0, 0);
        bottom.AddComponent<EffectGlow>();
        Add<TargetChooseMap>(marker, ("countMap", countMap), ("allStarObj", stars), ("starParent", starParent),
            ("target", MenuSprite("Target", marker, 0, 1)), ("anim", marker.AddComponent<Animation>()),
            ("bottomObj", bottom.GetComponent<SpriteRenderer>()), ("bodyObj", MenuSprite("Body", marker, 0, 0).GetComponent<SpriteRenderer>()),
            ("textMap", MenuText("TextMap", marker)), ("textMapShadow", MenuText("TextMapShadow", marker)),
            ("bottomUnlock", Sprite.Blank("BottomUnlock")), ("bottomCurrent", Sprite.Blank("BottomCurrent")), ("bottomLock", Sprite.Blank("BottomLock")),
            ("bodyUnlock1", Sprite.Blank("BodyUnlock1")), ("bodyUnlock2", Sprite.Blank("BodyUnlock2")), ("bodyCurrent", Sprite.Blank("BodyCurrent")),
            ("bodyLock", Sprite.Blank("BodyLock")), ("bodyUnlockQuest2", Sprite.Blank("BodyUnlockQuest2")));
        return marker;
    }

    // A hero of the pop-up (a list item or a team slot): avatar, name, and the mask of a taken hero.
    static GameObject MenuHeroItem(string name, GameObject parent, float x, float y)
    {
        GameObject item = MenuButton(name, parent, x, y);
        Add<HeroItemSelect>(item, ("avatar", MenuSprite("Avatar", item, 0, 0).GetComponent<SpriteRenderer>()),
            ("textName", Tmp("TextName", item, "", 0, -0.7f)), ("maskHide", MenuSprite("MaskHide", item, 0, 0)));
        // Open and Hide are set through the component's properties after Add has filled its
        // fields, so both start false.
        item.GetComponent<HeroItemSelect>().Open = false;
        item.GetComponent<HeroItemSelect>().Hide = false;
        return item;
    }

    // The children that ValnoTec.ScrollView finds by name: the bound, the view port and its content.
    static GameObject MenuScroll(GameObject scroll, Vector2 bound, Vector2 content, float contentX)
    {
        // The bound image is scaled to the given size and returned to the caller.
        GameObject boundImage = MenuSprite("BoundImage", scroll, 0, 0);
        boundImage.transform.localScale = new Vector3(bound.x, bound.y, 1);
        // The content picture goes under a new "View Port" child at z 1, offset to contentX.
        GameObject contentImage = MenuSprite("Content", Obj("View Port", scroll), contentX, 0, 1);
        contentImage.transform.localScale = new Vector3(content.x, content.y, 1);
        return boundImage;
    }

    // A board: closed, in front of the map at depth z, with a background that takes the taps.
    static GameObject MenuBoard(string name, float z)
    {
        GameObject board = Obj(name, null, 0, 0, z);
        board.AddComponent<BoardManager>();
        // The collider covers 17.78 × 10, the size of the map's bound, so the board takes taps
        // over that whole area.
        board.AddComponent<BoxCollider2D>().size = new Vector2(17.78f, 10f);
        return board;
    }

    static GameObject MenuButton(string name, GameObject parent, float x, float y)
    {
        // z -0.5 puts the button in front of its parent; its collider is 1.6 × 0.8.
        GameObject button = Obj(name, parent, x, y, -0.5f);
        button.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 0.8f);
        return button;
    }

    static GameObject MenuSprite(string name, GameObject parent, float x, float y, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        // The sprite takes the same name as the object.
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(name);
        return go;
    }

    static TextMesh MenuText(string name, GameObject parent, float x = 0, float y = 0)
    {
        return Obj(name, parent, x, y).AddComponent<TextMesh>();
    }

    // An instance of a serialized class nested in a component, with its fields set.
    static object MenuNew(Type owner, string nested, params (string field, object value)[] fields)
    {
        // Searching both public and non-public finds the nested type whatever its access, and
        // passing true lets Activator use a non-public parameterless constructor. If no nested
        // type has that name, GetNestedType returns null and CreateInstance throws
        // ArgumentNullException.
        object value = Activator.CreateInstance(owner.GetNestedType(nested, BindingFlags.NonPublic | BindingFlags.Public), true);
        Set(value, fields);
        return value;
    }
}
