/*
 * Exercises the battle scene on maps 5, 6 and 7. Each test fills the static GameManager.gameSetup,
 * starts GamePlay and advances frames through Host, then reads the screen texts for lives, money,
 * waves and enemies still to spawn. Helpers find the next-wave button and the enemies on their
 * road, call a wave with two taps, and play map 5 through its three waves while letting a chosen
 * number of enemies leak. Tests change shared static state such as gameSetup and Time.timeScale,
 * and the assembly-level CollectionBehavior in BootTest keeps them from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GamePlayTest
{
    // Starts the battle as the menu does, with the level's setup filled.
    static void Start(int map, LevelMapManager.TypeLevel level)
    {
        // All four towerOpen flags are true, and typeLevel sets the starting lives, which the
        // first test checks as Hard 2, Normal 5 and Easy 20.
        GameManager.gameSetup = new GameManager.GameSetup { mapIndex = map, typeLevel = level, towerOpen = new[] { true, true, true, true } };
        Play.Start("GamePlay");
        // RunUntil counts one Step as a sixtieth of a second, so this tenth of a second is about
        // six frames before the test reads the screen.
        Host.Run(0.1f);
    }

    static bool RunUntil(Func<bool> done, float seconds)
    {
        // The bound is seconds times 60 frames, so 30 seconds allows up to 1800 steps. The
        // condition is checked before each step and once more at the end, so the caller learns
        // whether it held or timed out.
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
        return done();
    }

    static ButtonNextWave NextWave()
    {
        // Gives null while no button is shown, which callers use to wait for it or, in the lose
        // test, to check that no wave is offered.
        return UnityEngine.Object.FindObjectsOfType<ButtonNextWave>().FirstOrDefault();
    }

    // Waits for the next-wave button and calls the wave with two taps.
    static void CallWave()
    {
        Assert.True(RunUntil(() => NextWave() != null, 30));
        // The first tap only shows the coming wave: the button test sees "x3" and no enemies after
        // it. The second tap calls the wave. The button is looked up again for each tap.
        Host.Tap(NextWave().gameObject);
        Host.Tap(NextWave().gameObject);
    }

    static EnemyBase[] Walking()
    {
        // Only enemies that are active and have a head count as walking, so pooled or inactive
        // ones are left out.
        return UnityEngine.Object.FindObjectsOfType<EnemyBase>().Where(e => e.active && e.head != null).ToArray();
    }

    /// <summary>
    /// Lives and money are parsed from the on-screen texts, so the checks cover what the player
    /// sees.
    /// </summary>
    static int Lives { get { return int.Parse(Scenes.Text("TextHealthy")); } }
    static int Money { get { return int.Parse(Scenes.Text("TextMoney")); } }

    // Plays map 5 to its end: each wave called at once, its enemies killed as they come except the
    // first ones, which walk to the end of their road.
    static void PlayToTheEnd(int leaks)
    {
        HashSet<Action> walkers = new HashSet<Action>(); // an enemy is told by its onDie, new at each spawn
        // Map 5 has three waves. The spawn text below expects 3, 4 and 3 enemies.
        for (int wave = 1; wave <= 3; wave++)
        {
            CallWave();
            // The first number is how many enemies are still to spawn, so "0/4" on wave 2 means
            // all four have come out. The first test sees "2/3" with one enemy walking.
            string spawned = "0/" + (wave == 2 ? 4 : 3);
            RunUntil(() =>
            {
                foreach (EnemyBase enemy in Walking().Where(e => !walkers.Contains(e.onDie)))
                {
                    // The first `leaks` distinct enemies seen are spared and remembered. Every
                    // later one is killed at once with a hit of its full MaxHp. With leaks 2 on
                    // Easy, two enemies reach the end and 20 lives fall to 18.
                    if (walkers.Count < leaks) walkers.Add(enemy.onDie);
                    else enemy.Hit(enemy.MaxHp);
                }
                // A wave counts as done when nothing is left to spawn and every active enemy is a
                // spared walker, so the next wave is called while the leakers still walk.
                return Scenes.Text("TextCountEnemy") == spawned
                    && UnityEngine.Object.FindObjectsOfType<EnemyBase>().Where(e => e.active).All(e => walkers.Contains(e.onDie));
            }, 30);
        }
        // After the third wave the win board must appear within a minute. Then 3.5 seconds more
        // run before the caller inspects the board.
        Assert.True(RunUntil(() => GameObject.Find("BoardWin") != null, 60));
        Host.Run(3.5f);
    }

    [Fact]
    public void StartLoadsTheMapWithItsMoneyAndLivesAndTheFirstWaveComes()
    {
        // Each difficulty restarts map 5 and checks its own lives. Only the last run, Easy, goes
        // on to the wave checks below.
        foreach ((LevelMapManager.TypeLevel level, int lives) in new[] {
            (LevelMapManager.TypeLevel.Hard, 2), (LevelMapManager.TypeLevel.Normal, 5), (LevelMapManager.TypeLevel.Easy, 20) })
        {
            Start(5, level);
            Assert.NotNull(GameObject.Find("MAP5(Clone)"));
            Assert.Equal(DataBalance.GetMoney(5, level), Money);
            Assert.Equal(lives, Lives);
            Assert.Equal("Map 5", Scenes.Text("TextCountMap"));
        }
        // At the start the button is present and no enemy walks.
        Assert.NotNull(NextWave());
        Assert.Empty(Walking());
        // Left untouched, the first wave comes on its own within 31.5 seconds. By then one enemy
        // walks and two of three are still to spawn.
        Host.Run(31.5f);
        Assert.Equal("Wave 1/3", Scenes.Text("TextWave"));
        Assert.Equal("2/3", Scenes.Text("TextCountEnemy"));
        Assert.Single(Walking());
    }

    [Fact]
    public void TheCameraZoomsOutToItsSizeAtTheStartAndAStoppedShakeLeavesItAtRest()
    {
        GameManager.gameSetup = new GameManager.GameSetup { mapIndex = 5, towerOpen = new[] { true, true, true, true } };
        Play.Start("GamePlay");
        Camera camera = ObjectManager.instance.cameraView;
        camera.orthographicSize = 5; // a usual size, larger than the scene's 3.5
        // The size is set to 5 before any frame runs. After 4 seconds the camera must sit at that
        // size and screen scrolling must be allowed.
        Host.Run(4);
        Assert.Equal(5, camera.orthographicSize);
        Assert.True(GameManager.instance.CanScrollScreen);

        G_Camera shake = camera.GetComponent<G_Camera>();
        Vector3 rest = camera.transform.localPosition;
        bool ended = false;
        shake.Vibrate(1, 1);
        Host.Run(0.2f);
        // Stopping a shake partway must put the camera back at the position it held before
        // Vibrate.
        shake.StopVibrate();
        Assert.Equal(rest, camera.transform.localPosition);
        // Given a callback, a shake run for a full second must have called it and left the camera
        // at rest.
        shake.Vibrate(0.5f, 1, 0, () => ended = true);
        Host.Run(1);
        Assert.True(ended);
        Assert.Equal(rest, camera.transform.localPosition);
    }

    [Fact]
    public void EnemiesWalkTheirRoadOneAtTheEndTakesALifeAKilledOnePaysItsMoney()
    {
        Start(5, LevelMapManager.TypeLevel.Easy);
        CallWave();
        // After 1.5 seconds exactly one enemy walks. Four more seconds must carry it more than 2
        // units to the right.
        Host.Run(1.5f);
        EnemyBase first = Walking().Single();
        Vector3 start = first.transform.position;
        Host.Run(4);
        Assert.True(first.transform.position.x > start.x + 2);
        Assert.InRange(first.listPoint[0].x, -7.81f, -7.19f);

        int money = Money;
        EnemyBase second = Walking().First(e => e != first);
        // Killing the second enemy with a hit equal to its MaxHp must add exactly the enemy1 money
        // from DataEnemy to the money text.
        second.Hit(second.MaxHp);
        Assert.Equal(money + DataEnemy.GetInfo(EnemyBase.TypeEnemy.enemy1).money, Money);

        // The first enemy, left alone, reaches the end. Easy's 20 lives drop by one, the enemy is
        // deactivated, and it stands at its last waypoint's x to two decimal places.
        Assert.True(RunUntil(() => Lives < 20, 30));
        Assert.Equal(19, Lives);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(first.listPoint.Last().x, first.transform.position.x, 2);
    }

    [Fact]
    public void TheNextWaveButtonShowsTheWaveThenCallsItAndPaysTheTimeLeft()
    {
        Start(5, LevelMapManager.TypeLevel.Easy);
        int money = Money;
        // The first tap shows the wave's size without spawning. The second tap calls the wave, and
        // 1.5 seconds later the money has not changed.
        Host.Tap(NextWave().gameObject);
        Assert.Equal("x3", Scenes.Text("TextCount"));
        Assert.Empty(Walking());
        Host.Tap(NextWave().gameObject);
        Host.Run(1.5f);
        Assert.Equal("Wave 1/3", Scenes.Text("TextWave"));
        Assert.Equal(money, Money);

        Assert.True(RunUntil(() => Walking().Length == 3, 5));
        foreach (EnemyBase enemy in Walking()) enemy.Hit(enemy.MaxHp);
        money = Money;
        Assert.True(RunUntil(() => NextWave() != null, 10));
        // The test waits 5 seconds after the button shows, then calls wave 2 early. The first tap
        // hides the wave text, and the second pays 15 money.
        Host.Run(5);
        Host.Tap(NextWave().gameObject);
        Assert.Null(GameObject.Find("TextWave"));
        Host.Tap(NextWave().gameObject);
        Assert.Equal(money + 15, Money);
        Host.Run(0.5f);
        Assert.Equal("Wave 2/3", Scenes.Text("TextWave"));
    }

    [Fact]
    public void AnUntouchedWaveComesWhenItsButtonShowsItDue()
    {
        Start(5, LevelMapManager.TypeLevel.Easy);
        CallWave();
        Assert.True(RunUntil(() => Walking().Length == 3, 5));
        foreach (EnemyBase enemy in Walking()) enemy.Hit(enemy.MaxHp);
        Assert.True(RunUntil(() => NextWave() != null, 10));
        // The time the button appeared. Left untouched, wave 2 must start 20 seconds later;
        // precision 0 compares whole numbers.
        float shown = Time.time;
        Assert.True(RunUntil(() => Scenes.Text("TextWave") == "Wave 2/3", 60));
        Assert.Equal(20, Time.time - shown, 0);
    }

    [Fact]
    public void WinShowsTheStarsForTheLivesKeptSavesThemPaysTheBonusOnceAndGoesHome()
    {
        Start(5, LevelMapManager.TypeLevel.Easy);
        // Marks map 5 as the current map, so the win can advance it to 6 as checked below.
        DataGame.SetMapCurrent(5);
        PlayToTheEnd(leaks: 2);
        Assert.Equal(18, Lives);
        // Keeping 18 of 20 lives shows two stars, and the third star's object is absent.
        Assert.Equal(new[] { true, true, false }, new[] { "Star1", "Star2", "Star3" }.Select(s => GameObject.Find(s) != null));
        // Map 5's stars are stored at index 4. After the two-star win, stars total 2 and the
        // current map is 6.
        Assert.Equal((2, 2, 6), (DataGame.GetStar(4), DataGame.GetAllStar(), DataGame.GetMapCurrent()));

        // Two replays without leaks each earn the third star. Saved stars rise to 3, but gems 10,
        // exp 20 and one type1 item stay the same after the second replay. The "+10" text appears
        // only on the first replay.
        for (int replay = 1; replay <= 2; replay++)
        {
            GameManager played = GameManager.instance;
            Play.Tap("ButtonReplay");
            // A new GameManager.instance marks the reloaded scene. A tenth of a second more lets
            // the fresh battle start before lives are read.
            Assert.True(RunUntil(() => GameManager.instance != played, 3));
            Host.Run(0.1f);
            Assert.Equal(20, Lives);
            PlayToTheEnd(leaks: 0);
            Assert.NotNull(GameObject.Find("Star3"));
            Assert.Equal((3, 3, 6), (DataGame.GetStar(4), DataGame.GetAllStar(), DataGame.GetMapCurrent()));
            Assert.Equal((10, 20, 1), (DataGame.Gems, DataGame.Exp, DataGame.GetCountItem(ItemBase.TypeItem.type1)));
            Assert.Equal(replay == 1 ? "+10" : null, Scenes.Text("TextCount"));
        }

        // Going home must load the Menu scene with time scale back at 1.
        Play.Tap("ButtonHome");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 3));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LivesAtZeroStopTheWavesPauseAndShowTheLoseBoard()
    {
        Start(5, LevelMapManager.TypeLevel.Hard);
        CallWave();
        // On Hard, with 2 lives, the first wave's unhindered enemies bring lives to 0 within 40
        // seconds. This shows the lose board and sets time scale to 0.
        Assert.True(RunUntil(() => GameObject.Find("BoardLose") != null, 40));
        Assert.Equal(0, Lives);
        Assert.Equal(0, Time.timeScale);
        // With the walkers killed and the speed button tapped, 40 seconds more must bring no
        // next-wave button and no later wave.
        foreach (EnemyBase enemy in Walking()) enemy.Hit(enemy.MaxHp);
        Play.Tap("ButtonChangeSpeedGame");
        Host.Run(40);
        Assert.Null(NextWave());
        Assert.Equal("Wave 1/3", Scenes.Text("TextWave"));
    }

    [Fact]
    public void ALeakLargerThanTheLivesLeftLosesTheLevel()
    {
        Start(5, LevelMapManager.TypeLevel.Hard);
        CallWave();
        Assert.True(RunUntil(() => Walking().Length == 1, 3));
        EnemyBase big = Walking()[0];
        // The lone first enemy costs 3 lives at the road's end and every other enemy is killed, so
        // it is the only leak. With 2 lives on Hard, lives must read 0, not below.
        big.damageEndRoad = 3;
        Assert.True(RunUntil(() =>
        {
            foreach (EnemyBase enemy in Walking().Where(e => e != big)) enemy.Hit(enemy.MaxHp);
            return GameObject.Find("BoardLose") != null;
        }, 40));
        Assert.Equal(0, Lives);
    }

    [Fact]
    public void AnExtraLifeIsOfferedForALoadedVideoAtMostTwice()
    {
        Start(5, LevelMapManager.TypeLevel.Easy);
        CallWave();
        // On Easy, three leaks bring lives to 17. Six seconds later no extra-life button shows
        // while no video is loaded.
        Assert.True(RunUntil(() => Lives == 17, 40));
        Host.Run(6);
        Assert.Null(GameObject.Find("ButtonGetHealthy"));
        // Each loaded reward video shows the button within 5.5 seconds. The first two taps add one
        // life each, giving 18 and then 19, and a third loaded video brings no button.
        for (int video = 1; video <= 3; video++)
        {
            GoogleAds.instance.LoadRewardVideo();
            Host.Run(5.5f);
            if (video == 3) break;
            Play.Tap("ButtonGetHealthy");
            Assert.Equal(17 + video, Lives);
        }
        Assert.Null(GameObject.Find("ButtonGetHealthy"));
    }

    [Fact]
    public void PauseStopsAndResumesTimeSpeedSwitchesOneAndTwoLeaveGoesToTheMenu()
    {
        Start(5, LevelMapManager.TypeLevel.Easy);
        CallWave();
        Host.Run(2);
        EnemyBase enemy = Walking()[0];
        Play.Tap("ButtonPause");
        Vector3 position = enemy.transform.position;
        Host.Run(2);
        // While paused, time scale is 0 and the enemy stays still over 2 seconds of stepping.
        Assert.Equal((0f, position), (Time.timeScale, enemy.transform.position));
        Play.Tap("ButtonPause");
        Assert.Equal(1, Time.timeScale);
        Play.Tap("ButtonChangeSpeedGame");
        // The speed button toggles time scale between 1 and 2, and its sprite reads "Speed2" at
        // double speed.
        Assert.Equal((2f, "Speed2"), (Time.timeScale, GameObject.Find("ButtonChangeSpeedGame").GetComponent<SpriteRenderer>().sprite.name));
        Play.Tap("ButtonChangeSpeedGame");
        Assert.Equal(1, Time.timeScale);

        // Lives are forced to 0 before leaving. ButtonContinueHome must still restore time scale 1
        // and load the Menu.
        GameManager.instance.Healthy = 0;
        Play.Tap("ButtonContinueHome");
        Assert.Equal(1, Time.timeScale);
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 3));
    }

    [Fact]
    public void RewardCodeNineGivesTheNinthItem()
    {
        Start(5, LevelMapManager.TypeLevel.Normal);
        // On Normal, a win without leaks stores 4 at map 5's star index. The reward is one item of
        // index 8, shown as AvatarItem9, and no type1.
        PlayToTheEnd(leaks: 0);
        Assert.Equal(4, DataGame.GetStar(4));
        Assert.Equal(0, DataGame.GetCountItem(ItemBase.TypeItem.type1));
        Assert.Equal(1, DataGame.GetCountItem((ItemBase.TypeItem)8));
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<BonusObject>(), b => b.GetComponent<SpriteRenderer>().sprite?.name == "AvatarItem9");
    }

    [Fact]
    public void TheIcyBirdsIceBallFliesItsWholeReach()
    {
        Start(7, LevelMapManager.TypeLevel.Easy);
        // Waits up to 15 seconds on map 7 for the boss to throw an ice ball.
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<Icyball>() != null, 15));
        Icyball ball = UnityEngine.Object.FindObjectOfType<Icyball>();
        Vector3 start = ball.transform.position;
        // Runs until the ball's z drops below -500. The Vector2 conversion then drops z, and the
        // x-y distance from the start must be ten times the boss's ranger, within 0.1.
        Assert.True(RunUntil(() => ball.transform.position.z < -500, 15));
        Vector2 flown = ball.transform.position - start;
        Assert.InRange(flown.magnitude, BossIcyBird.Instance.ranger * 10 - 0.1f, BossIcyBird.Instance.ranger * 10 + 0.1f);
    }

    [Fact]
    public void TheWormsBubblesGoOffWhenItDivesAndComeBackBeforeItRises()
    {
        Start(6, LevelMapManager.TypeLevel.Easy);
        // Forces the map 6 worm to appear, then waits until it is active with bubbles on the
        // water.
        MapBossWormManager.Instance.WormAppear();
        WormBoss worm = MapBossWormManager.Instance.wormBoss;
        Assert.True(RunUntil(() => GameObject.Find("BubbleWater") != null && worm.active, 25));
        Assert.True(RunUntil(() => !worm.active, 60));
        // One step after the worm goes inactive the bubbles must be gone. They must return within
        // 31 seconds while the worm is still down, and the worm rises within 5 seconds after that.
        Host.Step();
        Assert.Null(GameObject.Find("BubbleWater"));
        Assert.True(RunUntil(() => GameObject.Find("BubbleWater") != null, 31));
        Assert.False(worm.active);
        Assert.True(RunUntil(() => worm.active, 5));
    }
}
