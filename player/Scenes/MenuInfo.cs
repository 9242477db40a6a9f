/*
 * Fills the quest, wiki, Facebook, settings, credits and feedback boards. Each part first builds
 * child objects with Obj, MenuButton, MenuSprite, Tmp and MenuText. It then attaches the board's
 * behaviour with Add, passing those children as named field values, or fills fields on a board's
 * existing BoardManager with Set. Every child must therefore exist before the Add or Set that
 * names it. The wiki's tip list and tower list share one array of four tower models, both indexed
 * by the same i.
 */
using BoardWiki;
using Spine.Unity;
using TMPro;
using UnityEngine;

public static partial class Scenes
{
    // The contents of the menu's quest, wiki, Facebook, settings, credits and feedback boards.
    static void MenuInfo(GameObject boardQuest, GameObject boardWiki, GameObject boardFacebook, BoardConfirm boardConfirm,
        GameObject boardSettings, GameObject boardInfo, GameObject boardFeedback)
    {
        // The quests: a row for each DataItemQuest asset, with its progress, gems, Go and Claim.
        string[] quests = { "Quest2", "Quest4", "Quest5" };
        // The array follows the quest names. The bonusGems array handed to BoardQuest below has
        // three values, as many as there are names here.
        ItemQuest[] itemQuests = new ItemQuest[quests.Length];
        for (int i = 0; i < quests.Length; i++)
        {
            // Rows step down 1.8 from y = 2, so Quest2 sits at 2, Quest4 at 0.2 and Quest5 at
            // -1.6. All sit at z -0.5.
            GameObject row = Obj(quests[i], boardQuest, 0, 2 - 1.8f * i, -0.5f);
            // Go and Claim are both built at the same spot (5.5, 0).
            GameObject buttonGo = MenuButton("ButtonGo", row, 5.5f, 0), buttonClaim = MenuButton("ButtonClaim", row, 5.5f, 0);
            // Each row loads its asset from DataItemQuest/ plus the row's name, so every name in
            // the list needs a matching asset there.
            itemQuests[i] = Add<ItemQuest>(row, ("dataItemQuest", Resources.Load<DataItemQuest>("DataItemQuest/" + quests[i])),
                ("avatar", MenuSprite("Avatar", row, -6.5f, 0).GetComponent<SpriteRenderer>()), ("nameQuest", Tmp("NameQuest", row, "", -2, 0.3f)),
                ("textCountQuest", Tmp("TextCountQuest", row, "", -2, -0.4f)), ("textGemsBonus", Tmp("TextGemsBonus", row, "", 3, 0)),
                ("buttonGo", buttonGo), ("buttonClaim", buttonClaim), ("boderClaim", MenuSprite("BoderClaim", row, 0, 0, 0.1f)),
                ("progessBar", MenuSprite("ProgressBar", row, -2, -0.4f, 0.1f)),
                ("nameButtonGo", Tmp("NameButtonGo", buttonGo)), ("nameButtonClaim", Tmp("NameButtonClaim", buttonClaim)));
        }
        // The three bonus values are 100, 30 and 30.
        Add<BoardQuest.BoardQuest>(boardQuest, ("itemQuests", itemQuests), ("bonusGems", new[] { 100, 30, 30 }));
        // The quest board's BoardManager already exists, so only its exit button is filled in
        // here.
        Set(boardQuest.GetComponent<BoardManager>(), ("buttonExit", MenuButton("ButtonExitQuest", boardQuest, 7.5f, 4)));

        // The wiki: the main tab's three buttons, each tab a list of entries then the entry shown.
        GameObject tabMain = Obj("TabMain", boardWiki), tabTip = Obj("TabGameTip", boardWiki), tabEnemy = Obj("TabEnemy", boardWiki), tabTower = Obj("TabTower", boardWiki);
        // The main tab's three buttons are spread at x = -4, 0 and 4.
        GameObject showTips = MenuButton("ButtonShowPlayTips", tabMain, -4, 0), showEnemy = MenuButton("ButtonShowEnemy", tabMain, 0, 0),
            showTower = MenuButton("ButtonShowTower", tabMain, 4, 0);
        Add<BoardWiki.BoardWiki>(boardWiki, ("buttonTotal", MenuNew(typeof(BoardWiki.BoardWiki), "ButtonTotal", ("buttonExit", MenuButton("ButtonExitWiki", boardWiki, 7.5f, 4)),
                ("buttonShowPlayTips", showTips), ("buttonShowEnemy", showEnemy), ("buttonShowTower", showTower), ("buttonShowMain", MenuButton("ButtonShowMain", boardWiki, -7.5f, 4)))),
            ("allTab", MenuNew(typeof(BoardWiki.BoardWiki), "AllTab", ("tabMain", tabMain), ("tabGameTip", tabTip), ("tabEnemy", tabEnemy), ("tabTower", tabTower))),
            ("mask", MenuSprite("MaskWiki", boardWiki, 0, 0, -2).GetComponent<SpriteRenderer>()),
            ("textNameTabTips", Tmp("TextNameTabTips", showTips)), ("textNameEnemy", Tmp("TextNameEnemy", showEnemy)), ("textNameTower", Tmp("TextNameTower", showTower)));
        // The four models are built once and shared. Tip i and tower row i both get models[i], so
        // neither list can grow past four without more models.
        GameObject[] models = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            string name = "Model" + (FortressItem.TypeFortress)i;
            // name is declared inside the loop, so each lambda passes Art its own model name
            // rather than the last one.
            models[i] = Host.Prefab(null, () => Art(name));
        }

        // There are four tips, one per model.
        TipInfoItem[] tips = new TipInfoItem[4]; // the tips of textInfoTips
        for (int i = 0; i < tips.Length; i++)
        {
            // Tip rows step down 1.2 from y = 2.5, giving 2.5, 1.3, 0.1 and -1.1.
            GameObject item = MenuButton("WikiTip" + (i + 1), tabTip, -5, 2.5f - 1.2f * i);
            MenuSprite("Icon", item, -0.5f, 0);
            Tmp("TextName", item);
            tips[i] = Add<TipInfoItem>(item, ("index", i), ("towerSource", models[i]));
        }
        GameObject tipInfo = Obj("TipInfo", tabTip, 2, 0);
        Add<TipWiki>(tipInfo, ("towerTransform", Obj("TowerTip", tipInfo, -2, 1).transform), ("nameText", Tmp("NameTip", tipInfo, "", 2, 2.5f)),
            ("desciption", Tmp("DescriptionTip", tipInfo, "", 2, 0)), ("title", Tmp("TitleTip", tipInfo, "", 0, 4)), ("tipInfoItemDefault", tips[0]),
            ("mask", MenuSprite("MaskTip", tipInfo, 0, 0, -1).GetComponent<SpriteRenderer>()));

        // The enemies of the battle, four a row inside the list's bound.
        GameObject bound = MenuSprite("BoundEnemy", tabEnemy, -5, 1, 1);
        // The bound sprite is scaled to 4.4 so it covers the enemy grid.
        bound.transform.localScale = new Vector3(4.4f, 4.4f, 1);
        // There is one wiki entry per enemyPrefabs entry.
        EnemyInfoItem[] enemies = new EnemyInfoItem[enemyPrefabs.Length];
        for (int i = 0; i < enemies.Length; i++)
        {
            // The grid holds four per row. i % 4 picks the column, one unit apart from x = -6.5,
            // and the integer i / 4 picks the row, one unit down from 2.5. For example, i = 5 sits
            // at (-5.5, 1.5).
            GameObject item = MenuButton("WikiEnemy" + (i + 1), tabEnemy, -6.5f + i % 4, 2.5f - i / 4);
            // The collider is 0.9 square, inside the one-unit spacing, so neighbouring items don't
            // overlap.
            item.GetComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
            enemies[i] = Add<EnemyInfoItem>(item, ("enemy", enemyPrefabs[i]), ("avatarLock", MenuSprite("AvatarLock", item, 0, 0)), ("avatar", MenuSprite("Avatar", item, 0, 0)));
        }
        GameObject enemyInfo = Obj("EnemyInfo", tabEnemy, 2, 0);
        Add<EnemiesWiki>(enemyInfo, ("skeletonAnimation", Obj("SkeletonEnemy", enemyInfo, -2, 1).AddComponent<SkeletonAnimation>()),
            ("nameText", Tmp("NameEnemy", enemyInfo, "", 2, 2.5f)), ("desciption", Tmp("DescriptionEnemy", enemyInfo, "", 2, 1)),
            ("title", Tmp("TitleEnemy", enemyInfo, "", 0, 4)), ("damage", Tmp("DamageEnemy", enemyInfo, "", 2, -1)), ("healthy", Tmp("HealthyEnemy", enemyInfo, "", 2, -1.6f)),
            ("speedMove", Tmp("SpeedMoveEnemy", enemyInfo, "", 2, -2.2f)), ("speedAttack", Tmp("SpeedAttackEnemy", enemyInfo, "", 2, -2.8f)),
            ("sprBound", bound.GetComponent<SpriteRenderer>()), ("enemyInfoItemDefault", enemies[0]));

        // The names follow the TypeFortress order, since entry i gets (TypeFortress)i and
        // models[i].
        string[] towers = { "Soldier Tower", "Cannon Tower", "Magic Tower", "Archer Tower" };
        TowerInfoItem[] towerItems = new TowerInfoItem[towers.Length];
        for (int i = 0; i < towers.Length; i++)
            towerItems[i] = Add<TowerInfoItem>(MenuButton("WikiTower" + (i + 1), tabTower, -5, 2.5f - 1.2f * i), ("typeTower", (FortressItem.TypeFortress)i),
                ("index", i), ("nameType", towers[i]), ("towerSource", models[i]));
        GameObject towerInfo = Obj("TowerInfo", tabTower, 2, 0);
        Add<TowerWiki>(towerInfo, ("towerTransform", Obj("TowerShow", towerInfo, -2, 1).transform), ("nameText", Tmp("NameTower", towerInfo, "", 2, 2.5f)),
            ("desciption", Tmp("DescriptionTower", towerInfo, "", 2, 1)), ("title", Tmp("TitleTower", towerInfo, "", 0, 4)),
            ("damage", Tmp("DamageTower", towerInfo, "", 2, -1)), ("speedAttack", Tmp("SpeedAttackTower", towerInfo, "", 2, -1.6f)),
            ("towerInfoItemDefault", towerItems[0]), ("mask", MenuSprite("MaskTower", towerInfo, 0, 0, -1).GetComponent<SpriteRenderer>()));
        // These three tabs are hidden here, so only the main tab shows at first.
        foreach (GameObject tab in new[] { tabTip, tabEnemy, tabTower }) tab.SetActive(false);

        // Facebook: the player's row, the friends' rows (copies of a hidden one) over a background
        // that grows with them, log out and exit.
        GameObject friends = Obj("Friends", boardFacebook, 0, 1.4f), friendSource = MenuUser("InfoFriend", friends, 0, 0);
        // The template friend row is hidden; it is handed to BoardUserFacebook as
        // infoFriendDisplayGameObjectSource.
        friendSource.SetActive(false);
        // MenuUser returns the row, and its InfoUserDisplay is read back with GetComponent.
        Add<BoardUserFacebook>(boardFacebook, ("infoPlayerDisplay", MenuUser("InfoPlayer", boardFacebook, -4, 3.5f).GetComponent<InfoUserDisplay>()),
            ("infoFriendDisplayGameObjectSource", friendSource), ("boardConfirm", boardConfirm),
            ("content", MenuSprite("Content", boardFacebook, 0, -0.4f, 0.2f).transform), ("buttonLogOut", MenuButton("ButtonLogOut", boardFacebook, 4, 3.5f)),
            ("buttonExit", MenuButton("ButtonExitFacebook", boardFacebook, 7.5f, 4)));

        // Settings, credits (the version) and feedback: boards that open and close.
        Set(boardSettings.GetComponent<BoardManager>(), ("buttonExit", MenuButton("ButtonExitSettings", boardSettings, 7.5f, 4)));
        // Like the settings board, the credits board only needs its exit button set.
        Set(boardInfo.GetComponent<BoardManager>(), ("buttonExit", MenuButton("ButtonExitInfo", boardInfo, 7.5f, 4)));
        // VersionPopup goes on the credits text object itself.
        Add<VersionPopup>(MenuText("TextVersion", boardInfo, 0, -3).gameObject);
        Set(boardFeedback.GetComponent<BoardManager>(), ("buttonExit", MenuButton("ButtonExitFeedback", boardFeedback, 7.5f, 4)));
    }

    // A row of the Facebook board: avatar and name.
    static GameObject MenuUser(string name, GameObject parent, float x, float y)
    {
        // The row's avatar sits at its origin, with the name 1.5 to its right.
        GameObject row = Obj(name, parent, x, y);
        Add<InfoUserDisplay>(row, ("avatar", MenuSprite("Avatar", row, 0, 0).GetComponent<SpriteRenderer>()), ("textName", Tmp("TextName", row, "", 1.5f, 0)));
        return row;
    }
}
