/*
 * Drives the menu's hero board and tower upgrade board through taps, then checks both the saved
 * data and the texts on screen. Each test enters through MenuTest.Enter with a map and a star
 * list, so the menu tutorials are already marked done. It then taps named objects and asserts on
 * DataGame, DataHero and the displayed texts. The first hero test reaches the board from an empty
 * place in the team list, and the other two reach it from the hero button. The tower test ends
 * with two wrap checks of the DownLine string extension.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuBoardsTest
{
    /// <summary>
    /// GameObject.Find returns only active objects, so false means the object is either absent or
    /// inactive.
    /// </summary>
    static bool Active(string name) { return GameObject.Find(name) != null; }

    /// <summary>
    /// Keeps only objects named HeroItem, which leaves out the team slots such as SlotHero1 that
    /// carry the same component; FindObjectsOfType also skips inactive objects.
    /// </summary>
    static HeroItemSelect[] Listed() { return Object.FindObjectsOfType<HeroItemSelect>().Where(h => h.name == "HeroItem").ToArray(); }

    [Fact]
    public void HeroBoardBuysAHeroWithEnoughGemsOnlyAndTheTeamListOffersIt()
    {
        // 5000 gems covers the Mage at 4000 and leaves 1000 for the refused second purchase below.
        MenuTest.Enter(3, new[] { 3, 3 }, () => DataGame.Gems = 5000);
        Play.Tap("Map3");
        Play.Tap("ButtonOpenPopUpHero");
        // Lets one frame pass after the team popup opens, before its entries are searched.
        Host.Step();
        Host.Tap(Listed().First(h => !h.Open).gameObject); // an empty place of the team list opens the hero board
        Assert.Equal("5000", Scenes.Text("TextGemBoardHero"));
        Play.Tap("HeroMagic");
        Assert.Equal("Mage", Scenes.Text("TextNameHero"));
        Assert.Equal("4000", Scenes.Text("TextCostHero"));
        Play.Tap("ButtonBuyHero");
        Assert.True(DataHero.IsBought(ArmyBase.TypeArmy.heroMagic));
        // 5000 - 4000 = 1000, and the save, the board's counter and the menu's gem counter all
        // show it.
        Assert.Equal(1000, DataGame.Gems);
        Assert.Equal("1000", Scenes.Text("TextGemBoardHero"));
        Assert.Equal("1000", Scenes.Text("TextGems"));
        // Once the hero is owned, its buy button is hidden.
        Assert.False(Active("ButtonBuyHero"));

        Play.Tap("HeroPurpleDemon");
        Play.Tap("ButtonBuyHero");
        // With 1000 gems the purple demon stays unbought and no gems are taken.
        Assert.False(DataHero.IsBought(ArmyBase.TypeArmy.heroPurpleDemon));
        Assert.Equal(1000, DataGame.Gems);

        Play.Tap("ButtonExitBoardHero");
        Assert.False(Active("BoardHero"));
        // After the board closes, the team list counts the Mage among its open entries.
        Assert.Contains(ArmyBase.TypeArmy.heroMagic, Listed().Where(h => h.Open).Select(h => h.typeHero));
    }

    [Fact]
    public void HeroBoardRaisesASkillOfAnOwnedHeroForItsExpCost()
    {
        // Exp 300 pays for two raises of skill 2: the first costs 80 and leaves 220, the second
        // leaves 60 (so it cost 160), and the third, priced 320, is refused.
        MenuTest.Enter(3, new[] { 3, 3 }, () => { DataGame.Exp = 300; DataHero.BuyHero(ArmyBase.TypeArmy.heroKnight); });
        Play.Tap("ButtonHero");
        Play.Tap("HeroKnight");
        Play.Tap("ButtonSkill2");
        Assert.Equal("80", Scenes.Text("TextCostSkill"));
        Play.Tap("ButtonUpgradeSkillHero");
        Play.Tap("ButtonUpgradeSkillHero");
        Play.Tap("ButtonUpgradeSkillHero"); // 320 more: too few left
        Assert.Equal(2, DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroKnight, DataHero.TypeSkill.skill2));
        Assert.Equal(60, DataGame.Exp);
        Assert.Equal("60", Scenes.Text("TextExp"));
        Assert.Equal("320", Scenes.Text("TextCostSkill"));
        Transform skill = GameObject.Find("ButtonSkill2").transform;
        // Five pips under the skill button show its level, so level 2 turns on the first two.
        Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(1, 5).Select(i => skill.Find("Pip" + i).gameObject.activeSelf));

        Play.Tap("HeroMagic"); // not owned: buy, no upgrade
        Assert.False(Active("ButtonUpgradeSkillHero"));
        // skill still refers to the same button, which now shows the unowned Mage with no pip on.
        Assert.False(skill.Find("Pip1").gameObject.activeSelf);
    }

    [Fact]
    public void MenuTutorialLeadsToBuyTheKnightAndGivesItsGemsOnce()
    {
        MenuTest.Enter(6, new[] { 5, 5, 5, 5, 5 });
        Play.Tap("ButtonHero");
        Host.Run(1);
        Play.Tap("HeroKnight");
        // The knight tap leaves 1500 gems, and buying the knight keeps the balance at 1500.
        Assert.Equal(1500, DataGame.Gems);
        Assert.Equal("1500", Scenes.Text("TextGemBoardHero"));
        Host.Run(1);
        Play.Tap("ButtonBuyHero");
        Assert.True(DataHero.IsBought(ArmyBase.TypeArmy.heroKnight));
        Assert.Equal(1500, DataGame.Gems);

        Scenes.Start("Menu");
        Host.Run(1.5f);
        Play.Tap("ButtonHero");
        Play.Tap("HeroKnight");
        // After the menu reloads, tapping the knight again still leaves 1500, so the gem grant
        // does not repeat.
        Assert.Equal(1500, DataGame.Gems);
    }

    [Fact]
    public void TowerBoardSpendsStarsOnLevelsFlashesWhenShortResetsAndCloses()
    {
        // 20 stars, with the cannon already at level 1, so the cannon button offers its next level
        // at 12 stars.
        MenuTest.Enter(4, new[] { 5, 5, 5 }, () => { DataGame.SetAllStar(20); DataGame.SetLevelTower(FortressItem.TypeFortress.fortressCannon, 1); });
        Play.Tap("ButtonBoardUpgradeTower");
        Assert.Equal("20", Scenes.Text("TextAllStar"));
        Play.Tap("ButtonTower2"); // the cannon: its next level
        Host.Run(0.1f);
        Assert.Equal("12", Scenes.Text("TextStarUpgrade"));
        Play.Tap("Soldier1");
        Host.Run(0.1f);
        Assert.Equal("8", Scenes.Text("TextStarUpgrade"));
        Assert.Equal("Bigger squad", Scenes.Text("TextTitleLevelTower"));
        Play.Tap("ButtonUpgradeTower");
        // 20 - 8 = 12 stars remain after the first soldier level.
        Assert.Equal(1, DataGame.GetLevelTower(FortressItem.TypeFortress.fortressSoldier));
        Assert.Equal(12, DataGame.GetAllStar());
        Assert.Equal("12", Scenes.Text("TextAllStar"));
        Host.Run(0.5f); // the choice moves on to level 2 (12 stars)
        Play.Tap("ButtonUpgradeTower");
        Assert.Equal(2, DataGame.GetLevelTower(FortressItem.TypeFortress.fortressSoldier));
        // The level 2 price of 12 takes the remaining 12 stars down to 0.
        Assert.Equal(0, DataGame.GetAllStar());
        Host.Run(0.5f);
        // With 0 stars the third buy is refused, and both star texts turn red.
        Play.Tap("ButtonUpgradeTower");
        Assert.Equal(2, DataGame.GetLevelTower(FortressItem.TypeFortress.fortressSoldier));
        Assert.Equal(Color.red, GameObject.Find("TextAllStar").GetComponent<TextMesh>().color);
        Assert.Equal(Color.red, GameObject.Find("TextStarUpgrade").GetComponent<TextMesh>().color);

        Play.Tap("ButtonReset");
        // Reset sets both towers back to level 0, after which the star total reads 15.
        Assert.Equal(15, DataGame.GetAllStar());
        Assert.Equal("15", Scenes.Text("TextAllStar"));
        Assert.Equal(0, DataGame.GetLevelTower(FortressItem.TypeFortress.fortressSoldier));
        Assert.Equal(0, DataGame.GetLevelTower(FortressItem.TypeFortress.fortressCannon));
        Play.Tap("ButtonDone");
        Assert.False(Active("BoardUpgradeTower"));

        // The info text's wrap breaks a word longer than a line at the line's end.
        Assert.Equal("Supercalifragilistic\nexpialidocious", "Supercalifragilisticexpialidocious".DownLine(20));
        // "Fire" ends at its space, and the space starts the second line, which holds 20
        // characters (the space and 19 letters) before the long word is cut.
        Assert.Equal("Fire\n supercalifragilisti\ncexpialidocious", "Fire supercalifragilisticexpialidocious".DownLine(20));
    }
}
