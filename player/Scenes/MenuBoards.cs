using TMPro;
using UnityEngine;

public static partial class Scenes
{
    // The contents of the menu's hero board and tower-upgrade board, around the buttons that
    // Menu() makes for the tutorial.
    static void MenuBoards(GameObject boardHero, GameObject boardUpgradeTower)
    {
        MenuBoardHero(boardHero);
        MenuBoardUpgradeTower(boardUpgradeTower);
    }

    // A hero item per hero in the scrolling row (index: its TypeArmy), four skills with five level
    // pips each (the first is the tutorial's ButtonSkill), the chosen hero's name, the exp it lacks
    // for its next level, the prices on Buy and Upgrade, and an exit.
    static void MenuBoardHero(GameObject boardHero)
    {
        boardHero.transform.localPosition = new Vector3(0, 0, -6); // in front of the hero pop-up, which opens it too
        GameObject viewPort = boardHero.transform.Find("ScrollViewHero/View Port").gameObject;
        foreach (InfoHeroUpgrade info in Resources.LoadAll<InfoHeroUpgrade>("InfoHeroUpgrade"))
        {
            GameObject item = MenuButton(info.name, viewPort, -5.4f + 1.8f * (int)info.typeArmy, 0);
            MenuSprite("Avatar", item, 0, 0).GetComponent<SpriteRenderer>().sprite = info.avatar;
            Tmp("TextName", item, info.nameHero, 0, -0.6f);
            Add<BoardUpgradeHero.HeroItem>(item, ("index", (int)info.typeArmy));
        }
        SkillHeroUpgrade[] skills = new SkillHeroUpgrade[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject skill = i == 0 ? boardHero.transform.Find("ButtonSkill").gameObject : MenuButton("ButtonSkill" + (i + 1), boardHero, -2 + 2 * i, 0);
            GameObject[] pips = new GameObject[5];
            for (int j = 0; j < 5; j++) pips[j] = MenuSprite("Pip" + (j + 1), skill, -0.6f + 0.3f * j, -0.6f);
            skills[i] = Add<SkillHeroUpgrade>(skill, ("levelObject", pips), ("icon", MenuSprite("Icon", skill, 0, 0).GetComponent<SpriteRenderer>()),
                ("typeSkill", (DataHero.TypeSkill)i));
        }
        Add<BoardUpgradeHero>(boardHero, ("textNameHero", Tmp("TextNameHero", boardHero, "", -5, -1.5f)),
            ("textExpHero", Tmp("TextExpHero", boardHero, "", -5, -2.5f)),
            ("textCostHero", Tmp("TextCostHero", boardHero.transform.Find("ButtonBuyHero").gameObject)),
            ("textCostSkill", Tmp("TextCostSkill", boardHero.transform.Find("ButtonUpgradeSkillHero").gameObject)),
            ("buttonBuyHero", boardHero.transform.Find("ButtonBuyHero").gameObject),
            ("buttonUpgradeSkillHero", boardHero.transform.Find("ButtonUpgradeSkillHero").gameObject),
            ("buttonExit", MenuButton("ButtonExitBoardHero", boardHero, 7.5f, 4)), ("allSkillHeroUpgrade", skills));
    }

    // A row per tower type: its button (the soldier's is the tutorial's ButtonTowerProperty), three
    // level slots and the max-level mark; the chosen slot's info, the star total, Reset, and the
    // names of the board and of the Upgrade and Done buttons.
    static void MenuBoardUpgradeTower(GameObject board)
    {
        InfoTowerDisplay[] towers = new InfoTowerDisplay[4];
        for (int i = 0; i < 4; i++)
        {
            FortressItem.TypeFortress type = (FortressItem.TypeFortress)i;
            string name = type.ToString().Substring("fortress".Length);
            GameObject tower = Obj("Tower" + name, board, -5, 3 - 1.5f * i);
            GameObject buttonTower = i == 0 ? board.transform.Find("ButtonTowerProperty").gameObject : MenuButton("ButtonTower" + (i + 1), tower, 0, 0);
            buttonTower.transform.SetParent(tower.transform, false);
            buttonTower.transform.localPosition = new Vector3(-2, 0, -0.5f);
            InfoLevelTower[] levels = new InfoLevelTower[3];
            for (int j = 0; j < 3; j++)
            {
                GameObject slot = MenuButton(name + (j + 1), tower, 2 * j, 0);
                levels[j] = Add<InfoLevelTower>(slot, ("icon", MenuSprite("Icon", slot, 0, 0).GetComponent<SpriteRenderer>()),
                    ("stateUpgradedObj", MenuSprite("Upgraded", slot, 0, 0)), ("stateCanUpgradeObj", MenuSprite("CanUpgrade", slot, 0, 0)),
                    ("stateCannotUpgradeObj", MenuSprite("CannotUpgrade", slot, 0, 0)));
            }
            towers[i] = Add<InfoTowerDisplay>(tower, ("typeTower", type), ("allInfoLevelTower", levels),
                ("maxLevel", MenuSprite("MaxLevel", tower, 5.5f, 0)), ("buttonTower", buttonTower));
        }
        GameObject effect = MenuSprite("EffectUpgrade", board, 0, 0);
        effect.SetActive(false);
        Add<BoardUpgradeTower>(board, ("allInfoTowerDisplay", towers),
            ("buttonTotal", MenuNew(typeof(BoardUpgradeTower), "ButtonTotal", ("buttonUpgradeTower", board.transform.Find("ButtonUpgradeTower").gameObject),
                ("buttonReset", MenuButton("ButtonReset", board, -2, -4)), ("buttonDone", board.transform.Find("ButtonDone").gameObject))),
            ("infoDisplayLevelTower", MenuNew(typeof(BoardUpgradeTower), "InfoDisplayLevelTower",
                ("icon", MenuSprite("IconLevelTower", board, 4, 2).GetComponent<SpriteRenderer>()), ("textStarUpgrade", MenuText("TextStarUpgrade", board, 4, -1.5f)),
                ("titleText", MenuText("TextTitleLevelTower", board, 4, 1)), ("infoText", MenuText("TextInfoLevelTower", board, 4, 0)))),
            ("levelDefalt", towers[0].allInfoLevelTower[0].gameObject), ("stateChoose", MenuSprite("StateChoose", board, 0, 0)), ("effect", effect),
            ("textAllStar", MenuText("TextAllStar", board, 6, 4)),
            ("nameTotal", MenuNew(typeof(BoardUpgradeTower), "NameTotal", ("nameBoard", Tmp("TextNameBoardTower", board, "", 0, 4.3f)),
                ("buttonUpgrade", MenuText("NameButtonUpgrade", board.transform.Find("ButtonUpgradeTower").gameObject)),
                ("buttonDone", MenuText("NameButtonDone", board.transform.Find("ButtonDone").gameObject)))));
    }
}
