/*
 * Checks heroes in the map 5 battle. Battle puts the team into gameSetup, seeds Random, lets the
 * caller write saved values and runs 8 seconds. Helpers turn world points into screen points
 * through the battle camera, tap or drag there, read child texts, and step frames until a
 * condition holds or an enemy stands in the open field. Tests cover saved stats, moving heroes by
 * drag, rivals and their reach, death and rebirth, each skill and its cooldown, experience saved
 * after a win, and the info board.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HeroesTest
{
    // Map 5 (Easy unless told) with the given team (saved values written first); waits until the heroes stand at their flags.
    static void Battle(ArmyBase.TypeArmy[] team, System.Action save = null, LevelMapManager.TypeLevel typeLevel = LevelMapManager.TypeLevel.Easy)
    {
        GameManager.gameSetup = new GameManager.GameSetup { mapIndex = 5, typeLevel = typeLevel,
            towerOpen = new[] { true, true, true, true }, listTypeHero = team.ToList() };
        Play.Start("GamePlay");
        // Seeded before the 8-second run so the battle's random rolls repeat from run to run.
        Random.InitState(1);
        // Runs after Play.Start and before Host.Run, so saved values are written before any battle
        // frame is stepped.
        save?.Invoke();
        Host.Run(8);
    }

    static Hero HeroOf(ArmyBase.TypeArmy type) { return Object.FindObjectsOfType<Hero>().First(h => h.typeArmy == type); }

    /// <summary>
    /// The Vector3 screen point is narrowed to Vector2, which drops its depth.
    /// </summary>
    static Vector2 OnMap(Vector3 world) { return ObjectManager.instance.cameraView.WorldToScreenPoint(world); }

    /// <summary>
    /// A tap is a press, a frame, a release and another frame, so each input is seen on its own
    /// frame.
    /// </summary>
    static void TapMap(Vector3 world) { Host.Press(OnMap(world)); Host.Step(); Host.Release(); Host.Step(); }

    /// <summary>
    /// Reads the TextMesh on a named child of a named object, such as a slot's rebirth countdown.
    /// </summary>
    static string Text(string parent, string name) { return GameObject.Find(parent).transform.Find(name).GetComponent<TextMesh>().text; }

    // Runs frames until the condition holds (at most a minute of game time).
    static void Until(System.Func<bool> condition)
    {
        // 3600 frames is the minute at 60 frames per second. The assert fails the test if the
        // condition never held.
        for (int frame = 0; frame < 60 * 60 && !condition(); frame++) Host.Step();
        Assert.True(condition());
    }

    // Runs until an enemy walks the middle of the map, clear of the bars.
    static EnemyBase EnemyInField()
    {
        System.Func<EnemyBase> find = () => Object.FindObjectsOfType<EnemyBase>().FirstOrDefault(e => e.active && e.transform.position.x > -3 && e.transform.position.y > -2.5f);
        Until(() => find() != null);
        return find();
    }

    [Fact]
    public void TheTeamComesWithTheStatsOfItsSavedLevel()
    {
        // The knight's experience is set to 229 before the battle; a later test gives 229 as the
        // start of level 2. The board must show 3360 hp and 960 damage for the knight, and 700 and
        // 400 for the archer, whose saved experience is left as it is.
        Battle(new[] { ArmyBase.TypeArmy.heroArrow, ArmyBase.TypeArmy.heroKnight }, () => DataHero.SetExpAcc(ArmyBase.TypeArmy.heroKnight, 229));
        Assert.True(HeroOf(ArmyBase.TypeArmy.heroArrow).active && HeroOf(ArmyBase.TypeArmy.heroKnight).active);
        Play.Tap("HeroSlot2");
        Assert.Equal(("Knight", "3360", "960"), (Scenes.Text("TextName"), Scenes.Text("TextHp"), Scenes.Text("TextDamage")));
        Play.Tap("HeroSlot1");
        Assert.Equal(("Fairos Archer", "700", "400"), (Scenes.Text("TextName"), Scenes.Text("TextHp"), Scenes.Text("TextDamage")));
    }

    [Fact]
    public void ASelectedHeroShowsItsRangeAndBoardAndWalksRoundTheWallToWhereItIsSent()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroKnight });
        Hero hero = HeroOf(ArmyBase.TypeArmy.heroKnight);
        Play.Tap("HeroSlot1");
        // Selecting shows the hero's Ranger child. The drag below starts one unit left of the hero
        // and is released on the target.
        Assert.True(hero.transform.Find("Ranger").gameObject.activeSelf);
        Assert.Equal("Knight", Scenes.Text("TextName"));

        Vector3 target = new Vector3(-6, -0.5f);
        Host.Press(OnMap(hero.transform.position + new Vector3(-1, 0)));
        Host.Step();
        Host.MovePointer(OnMap(target));
        Host.Step();
        Host.Release();
        Bounds wall = GameObject.Find("Wall").GetComponent<Collider2D>().bounds;
        // For 600 frames, or 10 seconds, the hero's x-y position, taken at the wall's own z, must
        // never fall inside the wall's collider bounds. At the end the hero stands within 0.01 of
        // the target with its range and board hidden.
        for (int frame = 0; frame < 600; frame++)
        {
            Host.Step();
            Assert.False(wall.Contains(new Vector3(hero.transform.position.x, hero.transform.position.y, wall.center.z)));
        }
        Assert.True(Vector2.Distance(target, hero.transform.position) < 0.01f);
        Assert.False(hero.transform.Find("Ranger").gameObject.activeSelf);
        Assert.Null(GameObject.Find("BoardInfoHero"));
    }

    [Fact]
    public void AHeroSentFromWhereNoPathLeadsStaysAndTheGameGoesOn()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroKnight });
        Hero hero = HeroOf(ArmyBase.TypeArmy.heroKnight);
        hero.transform.position = GameObject.Find("Wall").transform.position; // inside the rock: no path leads out
        Host.Press(OnMap(hero.transform.position));
        Host.Step();
        Host.MovePointer(OnMap(new Vector3(0, 0)));
        Host.Step();
        Host.Release();
        Host.Run(1);
        Assert.Equal((-5f, -0.5f), (hero.transform.position.x, hero.transform.position.y));
    }

    [Fact]
    public void AHeroKeepsARivalThatItsRangeReachesOnlyWithTheRivalsBody()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroArrow });
        Hero hero = HeroOf(ArmyBase.TypeArmy.heroArrow);
        EnemyBase enemy = EnemyInField();
        // The enemy is frozen in place and given 1e6 hp, so it stays put and alive through the
        // check.
        enemy.FreezeMove(60);
        enemy.MaxHp = 1e6f;
        Play.Tap("HeroSlot1");
        // The hero is sent to a point its attack distance plus half the enemy's body away from the
        // enemy's centre, so only the body is within reach. The hero must pick the enemy as rival
        // and keep it for 300 frames.
        TapMap(enemy.transform.position + new Vector3(hero.distanceCheckAttack + enemy.sizeBody / 2, 0));
        Until(() => hero.rival == enemy.gameObject);
        for (int frame = 0; frame < 60 * 5; frame++, Host.Step()) Assert.Equal(enemy.gameObject, hero.rival);
    }

    [Fact]
    public void TheMagesBulletThatKillsItsRivalEarnsHimFiftyExperience()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroMagic });
        Hero hero = HeroOf(ArmyBase.TypeArmy.heroMagic);
        EnemyBase enemy = EnemyInField();
        enemy.FreezeMove(60);
        Play.Tap("HeroSlot1");
        TapMap(enemy.transform.position + new Vector3(hero.transform.position.x < enemy.transform.position.x ? -1.2f : 1.2f, 0)); // in his range, clear of his orbs
        Until(() => hero.rival == enemy.gameObject);
        // With the rival at 1 hp the next hit kills it, and the mage's saved experience must rise
        // by exactly 50.
        enemy.Hp = 1;
        int exp = DataHero.GetExpAcc(ArmyBase.TypeArmy.heroMagic);
        Until(() => !enemy.active);
        Assert.Equal(exp + 50, DataHero.GetExpAcc(ArmyBase.TypeArmy.heroMagic));
    }

    [Fact]
    public void HeroesAndEnemiesHurtEachOtherAndADeadHeroComesBackAfterFifteenSeconds()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroArrow });
        Hero hero = HeroOf(ArmyBase.TypeArmy.heroArrow);
        Play.Tap("HeroSlot1");
        TapMap(new Vector3(0.5f, -0.3f));
        Until(() => hero.rival != null);
        CharacterBase enemy = hero.rival.GetComponent<CharacterBase>();
        bool enemyHurt = false;
        // The loop runs until the hero dies or a minute passes. enemyHurt stays true once the
        // rival has lost any hp.
        for (int frame = 0; frame < 60 * 60 && hero.active; frame++, Host.Step())
        {
            enemyHurt |= enemy.Hp < enemy.MaxHp;
            if (enemyHurt) hero.Hp = Mathf.Min(hero.Hp, 1); // worn down once it has struck: the next blow kills it
        }
        Assert.True(enemyHurt);
        Assert.False(hero.active);
        // The dead hero's slot shows "15". At 14.5 seconds the hero is still down; by 15.5 it is
        // back at full hp with an empty countdown.
        Assert.Equal("15", Text("HeroSlot1", "TextCountReborn"));
        Host.Run(14.5f);
        Assert.False(hero.active);
        Host.Run(1);
        Assert.True(hero.active);
        Assert.Equal(hero.MaxHp, hero.Hp);
        Assert.Equal("", Text("HeroSlot1", "TextCountReborn"));
    }

    [Fact]
    public void AnEnemyWhoseRivalStandsBeyondItsReachWalksOnOnceTheRivalFalls()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroKnight });
        Hero hero = HeroOf(ArmyBase.TypeArmy.heroKnight);
        Play.Tap("HeroSlot1");
        TapMap(new Vector3(0.5f, -0.3f));
        Enemy enemy = null;
        Until(() =>
        {
            foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) e.ranger = 0.3f; // it reaches less far than it looks (0.6)
            // The assignment inside the condition keeps the first enemy whose rival is the hero.
            return (enemy = Object.FindObjectsOfType<Enemy>().FirstOrDefault(e => e.rival == hero.gameObject)) != null;
        });
        // The hero is killed with a full-MaxHp hit. Within 4 seconds the enemy must drop the
        // rival, stay active and leave the spot where it stood.
        hero.Hit(hero.MaxHp);
        Vector3 stopped = enemy.transform.position;
        Host.Run(4);
        Assert.True(enemy.active && enemy.rival == null && enemy.transform.position != stopped);
    }

    [Theory]
    [InlineData(ArmyBase.TypeArmy.heroArrow)]
    [InlineData(ArmyBase.TypeArmy.heroKnight)]
    [InlineData(ArmyBase.TypeArmy.heroMagic)]
    [InlineData(ArmyBase.TypeArmy.heroPurpleDemon)]
    [InlineData(ArmyBase.TypeArmy.heroAntelope)]
    [InlineData(ArmyBase.TypeArmy.heroPig)]
    public void EachSkillActsThenItsButtonCoolsDownForTheHerosTimeSkill(ArmyBase.TypeArmy type)
    {
        Battle(new[] { type });
        Hero hero = HeroOf(type);
        Play.Tap("HeroSlot1");
        TapMap(new Vector3(5, 2.5f)); // out of the enemies' way
        EnemyBase enemy = EnemyInField();
        Vector3 from = enemy.transform.position;
        Play.Tap("SkillHero1");
        TapMap(enemy.transform.position + (enemy.transform.position - from) * 45); // where it walks in 1.5 s
        Host.Run(3);
        // The antelope's skill must show a Shield child, and the pig's must scale it to 1.5 with
        // damage 3600. Every other skill must have hurt the enemy.
        switch (type)
        {
            case ArmyBase.TypeArmy.heroAntelope: Assert.True(hero.transform.Find("Shield").gameObject.activeSelf); break;
            case ArmyBase.TypeArmy.heroPig: Assert.Equal((1.5f, 3600), (hero.transform.localScale.x, Mathf.RoundToInt(hero.damage))); break;
            default: Assert.True(enemy.Hp < enemy.MaxHp); break;
        }
        // The button's Image fill drops by 1 / timeSkill each second, checked to 0.0001. For a
        // 20-second cooldown that is 0.05 per second.
        Image mask = GameObject.Find("SkillHero1").GetComponentInChildren<Image>();
        float before = mask.fillAmount;
        Host.Run(1);
        Assert.Equal(1 / DataArmy.GetInfo(type).timeSkill, before - mask.fillAmount, 0.0001);
    }

    [Fact]
    public void TheScreenScrollsAgainAfterTheDragonsShakeThoughAHeroWasHeldWhenItFell()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroArrow });
        Hero hero = HeroOf(ArmyBase.TypeArmy.heroArrow);
        EnemyBase enemy = EnemyInField();
        Play.Tap("SkillHero1");
        TapMap(enemy.transform.position);
        // Waits until ControlHero holds no selected skill. The pointer then holds the hero's body
        // while the skill lands, and a second after release scrolling must be allowed.
        Until(() => ControlHero.Instance.SkillHero == null);
        Host.Press(OnMap(hero.GetBodyPosition())); // holds the hero
        Until(() => enemy.Hp < enemy.MaxHp);
        Host.Release();
        Host.Run(1);
        Assert.True(GameManager.instance.CanScrollScreen);
    }

    [Fact]
    public void TheNecromancersSkillHurtsEachEnemyInHisRangeThenWaitsForItsCooldown()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroNecromancer }, null, LevelMapManager.TypeLevel.Hard);
        Hero hero = HeroOf(ArmyBase.TypeArmy.heroNecromancer);
        // Counts enemies at full hp within the hero's ranger; the test waits until exactly two
        // stand there.
        System.Func<EnemyBase[]> near = () => Object.FindObjectsOfType<EnemyBase>().Where(e => e.Hp == e.MaxHp && Vector2.Distance(e.transform.position, hero.transform.position) < hero.ranger).ToArray();
        Until(() => near().Length == 2);
        EnemyBase[] enemies = near();
        Play.Tap("SkillHero1");
        Host.Run(1);
        // At skill4 level 0 each takes damage × (2 + 0) / 2 × arrXDamageSkill[0] (1).
        Assert.All(enemies, e => Assert.Equal(e.MaxHp - hero.damage, e.Hp));
        // A second tap during the cooldown must start no animation on track 4 and leave the slot's
        // skill inactive.
        Play.Tap("SkillHero1");
        Assert.Null(hero.skeletonAnimation.AnimationState.GetCurrent(4));
        Assert.False(hero.heroManager.ActiveSkill);
    }

    [Fact]
    public void AfterAWinHomeShowsAndSavesEachHerosExperienceItsLevelRisesAndTheBoardLeadsToTheMenu()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroArrow, ArmyBase.TypeArmy.heroKnight }, () =>
        {
            DataHero.SetExpAcc(ArmyBase.TypeArmy.heroKnight, 100);
            DataGame.SetMapCurrent(5);
        });
        // Plays in one-second steps, up to 300, while the waves come by themselves until the win
        // board shows.
        for (int second = 0; second < 300 && GameObject.Find("BoardWin") == null; second++) Host.Run(1);
        Assert.NotNull(GameObject.Find("BoardWin"));
        // expHeroAcc on the knight's slot, HeroSlot2, is the experience this battle earned.
        int gain = GameObject.Find("HeroSlot2").GetComponent<HeroManager>().expHeroAcc;
        Assert.True(gain > 0);
        Host.Run(5);
        Play.Tap("ButtonHome");
        Host.Run(8);
        Assert.Equal(("Fairos Archer", "Knight"), (Text("PropertiesHero1", "TextNameHero"), Text("PropertiesHero2", "TextNameHero")));
        // The knight's level 1 starts at 101 and level 2 at 229.
        Assert.Equal(("1", (100 + gain - 101) + "/128"), (Text("PropertiesHero2", "TextCountLevel"), Text("PropertiesHero2", "TextCountExp")));
        // For example, with a gain of 50 the knight holds 150 and shows "49/128", since 150 - 101
        // = 49 and 229 - 101 = 128.
        Assert.Equal(100 + gain, DataHero.GetExpAcc(ArmyBase.TypeArmy.heroKnight));
        Assert.Equal(1, DataArmy.GetLevel(ArmyBase.TypeArmy.heroKnight));

        // ButtonContinue leads to the Menu. One step later, the menu's star text must match map
        // 5's saved stars with time scale 1.
        Play.Tap("ButtonContinue");
        Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu");
        Host.Step();
        Assert.True(DataGame.GetStar(4) > 0);
        Assert.Equal(("" + DataGame.GetStar(4), 1f), (Scenes.Text("TextStar"), Time.timeScale));
    }

    [Fact]
    public void TheInfoBoardShowsAttacksPerSecondWithTheirFraction()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroMagic });
        Play.Tap("HeroSlot1");
        // The attack speed text is given to two decimal places.
        Assert.Equal("0.71", Scenes.Text("TextSpeedAttack"));
    }

    [Fact]
    public void TheArchersSkill3FiresOnARollEqualToItsRatio()
    {
        Battle(new[] { ArmyBase.TypeArmy.heroArrow });
        Hero hero = HeroOf(ArmyBase.TypeArmy.heroArrow);
        // Waits until the archer has a rival more than half a unit away.
        Until(() => hero.rival != null && Vector3.Distance(hero.transform.position, hero.rival.transform.position) > 0.5f);
        int seed = 0;
        // Tries seeds from 0 upward until the first Random.Range(1, 101) roll equals the archer's
        // skill-3 ratio. It then reseeds, so the next roll repeats that value and PlayAttack must
        // start attack3 on track 1.
        for (Random.InitState(seed); Random.Range(1, 101) != DataBalance.GetRatioSkill3(ArmyBase.TypeArmy.heroArrow); Random.InitState(++seed)) { }
        Random.InitState(seed);
        hero.PlayAttack();
        Assert.Equal("attack3", hero.skeletonAnimation.AnimationState.GetCurrent(1).Animation.Name);
    }
}
