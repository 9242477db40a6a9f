/*
 * Builds the first tutorial level in code, in dependency order. Shared battle prefabs come first,
 * then a world camera and a UI camera. Next come the map with its slots, road and flags, the hero
 * loaded from Resources, and the worm. The tower bar, the win board and the hero slot follow, then
 * the talk boxes and popups. ObjectManager and Tutorials1Manager are added near the end and
 * receive references to all of these. TutorialHeroSlot links the hero and his HeroManager both
 * ways. The loading door must be built under the UI before LoadTutorial looks it up by name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The tutorial level that map 1 loads, run by Tutorials1Manager: a map with one road and four
    // tower slots (shown when the towers are offered), the archer hero and the four flags he is sent
    // to, the sea worm beside flag 4, the tower bar, the "NextWave" button, the hand, the talk boxes
    // and the win board. The map's animator plays "Tutorial1Action" (the ground shakes, stones rise
    // and fly); the win board's stars sparkle as they appear.
    static void Tutorial1()
    {
        // Runs first; enemyPrefabs, which ObjectManager receives at the end, is read only after
        // this call.
        BattlePrefabs();
        GameObject screen = Obj("Screen");
        Camera cameraView = Obj("CameraView", screen, 0, 0, -10).AddComponent<Camera>();
        // The tag lets Camera.main find this camera.
        cameraView.tag = "MainCamera";
        cameraView.orthographicSize = 3.5f;
        G_Camera gCamera = Add<G_Camera>(cameraView.gameObject, ("zoomInMax", 2f));
        // The UI sits 100 units above the map with its own camera. Depth 1 makes cameraUI render
        // after cameraView, which has the default depth 0, so the UI draws over the map.
        GameObject ui = Obj("UI", null, 0, 100);
        Camera cameraUI = Obj("CameraUI", ui, 0, 0, -10).AddComponent<Camera>();
        cameraUI.depth = 1;

        Vector2[] slots = { new Vector2(-0.5f, -0.7f), new Vector2(-3, -1.2f), new Vector2(2.5f, -0.9f), new Vector2(4.5f, -2.6f) };
        // A single road of five points running left to right, from x -7.5 to 7.5.
        Vector2[] road = { new Vector2(-7.5f, -2.8f), new Vector2(-3, -2.4f), new Vector2(0, -1.8f), new Vector2(3, -2.1f), new Vector2(7.5f, -1.5f) };
        GameObject map = Map("Tutorial1", slots, new[] { road }, new Vector2[0][]);
        BoxCollider2D box = map.transform.Find("Background").gameObject.AddComponent<BoxCollider2D>();
        // The slot objects are the children of AllFortress, in child order; they stay hidden until
        // the tutorial offers the towers.
        GameObject[] pointFlags = map.transform.Find("AllFortress").Cast<Transform>().Select(t => t.gameObject).ToArray();
        foreach (GameObject slot in pointFlags) slot.SetActive(false);
        // Tutorial1Action lasts 3 s: CameraAction fires at 0 s, the three StoneUp events at 0.5, 1
        // and 1.5 s, and StoneFly at 2.5 s.
        Animator mapAnimator = Add<Animator>(map, ("m_Controller", new RuntimeAnimatorController(new AnimationClip("Tutorial1Idle", 1f, loop: true),
            new AnimationClip("Tutorial1Action", 3f).AddEvent(0f, "CameraAction").AddEvent(0.5f, "StoneUp1").AddEvent(1f, "StoneUp2")
                .AddEvent(1.5f, "StoneUp3").AddEvent(2.5f, "StoneFly"))));
        Add<MapTutorials1>(map, ("gcamera", gCamera));
        Add<StoneTutorial>(map);
        // Each flag's z equals its y, as for the hero (y 2, z 2) and the worm (y 1.2, z 1.2). Flag
        // 1 at y 1.8 gets z 1.8, and flag 4 at y 0.5 gets z 0.5, nearer the camera at z -10.
        Transform[] flags = new[] { new Vector2(-4, 1.8f), new Vector2(-1.5f, 1.2f), new Vector2(0.5f, 0.8f), new Vector2(2.5f, 0.5f) }
            .Select((p, i) => Art("PointFlag" + (i + 1), map, p.x, p.y, p.y).transform).ToArray();

        // Instantiate appends "(Clone)" to the object's name; the next line restores a plain name.
        Hero hero = Object.Instantiate(Resources.Load<GameObject>("Hero/HeroArrow"), new Vector3(-6, 2, 2), Quaternion.identity).GetComponent<Hero>();
        hero.name = "HeroArrow";
        Worm worm = Enemy<Worm>("Worm", EnemyBase.TypeEnemy.worm, Skeleton(new[] { "appear", "up", "idle", "attack1", "die" }),
            ("appear", "appear"), ("stateUp", "up"), ("bulletSource", Bullet<BulletBasicCannon>("BulletWorm")), ("sizeBody", 0.6f));
        worm.transform.position = new Vector3(3.5f, 1.2f, 1.2f);
        // The worm's attack position is 1.5 units above it.
        Set(worm, ("positionAttack", Obj("PositionAttack", worm.gameObject, 0, 1.5f).transform));
        GameObject heroDirection = Obj("HeroDirection", null, 0, 0, 4.5f);
        GameObject line = Art("Line", heroDirection);
        Add<HeroDirection>(heroDirection, ("line", line), ("lineSpr", line.GetComponentInChildren<SpriteRenderer>()),
            ("circleSpr", Art("Circle", heroDirection).GetComponentInChildren<SpriteRenderer>()));
        heroDirection.SetActive(false);

        // The tower bar (locked until the towers are offered) and the hero's slot.
        GameObject towerBar = Obj("TowerBar", ui, 0, -4.3f);
        // Ordered soldier, cannon, magic, arrow, so button i gets towerSources[i].
        GameObject[] towerSources = { SoldierTower(), CannonTower(), MagicTower(), ArrowTower() };
        AdditionFortressManager[] towers = Enumerable.Range(0, 4).Select(i =>
        {
            // Button x is -2.25 + 1.5i, which gives -2.25, -0.75, 0.75 and 2.25, centred on the
            // bar.
            GameObject tower = Button("Tower" + (i + 1), towerBar, -2.25f + 1.5f * i, 0);
            return Add<AdditionFortressManager>(tower, ("spriteRenderer", tower.GetComponent<SpriteRenderer>()),
                ("textCost", Text("TextCost", tower, 0, -0.5f)), ("lockObject", Art("Lock", tower, 0, 0, -0.1f)), ("fortressSource", towerSources[i]));
        }).ToArray();
        // WinBoard also returns the hero end-game board; TutorialHeroSlot fills row 0 of it.
        BoardWin boardWin = WinBoard(ui, out GameObject boardInfoHeroEndGame);
        HeroManager heroManager = TutorialHeroSlot(ui, boardInfoHeroEndGame, hero);
        Set(boardWin, ("heroManager", new[] { heroManager }));
        // Every child of the win board whose name starts with "Star" gets a hidden StarEffect and
        // a 0.3 s StarAppear clip. The clip fires OnEffect at its end, and StarEvent holds the
        // effect.
        foreach (Transform star in boardWin.transform.Cast<Transform>().Where(t => t.name.StartsWith("Star")))
        {
            GameObject effect = Art("StarEffect", star.gameObject, 0, 0, -0.1f);
            effect.SetActive(false);
            Add<Animator>(star.gameObject, ("m_Controller", new RuntimeAnimatorController(new AnimationClip("StarAppear", 0.3f).AddEvent(0.3f, "OnEffect"))));
            Add<StarEvent>(star.gameObject, ("starEffect", effect));
        }

        GameObject nextWave = Button("NextWave", ui, 0, 0, -1);
        Add<ButtonNextWave>(nextWave, ("fill", Obj("Fill", nextWave).AddComponent<Image>()), ("waveSelect", Art("WaveSelect", nextWave)));
        nextWave.SetActive(false);
        GameObject hand = Art("HandTutorial", null, 0, 0, -40);
        Add<HandTutorial>(hand, ("avatar", hand.GetComponentInChildren<SpriteRenderer>()),
            ("sprites", new[] { Sprite.Blank("Hand"), Sprite.Blank("HandDown") }));
        hand.SetActive(false);
        GameObject heroTalk = Art("HeroTalk", null, 0, 0, -20);
        GameObject heroTextTalk = Art("HeroTextTalk", ui, -4, -2.5f, -4);
        GameObject bossTextTalk = Art("BossTextTalk", ui, 4, 2.5f, -4);
        TMPro.TextMeshPro heroText = Tmp("TextHeroTalk", heroTextTalk), bossText = Tmp("TextBossTalk", bossTextTalk);
        foreach (GameObject hidden in new[] { heroTalk, heroTextTalk, bossTextTalk }) hidden.SetActive(false);

        GameObject textPop = Obj("TextPop", null, 0, 0, -35);
        Add<TextPop>(textPop, ("textMesh", textPop.AddComponent<TextMesh>()), ("icon", Art("Icon", textPop).GetComponentInChildren<SpriteRenderer>()));
        textPop.SetActive(false);
        // Besides the enemy prefabs, both cameras and shared effects, ObjectManager gets a mask
        // containing only the UI layer.
        Add<ObjectManager>(Obj("ObjectManager"), ("allEnemy", enemyPrefabs), ("cameraView", cameraView), ("cameraUI", cameraUI), ("screen", screen),
            ("textPop", textPop.GetComponent<TextPop>()), ("spriteBonusMoney", Sprite.Blank("BonusMoney")), ("effectCritSource", Effect("EffectCrit")),
            ("effectStunSource", Effect("EffectStun")), ("effectBurnSource", Effect("EffectBurn")), ("heroApearEffect", Effect("HeroApearEffect")),
            ("effectUpgradeSource", Effect("EffectUpgrade")), ("shockWaveObjSource", Effect("ShockWave")), ("layerUI", (LayerMask)LayerMask.GetMask("UI")));

        // popUp holds the win board and the hero end-game board; UI holds the tower bar and the
        // hero slot.
        Add<Tutorials1Manager>(Obj("Tutorials1Manager"), ("mapAnimator", mapAnimator), ("cameraView", cameraView), ("cameraUI", cameraUI),
            ("screen", screen), ("handTutorial", hand.GetComponent<HandTutorial>()), ("popUp", new[] { boardWin.gameObject, boardInfoHeroEndGame }),
            ("UI", new[] { towerBar, heroManager.gameObject }), ("hero", hero), ("heroDirection", heroDirection.GetComponent<HeroDirection>()),
            ("worm", worm), ("flag1", flags[0]), ("flag2", flags[1]), ("flag3", flags[2]), ("flag4", flags[3]), ("pointFlags", pointFlags),
            ("additionFortressManagers", towers), ("heroManager", heroManager), ("buttonNextWave", nextWave.GetComponent<ButtonNextWave>()),
            ("boardWin", boardWin), ("objectHeroTalk", heroTalk), ("objectHeroTextTalk", heroTextTalk), ("objectHeroText", heroText),
            ("objectBossTextTalk", bossTextTalk), ("objectBossText", bossText), ("box", box));

        // This must run before the next line. Transform.Find returns null when ui has no child
        // named "Loading", and reading gameObject from null would then throw.
        LoadingDoor(ui);
        Add<LoadTutorial>(Obj("LoadTutorial"), ("loading", ui.transform.Find("Loading").gameObject));
    }

    // The tutorial hero's slot: his picture and blood bar, and his experience row on the board that
    // the win board's Home shows.
    static HeroManager TutorialHeroSlot(GameObject ui, GameObject boardInfoHeroEndGame, Hero hero)
    {
        // The slot sits at the bottom left of the UI, with a collider so it can be touched.
        GameObject slot = Obj("HeroSlot1", ui, -7.8f, -4.3f, -0.5f);
        slot.AddComponent<BoxCollider2D>();
        GameObject bar = Obj("BloodBar", slot, 0, -0.55f, -0.1f);
        bar.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("BloodBarHero");
        GameObject skill = Button("SkillHero1", slot, 0, 1.1f);
        // Row 0 of the end-game board, since the tutorial has only one hero.
        PropertiesHeroEndGame properties = HeroEndGameRow(boardInfoHeroEndGame, 0);
        SpriteRenderer avatar = Obj("Avatar", slot).AddComponent<SpriteRenderer>();
        avatar.sprite = Resources.Load<Sprite>("Hero/AvatarHeroArrow");
        HeroManager heroManager = Add<HeroManager>(slot, ("avatar", avatar), ("bloodBar", bar), ("textCountReborn", Text("TextCountReborn", slot, 0, 0)),
            ("mask", Obj("Mask", skill, 0, 0, -0.05f).AddComponent<Image>()), ("skillHero", skill), ("propertiesHeroEndGame", properties), ("hero", hero.gameObject));
        // This completes the two-way link: HeroManager holds the hero's object, and the hero holds
        // its manager.
        Set(hero, ("heroManager", heroManager));
        return heroManager;
    }
}
