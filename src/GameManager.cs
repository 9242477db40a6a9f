/*
 * Runs one tower-defense match. Awake loads the chosen map prefab and hero upgrade data. Start
 * sets money and lives from the difficulty, turns each road's flags into Bezier point lists, wires
 * the OnButton input callbacks and starts the SpawnEnemy coroutine. SpawnEnemy runs the waves: it
 * waits for a start signal (a second tap on a next-wave button, or AutoNextWave), spawns pooled
 * enemies along random road variants, and calls GameOver once every enemy is gone. Input handlers
 * and the Update drag followers share selection fields that gate each other through Condition and
 * HasUI. Scripted tutorials on maps 2 and 3 advance countStepTutorial from callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using TMPro;

/// <summary>
/// Singleton component. Awake stores the current object in the static instance. The static
/// gameSetup is read in Awake and Start, so it must be filled in before this component wakes.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Time scale saved just before the code freezes time (on a loss, in the map 3 tutorial, or for
    /// the hell-fire hint). The map 3 extra-upgrade step and a hell-fire drop made while time is
    /// frozen write it back.
    /// </summary>
    private float timeScale;
    [HideInInspector]
    public static GameManager instance = null;
    /// <summary>
    /// Static, so it outlives the scene. Awake reads mapIndex and towerOpen. The map 2 and map 3
    /// tutorials overwrite towerOpen, and those values stay in this shared object.
    /// </summary>
    public static GameSetup gameSetup = new GameSetup();
    /// <summary>
    /// Smoothing value passed to Bezier for every curve built here: the walking roads, the flying
    /// roads and the hint road shown before a wave.
    /// </summary>
    private float smoothRoad = 0.5f;
    [HideInInspector]
    public List<Vector3>[][] allListPoint;//[luong duong di][list kha nang random dc][diem tren duong]
    [HideInInspector]
    public List<Vector3>[][] allListPointFly;//[luong duong di][list kha nang random dc][diem tren duong]
    /// <summary>
    /// One pool list per enemy prefab in ObjectManager.allEnemy, indexed like that array. A fresh
    /// set is made each time SpawnEnemy starts.
    /// </summary>
    private List<GameObject>[] allListEnemy;
    [HideInInspector]
    public bool offEnemyOnEndRoad = true;
    [HideInInspector]
    public FortressManager fortressManager;

    /// <summary>
    /// Count of each enemy type in the coming wave. It is rebuilt every wave and passed to
    /// BoardInfoWave when a next-wave button is selected.
    /// </summary>
    private List<BoardInfoWave.ItemInfo> listItemInfo = new List<BoardInfoWave.ItemInfo>();
    [SerializeField]
    private TextMesh textMoney;
    [SerializeField]
    private TextMesh textHealthy;
    [SerializeField]
    private TextMesh textWave;
    [SerializeField]
    private TextMesh textCountEnemy;
    [SerializeField]
    private TextMesh textCountMap;
    [SerializeField]
    private Transform itemParent;
    [SerializeField]
    private GameObject itemSource;
    [SerializeField]
    private GameObject boderItem;
    [SerializeField]
    private GameObject offItemObject;
    [SerializeField]
    private HandTutorial handTutorial;
    [SerializeField]
    private HeroTalk herotalk;
    [SerializeField]
    private Transform posTutorialSoldier;

    /// <summary>
    /// Hero lines loaded from LoadData in Start. The map 2 tutorial uses indexes 0 to 2 of the
    /// first array; the map 3 tutorial uses indexes 0 to 2 of the second.
    /// </summary>
    private string[] heroTalkVoidMap2;
    private string[] heroTalkVoidMap3;

    public delegate void OnChangeMoney();
    /// <summary>
    /// Multicast delegate. Every handler added through AddCallbackOnChangeMoney runs on each Money
    /// assignment, even when the value did not change.
    /// </summary>
    private OnChangeMoney onChangeMoney;
    public void AddCallbackOnChangeMoney(OnChangeMoney onChangeMoney)
    {
        this.onChangeMoney += onChangeMoney;
    }

    [SerializeField]
    private BoardWin boardWin;
    [SerializeField]
    private GameObject boardLose;
    [SerializeField]
    private GameObject boardInfoHero;
    public GameObject boardShop;

    [SerializeField]
    private BoardInfoWave boardInfoWave;
    [SerializeField]
    private GameObject boardWave;
    private ButtonNextWave nextWaveSelected;
    private DataSpawnEnemy dataSpawnEnemy;
    private List<GameObject> listNextWaveManager = new List<GameObject>();
    private AdditionItemManager addMng;
    /// <summary>
    /// Setting a button shows offItemObject one unit in front of it, as the drop-to-cancel target.
    /// Setting null hides that object and also clears the dragged itemAddition. Code that still
    /// needs the item or the button's position must read them before clearing this.
    /// </summary>
    private AdditionItemManager additionItemManager
    {
        set
        {
            addMng = value;
            offItemObject.SetActive(value != null);
            if (value != null)
            {
                offItemObject.transform.position = addMng.transform.position + new Vector3(0, 0, -1);
            }
            else
            {
                itemAddition = null;
            }
        }
        get
        {
            return addMng;
        }
    }
    private List<ItemDisplayInGame> listItem = new List<ItemDisplayInGame>();
    private GameObject hintRoad;

    /// <summary>
    /// Selecting a button hides the wave panel, switches every next-wave button to its shown state
    /// and opens the info board at the tapped button. Assigning null reverses this only if a button
    /// was selected. Otherwise it just stores null, so OnDownMouse can clear it on every press.
    /// </summary>
    private ButtonNextWave NextWaveSelected
    {
        set
        {
            if (value)
            {
                boardWave.SetActive(false);
                foreach (GameObject wave in listNextWaveManager)
                {
                    wave.GetComponent<ButtonNextWave>().ShowWave();
                }
                boardInfoWave.ShowInfoWave(listItemInfo, value.transform.position);
            }
            else
            {
                if (nextWaveSelected)
                {
                    boardInfoWave.TurnOffBoard();
                    boardWave.SetActive(true);
                    foreach (GameObject wave in listNextWaveManager)
                    {
                        wave.GetComponent<ButtonNextWave>().OffWave();
                    }
                }
            }
            nextWaveSelected = value;
        }
        get
        {
            return nextWaveSelected;
        }
    }

    private int money;
    /// <summary>
    /// Tiền mua tháp, upgrade tháp, kỹ năng hero
    /// </summary>
    public int Money
    {
        // Each assignment refreshes the money text and then calls every onChangeMoney handler. The
        // value is not clamped here.
        set
        {
            money = value;
            textMoney.text = string.Empty + money;
            if (onChangeMoney != null)
            {
                onChangeMoney();
            }
        }
        get
        {
            return money;
        }
    }

    /// <summary>
    /// Starting lives, set in Start from the difficulty: Easy 20, Normal 5, Hard 2. UpdateDelay
    /// offers the ad refill only while lives are below this.
    /// </summary>
    private int maxHealthy;
    private int healthy;
    [SerializeField]
    private GameObject buttonGetHealthy;
    public int Healthy
    {
        set
        {
            // Damage larger than the lives left stops at 0, which shows the loss screen.
            healthy = Mathf.Max(value, 0);
            textHealthy.text = string.Empty + healthy;
            // Every change of lives hides the refill button. UpdateDelay may show it again on its
            // next five-second check.
            buttonGetHealthy.SetActive(false);
            if (healthy == 0)
            {
                // Stopping the spawner on a loss means SpawnEnemy never reaches GameOver. The win
                // path therefore only runs with lives left.
                if (spawnEnemy != null)
                {
                    StopCoroutine(spawnEnemy);
                }
                // The current speed is saved before freezing. A zero time scale also stops
                // scaled-time waits such as AutoNextWave and Invoke.
                timeScale = Time.timeScale;
                Time.timeScale = 0;
                ObjectManager.instance.uiPopup.SetActive(false);
                boardLose.SetActive(true);
                FbAtlanlytics.LogEvent("Khong hoan thanh map " + Map + " tai wave " + (indexWave + 1));
            }
        }
        get
        {
            return healthy;
        }
    }

    /// <summary>
    /// getHealthy turns false while the refill offer is shown and true again when a reward arrives.
    /// countGetHealthy allows two refills per match, each worth one life.
    /// </summary>
    private bool getHealthy = true;
    private int countGetHealthy = 2;
    /// <summary>
    /// Shows the refill button only when at least one ad network has a rewarded video loaded.
    /// </summary>
    private void ShowIncreaseHealthy()
    {
        if (CanShowAds())
        {
            buttonGetHealthy.SetActive(true);
            getHealthy = false;
        }
    }
    /// <summary>
    /// Tries the GoogleAds rewarded video first and falls back to AdColony. The reward callback
    /// adds one life through the Healthy setter, which also hides the button. If neither network
    /// has a video loaded, the tap does nothing.
    /// </summary>
    private void GetHealthy()
    {
        if (GoogleAds.instance.IsLoadedRewardVideo())
        {
            GoogleAds.instance.ShowRewardBasedVideo(() =>
            {
                getHealthy = true;
                countGetHealthy--;
                Healthy++;
            });            
        }else
        {
            if(AdColonyControllerB.instan.IsLoadVideoAdcolony())
            {
                AdColonyControllerB.instan.ShowAdColony(() =>
                {
                    getHealthy = true;
                    countGetHealthy--;
                    Healthy++;
                });
            }
        }
    }

    private bool CanShowAds()
    {
        return GoogleAds.instance.IsLoadedRewardVideo() || AdColonyControllerB.instan.IsLoadVideoAdcolony();
    }

    /// <summary>
    /// Shows text such as Wave 3/10. It is only called in normal mode; other modes put a
    /// placeholder in the same text.
    /// </summary>
    public void CountWave(int wave, int maxWave)
    {
        textWave.text = "Wave " + wave + "/" + maxWave;
    }

    [SerializeField]
    private GameObject nextWaveSource;
    [SerializeField]
    private Transform canvas;

    private int countMap;

    /// <summary>
    /// Set from gameSetup.mapIndex in Start. It selects the DataSpawnEnemy asset, and the tutorial
    /// and special branches compare it with 2, 3 and 4. Its setter also refreshes the map label.
    /// </summary>
    public int Map
    {
        set
        {
            countMap = value;
            textCountMap.text = "Map " + countMap;
        }
        get
        {
            return countMap;
        }
    }

    /// <summary>
    /// Number of enemies alive. It goes up for each spawned enemy and for the worm boss, and down
    /// on death or on reaching the road end. SpawnEnemy waits on it before each wave and before
    /// GameOver.
    /// </summary>
    [HideInInspector]
    public int countEnemy
    {
        set
        {
            countEnemyAlive = value;
        }
        get
        {
            return countEnemyAlive;
        }
    }
    private int countEnemyAlive;

    /// <summary>
    /// Shows how many enemies are still to come out of the wave total. For example, 3 spawned of 10
    /// shows 7/10. The parameter shadows the countEnemy property inside this method.
    /// </summary>
    public void CountEnemy(int countEnemy, int maxEnemy)
    {
        if (gameSetup.gameMode == GameSetup.GameMode.normal)
        {
            textCountEnemy.text = string.Empty + (maxEnemy - countEnemy) + "/" + maxEnemy;
        }
        else
        {
            textCountEnemy.text = "*_*";
        }
    }

    /// <summary>
    /// Tower being dragged out of a tower button. While it is set, Condition blocks scrolling, and
    /// mouse-up places the tower.
    /// </summary>
    private GameObject itemFortressAddition;

    private GameObject itemAdditionSave;
    /// <summary>
    /// Consumable item being dragged from the item bar. Setting additionItemManager to null clears
    /// it as well.
    /// </summary>
    private GameObject itemAddition
    {
        get
        {
            return itemAdditionSave;
        }
        set
        {
            itemAdditionSave = value;
        }
    }

    /// <summary>
    /// Hell-fire item being dragged. GetItemHellFireAddition enables it only over a built slot.
    /// </summary>
    private GameObject itemHellFireAddition;

    /// <summary>
    /// Tower buttons and their popup counterparts, one per tower type. SetupTower reads indexes 0
    /// to 3, so each array needs at least four entries.
    /// </summary>
    [SerializeField]
    private GameObject[] allTower;
    [SerializeField]
    private GameObject[] allTowerPopup;

    /// <summary>
    /// Loaded in LoadDataGame and searched linearly by GetInfoHeroUpgrade.
    /// </summary>
    private InfoHeroUpgrade[] allInfoHeroUpgrade;

    /// <summary>
    /// Set by the map 3 upgrade step when it starts the spawner. The next wave that sees it
    /// schedules ContinueTutorial 35 seconds later and clears it.
    /// </summary>
    private bool tutorialMap3 = false;

    /// <summary>
    /// Turns off tracking for quests 2, 4 and 5 when this component is disabled or destroyed.
    /// GameOver credits those quests only while isActionQuest is true.
    /// </summary>
    private void OnDisable()
    {
        DataQuest.Quest2.isActionQuest = false;
        DataQuest.Quest4.isActionQuest = false;
        DataQuest.Quest5.isActionQuest = false;
    }

    private void Awake()
    {
        // Assigned first, so any code run by the map prefab's objects during Instantiate can
        // already use this instance.
        instance = this;
        LoadDataGame();
        SetUpGame();
    }

    /// <summary>
    /// Map indexes run across three folders in the order Land, Snow, Lava. Land's count is one more
    /// than its asset count. For example, with 5 land and 4 snow assets: index 6 loads
    /// MapLand/MAP6, index 7 loads MapSnow/MAP1 and index 11 loads MapLava/MAP1.
    /// </summary>
    private void LoadDataGame()
    {
        int maxMapLand = Resources.LoadAll("Map/MapLand").Length + 1;
        int maxMapSnow = Resources.LoadAll("Map/MapSnow").Length;
        int maxMapLava = Resources.LoadAll("Map/MapLava").Length;
        string mapName = null;
        if(gameSetup.mapIndex <= maxMapLand)
        {
            mapName = "Map/MapLand/MAP" + gameSetup.mapIndex;
        }
        else
        {
            if(gameSetup.mapIndex <= maxMapLand + maxMapSnow)
            {
                mapName = "Map/MapSnow/MAP" + (gameSetup.mapIndex - maxMapLand);
            }else
            {
                if (gameSetup.mapIndex <= maxMapLand + maxMapSnow + maxMapLava)
                {
                    mapName = "Map/MapLava/MAP" + (gameSetup.mapIndex - maxMapLand - maxMapSnow);
                }
            }
        }
        Instantiate(Resources.Load(mapName), Vector3.zero, Quaternion.identity);
        // Every InfoHeroUpgrade asset under Resources/InfoHeroUpgrade.
        allInfoHeroUpgrade = Resources.LoadAll<InfoHeroUpgrade>("InfoHeroUpgrade");
    }
    private void SetUpGame()
    {
        SetupTower();
    }
    /// <summary>
    /// Copies towerOpen into the Active flag of the first four tower buttons and popups. The
    /// tutorials call it again after replacing towerOpen: first all false to lock building, then
    /// true, true, false, true.
    /// </summary>
    private void SetupTower()
    {
        for (int i = 0; i < 4; i++)
        {
            allTower[i].GetComponent<AdditionFortressManager>().Active = gameSetup.towerOpen[i];
            allTowerPopup[i].GetComponent<AdditionFortressPopup>().Active = gameSetup.towerOpen[i];
        }
    }
    /// <summary>
    /// Returns the first asset whose typeArmy matches, or null when none does.
    /// </summary>
    public InfoHeroUpgrade GetInfoHeroUpgrade(ArmyBase.TypeArmy typeArmy)
    {
        for (int i = 0; i < allInfoHeroUpgrade.Length; i++)
        {
            if (allInfoHeroUpgrade[i].typeArmy == typeArmy)
            {
                return allInfoHeroUpgrade[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Runs after every Awake, so RoadManager, ObjectManager and the new map exist. Roads and
    /// next-wave buttons are built before any branch starts SpawnEnemy. The map 2 and map 3
    /// tutorial branches hold spawning back until a tutorial step starts it.
    /// </summary>
    private void Start()
    {
        heroTalkVoidMap2 = LoadData.textManager.textHeroTalk.talkMap2;
        heroTalkVoidMap3 = LoadData.textManager.textHeroTalk.talkMap3;
        // Enables all six upgrade options. Tutorial steps later narrow them with other Setup
        // calls.
        ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().Setup(true, true, true, true, true, true);
        StartCoroutine(ControlPlaySound());
        // vSync is turned off so that the 60 fps targetFrameRate takes effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        // Starting money comes from DataBalance for this map and difficulty.
        Money = DataBalance.GetMoney(gameSetup.mapIndex, gameSetup.typeLevel);

        if(gameSetup.gameMode == GameSetup.GameMode.deathMap)
        {
            Money = DataBalance.GetMoney(gameSetup.mapIndex, gameSetup.typeLevel);
        }

        countEnemy = 0;
        if(gameSetup.typeLevel == LevelMapManager.TypeLevel.Easy)
        {
            maxHealthy = 20;
        }else
        {
            if(gameSetup.typeLevel == LevelMapManager.TypeLevel.Normal)
            {
                maxHealthy = 5;
            }else if (gameSetup.typeLevel == LevelMapManager.TypeLevel.Hard)
            {
                maxHealthy = 2;
            }
        }
            
        Healthy = maxHealthy;
        Map = gameSetup.mapIndex;
        FbAtlanlytics.LogEvent("Bat dau choi map " + Map + " o muc do " + gameSetup.typeLevel);
        // One road entry per flag path. For each road, a hidden next-wave button is made and
        // parked at z -100 until SpawnEnemy moves it to the road start. listNextWaveManager is
        // indexed like allListPoint, so both lists must keep the same count.
        allListPoint = new List<Vector3>[RoadManager.instance.allFlag.Length][];
        allListPointFly = new List<Vector3>[RoadManager.instance.allFlagFly.Length][];
        for (int i = 0; i < allListPoint.Length; i++)
        {
            int maxRoadRandom = DataBalance.maxRoadRandom;
            // Map 4 uses only two curve variants; the spawner applies the same limit when it picks
            // one.
            if (Map == 4) maxRoadRandom = 2;
            allListPoint[i] = Bezier.GetArrayListPointCurve(RoadManager.instance.allFlag[i].ToArray(), smoothRoad, maxRoadRandom, 0.3f);
            GameObject nextWave = Instantiate(nextWaveSource);
            nextWave.SetActive(false);
            nextWave.GetComponent<ButtonNextWave>().positionTarget = new Vector3(0, 0, -100);
            listNextWaveManager.Add(nextWave);
            nextWave.transform.SetParent(canvas);
        }

        for (int i = 0; i < allListPointFly.Length; i++)
        {
            int maxRoadRandom = DataBalance.maxRoadRandom;
            allListPointFly[i] = Bezier.GetArrayListPointCurve(RoadManager.instance.allFlagFly[i].ToArray(), smoothRoad, maxRoadRandom, 0.3f);
        }


        // Items are on by default. The map 2 and map 3 tutorials lock them.
        ActiveItem = true;
        // Runs after Map is set, because the asset name is built from it.
        GetDataEnemy();
        // Map 2 tutorial, normal mode only. All tower types are locked, a type-0 tower is built on
        // the first slot, and the steps move on through callbacks. Step 0 is the first touch, 1
        // and 3 are handled in OnUpOverStay, 2 is the upgrade, 4 is soldier control, and 5 is
        // moving soldiers, which starts spawning.
        if (Map == 2 && gameSetup.gameMode == GameSetup.GameMode.normal)
        {
            ActiveItem = false;
            gameSetup.towerOpen = new bool[4];
            SetupTower();
            // Slots are found by their place in the allFortress hierarchy (child 0 of child 0 is
            // the first), so the order in the map prefab matters.
            fortressManager = RoadManager.instance.allFortress.transform.GetChild(0).GetChild(0).GetComponent<FortressManager>();
            GameObject item = BuildTower(allTower[0].GetComponent<AdditionFortressManager>(),fortressManager);
            // pos is shared by the closures below. The soldier-control step sets it to
            // posTutorialSoldier before showing the hand.
            Vector3 pos = fortressManager.transform.position + new Vector3(0, 0, -10);
            item.GetComponent<FortressItem>().onUpgradeTower = () =>
            {
                if (Map == 2 && countStepTutorial == 2)
                {
                    countStepTutorial++;
                    herotalk.Talk(heroTalkVoidMap2[2]);
                    handTutorial.Hint(pos, pos);
                }
            };
            ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().controlSoldier.onControlSoldier = () =>
            {
                if (Map == 2 && countStepTutorial == 4)
                {
                    countStepTutorial++;
                    pos = posTutorialSoldier.position;
                    handTutorial.Hint(pos, pos);
                }
            };
            item.GetComponent<FortressSoldier>().onMoveSoldier = () =>
            {
                if(countStepTutorial == 5)
                {
                    handTutorial.Off();
                    herotalk.IsTalk = false;
                    countStepTutorial++;
                    // armies was filled, and its colliders turned off, at step 1 in OnUpOverStay.
                    // They are turned back on once the tutorial ends.
                    foreach(Army a in armies)
                    {
                        a.GetComponent<Collider2D>().enabled = true;
                    }
                    spawnEnemy = StartCoroutine(SpawnEnemy());
                    // Opens tower types 0, 1 and 3, then builds towers on the second and third
                    // slots for the real game.
                    gameSetup.towerOpen = new bool[] { true, true, false, true};
                    SetupTower();
                    ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().Setup(true, true, true, true, true, true);
                    FortressManager fort2 = RoadManager.instance.allFortress.transform.GetChild(1).GetChild(0).GetComponent<FortressManager>();
                    BuildTower(allTower[0].GetComponent<AdditionFortressManager>(), fort2);
                    BuildTower(allTower[1].GetComponent<AdditionFortressManager>(), fort2);
                    BuildTower(allTower[3].GetComponent<AdditionFortressManager>(), fort2);
                    fort2 = RoadManager.instance.allFortress.transform.GetChild(2).GetChild(0).GetComponent<FortressManager>();
                    BuildTower(allTower[1].GetComponent<AdditionFortressManager>(), fort2);
                }
            };
            herotalk.Talk(heroTalkVoidMap2[0]);
        }
        else if (Map == 3 && gameSetup.gameMode == GameSetup.GameMode.normal)
        {
            // Map 3 tutorial. A type-1 tower is built on the first slot and set to level 2. Step 0
            // is the first touch and 1 is in OnUpOverStay. The upgrade at step 2 starts spawning,
            // and step 2 stays until ContinueTutorial runs 35 seconds into a wave. Step 3 is in
            // OnUpOverStay, 4 opens the extra upgrade, and 5 buys it, which restores time and
            // moves the counter to 7.
            ActiveItem = false;
            gameSetup.towerOpen = new bool[4];
            SetupTower();
            GameObject item = allTower[1].GetComponent<AdditionFortressManager>().CreateItem();
            fortressManager = RoadManager.instance.allFortress.transform.GetChild(0).GetChild(0).GetComponent<FortressManager>();
            fortressManager.BuildFortress(item);
            item.GetComponent<FortressItem>().OnAction();
            item.GetComponent<FortressItem>().SetRanger(fortressManager.transform.position);
            item.GetComponent<FortressItem>().OffRanger();
            item.GetComponent<FortressItem>().countLevel1 = 2;
            item.GetComponent<FortressItem>().SetFortress(2);
            item.GetComponent<FortressItem>().onUpgradeTower = () =>
            {
                if (Map == 3 && countStepTutorial == 2)
                {
                    tutorialMap3 = true;
                    handTutorial.Off();
                    herotalk.IsTalk = false;
                    spawnEnemy = StartCoroutine(SpawnEnemy());
                }
            };
            // The first upgrade item. Its extra panel is what steps 4 and 5 point at.
            UpgradeItem upgradeItem = ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().upgradeItems[0].GetComponent<UpgradeItem>();
            upgradeItem.onOpenUpgradeExtra = () =>
            {
                if (Map == 3 && countStepTutorial == 4)
                {
                    countStepTutorial++;
                    Vector3 pos = upgradeItem.upgradeExtra.transform.GetChild(0).position + new Vector3(0, 0, -1);
                    handTutorial.Hint(pos, pos);
                }
            };
            ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager >().upgradeExtra1.GetComponent<UpgradeExtraItem>().onUpgradeExtra1 = () =>
            {
                if (Map == 3 && countStepTutorial == 5)
                {
                    Time.timeScale = timeScale;
                    countStepTutorial++;
                    handTutorial.Off();
                    herotalk.IsTalk = false;
                    countStepTutorial++;
                    gameSetup.towerOpen = new bool[] { true, true, false, true };
                    SetupTower();
                    ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().Setup(true, true, true, true, true, true);
                    fortressManager.ActiveAllRanger(false);
                }
            };
            herotalk.Talk(heroTalkVoidMap3[0]);
            // Type-0 towers on the second and third slots, so the map starts with defences on all
            // three.
            BuildTower(allTower[0].GetComponent<AdditionFortressManager>(), RoadManager.instance.allFortress.transform.GetChild(1).GetChild(0).GetComponent<FortressManager>());
            BuildTower(allTower[0].GetComponent<AdditionFortressManager>(), RoadManager.instance.allFortress.transform.GetChild(2).GetChild(0).GetComponent<FortressManager>());
        }
        else if (Map == 4 && gameSetup.gameMode == GameSetup.GameMode.normal)
        {
            // Map 4 starts with one type-2 build on the first slot, three type-2 builds on the
            // second and three type-3 builds on the third. Each is given countLevel1 3 and
            // SetFortress(3). Spawning starts at once.
            GameObject item = null;
            item = BuildTower(allTower[2].GetComponent<AdditionFortressManager>(), RoadManager.instance.allFortress.transform.GetChild(0).GetChild(0).GetComponent<FortressManager>());
            item.GetComponent<FortressItem>().countLevel1 = 3;
            item.GetComponent<FortressItem>().SetFortress(3);

            item = BuildTower(allTower[2].GetComponent<AdditionFortressManager>(), RoadManager.instance.allFortress.transform.GetChild(1).GetChild(0).GetComponent<FortressManager>());
            item.GetComponent<FortressItem>().countLevel1 = 3;
            item.GetComponent<FortressItem>().SetFortress(3);
            item = BuildTower(allTower[2].GetComponent<AdditionFortressManager>(), RoadManager.instance.allFortress.transform.GetChild(1).GetChild(0).GetComponent<FortressManager>());
            item.GetComponent<FortressItem>().countLevel1 = 3;
            item.GetComponent<FortressItem>().SetFortress(3);
            item = BuildTower(allTower[2].GetComponent<AdditionFortressManager>(), RoadManager.instance.allFortress.transform.GetChild(1).GetChild(0).GetComponent<FortressManager>());
            item.GetComponent<FortressItem>().countLevel1 = 3;
            item.GetComponent<FortressItem>().SetFortress(3);

            item = BuildTower(allTower[3].GetComponent<AdditionFortressManager>(), RoadManager.instance.allFortress.transform.GetChild(2).GetChild(0).GetComponent<FortressManager>());
            item.GetComponent<FortressItem>().countLevel1 = 3;
            item.GetComponent<FortressItem>().SetFortress(3);
            item = BuildTower(allTower[3].GetComponent<AdditionFortressManager>(), RoadManager.instance.allFortress.transform.GetChild(2).GetChild(0).GetComponent<FortressManager>());
            item.GetComponent<FortressItem>().countLevel1 = 3;
            item.GetComponent<FortressItem>().SetFortress(3);
            item = BuildTower(allTower[3].GetComponent<AdditionFortressManager>(), RoadManager.instance.allFortress.transform.GetChild(2).GetChild(0).GetComponent<FortressManager>());
            item.GetComponent<FortressItem>().countLevel1 = 3;
            item.GetComponent<FortressItem>().SetFortress(3);

            // The hell-fire hint is wired to fire when AdditionHellFireManager reports a full
            // meter. CallHintHellFire lets it run only once.
            AdditionHellFireManager.instance.onHellFireFullFower = CallHintHellFire;

            spawnEnemy = StartCoroutine(SpawnEnemy());
        }
        else
        {
            // Every other map, and every mode other than normal, spawns at once.
            spawnEnemy = StartCoroutine(SpawnEnemy());
        }
        // The scroll camera's size follows cameraView, both here and after each zoom step.
        ObjectManager.instance.cameraScrollScreen.orthographicSize = ObjectManager.instance.cameraView.orthographicSize;
        // onMouseDown gets two handlers: OnTouchScreen runs first, then OnDownMouse, in the order
        // they were added.
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onDown += OnDownButton;
        onButton.onMouseDown += OnTouchScreen;
        onButton.onMouseUp += OnUpMouse;
        onButton.onUpOver += OnUpOver;
        onButton.onExit += OnExit;
        onButton.onUpOverStay += OnUpOverStay;
        onButton.onMouseDown += OnDownMouse;
        SetupItem();
        // showItem is false here, so this animates the bar closed and sets showItem to true; the
        // next ButtonShowItem tap opens it. Nothing happens while items are locked.
        ShowItem(showItem);

        StartCoroutine(ZoomCameraStartGame());

        // Checks the refill offer every five seconds, for the whole match.
        StartCoroutine(UpdateDelaySetup(5f));
    }

    /// <summary>
    /// Creates a tower item from a tower button and places it on the slot. It activates the item
    /// and sets its range circle at the slot, then hides the circle. The item is returned so
    /// callers can set its level or callbacks.
    /// </summary>
    private GameObject BuildTower(AdditionFortressManager additionFortressManager, FortressManager fortressManager)
    {
        GameObject item = additionFortressManager.CreateItem();
        fortressManager.BuildFortress(item);
        item.GetComponent<FortressItem>().OnAction();
        item.GetComponent<FortressItem>().SetRanger(fortressManager.transform.position);
        item.GetComponent<FortressItem>().OffRanger();
        return item;
    }
    /// <summary>
    /// Invoked by name from SpawnEnemy on map 3. It freezes time, moves step 2 to 3 and points at
    /// the first slot, which OnUpOverStay then handles. Time comes back in the extra-upgrade
    /// callback.
    /// </summary>
    private void ContinueTutorial()
    {
        timeScale = Time.timeScale;
        Time.timeScale = 0;
        Vector3 pos = RoadManager.instance.allFortress.transform.GetChild(0).GetChild(0).position + new Vector3(0, 0, -10);
        countStepTutorial++;
        herotalk.Talk(heroTalkVoidMap3[2]);
        handTutorial.Hint(pos, pos);
    }

    /// <summary>
    /// Plays SoundGamePlay1, 2 or 3 at random (integer Range leaves out the top value). It waits
    /// the clip length plus 10 to 59 seconds before the next track. If no AudioSource comes back,
    /// it tries again the next frame.
    /// </summary>
    private IEnumerator ControlPlaySound()
    {
        while (true)
        {
            AudioSource audioSource = AudioManager.ChangeAudioBackgroundStatic("SoundGamePlay" + UnityEngine.Random.Range(1, 4));
            if (audioSource != null)
            {
                yield return new WaitForSeconds(audioSource.clip.length + UnityEngine.Random.Range(10, 60));
            }
            else
            {
                yield return null;
            }
        }
    }
    /// <summary>
    /// Loads DataSpawnEnemyMap followed by the map number. Its waves array drives SpawnEnemy, one
    /// element per wave.
    /// </summary>
    private void GetDataEnemy()
    {
        dataSpawnEnemy = Resources.Load<DataSpawnEnemy>("DataSpawnEnemy/DataSpawnEnemyMap" + Map);
    }
    /// <summary>
    /// Makes one ItemDisplayInGame per entry in listDataInfoItem, spaced 0.75 apart from y -0.95
    /// downward. The border is scaled to count × 0.75 + 0.3 high, so 3 items give 2.55. listItem
    /// keeps the same order as listDataInfoItem.
    /// </summary>
    private void SetupItem()
    {
        boderItem.transform.localScale = new Vector3(1, gameSetup.listDataInfoItem.Count * 0.75f + 0.3f, 1);
        for (int i = 0; i < gameSetup.listDataInfoItem.Count; i++)
        {
            GameObject item = Instantiate(itemSource);
            item.name = "Item";
            item.transform.SetParent(itemParent);
            item.transform.localPosition = new Vector3(0, (-1 - i) * 0.75f - 0.2f, 0);
            item.GetComponent<ItemDisplayInGame>().source = gameSetup.listDataInfoItem[i].itemSource;
            listItem.Add(item.GetComponent<ItemDisplayInGame>());
        }
        SetPropertiesItem();
    }

    /// <summary>
    /// Public so the counts can be refreshed later. It indexes listItem by the same i, so SetupItem
    /// must have run first.
    /// </summary>
    public void SetPropertiesItem()
    {
        for (int i = 0; i < gameSetup.listDataInfoItem.Count; i++)
        {
            listItem[i].SetUp(gameSetup.listDataInfoItem[i].avatar, gameSetup.listDataInfoItem[i].CountItem, gameSetup.listDataInfoItem[i].typeItem);
        }
    }

    /// <summary>
    /// One running hint coroutine per road, indexed like allListPoint. OffHintRoad stops every
    /// non-null entry.
    /// </summary>
    private Coroutine[] showRoad;
    private List<GameObject> listHintOnRoad = new List<GameObject>();
    private List<GameObject> listHintRoad = new List<GameObject>();

    [SerializeField]
    private GameObject hintRoadSource;

    /// <summary>
    /// Handle to the wave loop. The loss path and the tutorial callbacks use it to stop or start
    /// spawning.
    /// </summary>
    private Coroutine spawnEnemy;
    /// <summary>
    /// Every Army found at map 2 step 1. Their colliders stay off until step 5 ends the tutorial.
    /// </summary>
    private Army[] armies;
    /// <summary>
    /// Set by AutoNextWave or a second tap on a next-wave button. SpawnEnemy waits for it and then
    /// resets it to false.
    /// </summary>
    private bool canNextWave;
    /// <summary>
    /// Zero-based wave index. The loss log and the next-wave bonus check also read it; no bonus is
    /// paid on index 0.
    /// </summary>
    private int indexWave;
    /// <summary>
    /// Loop over the waves. Each wave waits until few enough enemies remain, counts the wave's
    /// enemies for the info board and picks roads. It then shows the buttons and hint roads, waits
    /// for the start signal, and spawns each group with its delays. After the last wave it waits
    /// until no enemy is left, then three seconds more, and calls GameOver.
    /// </summary>
    private IEnumerator SpawnEnemy()
    {
        // showRoad is sized by road count, matching the indexes used in the button loop below.
        showRoad = new Coroutine[RoadManager.instance.allFlag.Length];
        GameObject[] allEnemy = ObjectManager.instance.allEnemy;
        allListEnemy = new List<GameObject>[allEnemy.Length];
        for (int i = 0; i < allListEnemy.Length; i++)
        {
            allListEnemy[i] = new List<GameObject>();
        }

        indexWave = 0;
        while (indexWave < dataSpawnEnemy.waves.Length)
        {
            yield return new WaitUntil(() => { return gameOver == false; });
            float timeAutoNextWave = 20;
            List<int> listIndexRoad = new List<int>();
            int countEnemyGo = 0;
            int maxEnemy = 0;
            int countEnemyWait = 0;
            int maxWave = dataSpawnEnemy.waves.Length;
            int countWave = indexWave + 1;
            if ((countWave * 1f) / maxWave < 0)
            {
                countEnemyWait = 5;
            }
            else
            {
                if ((countWave * 1f) / maxWave < 0)
                {
                    countEnemyWait = 4;
                }
                else
                {
                    countEnemyWait = 3;
                }
            }
            // The wave is held until fewer than countEnemyWait enemies are alive. Then it waits
            // two seconds per enemy still alive; for example, 2 alive gives 4 seconds.
            yield return new WaitWhile(() => { return countEnemy >= countEnemyWait; });
            yield return new WaitForSeconds(2 * countEnemy);

            // Counts each enemy type in this wave for the info board. The Find matches on
            // typeEnemy, so two prefabs with the same type share one row.
            listItemInfo.Clear();
            
            for (int i = 0; i < dataSpawnEnemy.waves[indexWave].enemySpawns.Length; i++)
            {
                int max = dataSpawnEnemy.waves[indexWave].enemySpawns[i].countEnemy;
                for (int j = 0; j < max; j++)
                {
                    maxEnemy++;
                    GameObject enemy = allEnemy[dataSpawnEnemy.waves[indexWave].enemySpawns[i].indexEnemy];
                    BoardInfoWave.ItemInfo itemInfo = listItemInfo.Find(x => { return x.typeEnemy == enemy.GetComponent<EnemyBase>().typeEnemy; });
                    if (itemInfo == null)
                    {
                        itemInfo = new BoardInfoWave.ItemInfo();
                        itemInfo.typeEnemy = enemy.GetComponent<EnemyBase>().typeEnemy;
                        itemInfo.icon = enemy.GetComponent<InfoDisplayEnemy>().iconEnemy;
                        listItemInfo.Add(itemInfo);
                    }
                    itemInfo.count++;
                }
            }
            
            // On Easy during the first half of the waves, or Normal during the first quarter,
            // enemies use one random road (every road on map 3). Otherwise they use every road.
            // With 10 waves on Easy, indexes 0 to 4 use one road. Hard always uses every road.
            if (indexWave < (dataSpawnEnemy.waves.Length * 1f / 2f) && gameSetup.typeLevel == LevelMapManager.TypeLevel.Easy || indexWave < (dataSpawnEnemy.waves.Length * 1f / 4f) && gameSetup.typeLevel == LevelMapManager.TypeLevel.Normal)
            {
                if (Map != 3)
                {
                    int indexRoad = UnityEngine.Random.Range(0, allListPoint.Length);
                    listIndexRoad.Add(indexRoad);
                }
                else
                {
                    for (int i = 0; i < allListPoint.Length; i++)
                    {
                        listIndexRoad.Add(i);
                    }
                }
            }
            else
            {
                for (int i = 0; i < allListPoint.Length; i++)
                {
                    listIndexRoad.Add(i);
                }
            }

            // In normal mode, each chosen road's button is moved to the road's first point, and a
            // looping hint runs along its base Bezier curve.
            if (gameSetup.gameMode == GameSetup.GameMode.normal)
            {
                foreach (int indexR in listIndexRoad)
                {
                    listNextWaveManager[indexR].SetActive(true);
                    listNextWaveManager[indexR].GetComponent<ButtonNextWave>().positionTarget = allListPoint[indexR][0][0];
                    listNextWaveManager[indexR].GetComponent<ButtonNextWave>().SetPos();
                    listNextWaveManager[indexR].GetComponent<ButtonNextWave>().DisActiveNextWave(listNextWaveManager);
                    showRoad[indexR] = StartCoroutine(ShowRoad(Bezier.GetListPointCurve(RoadManager.instance.allFlag[indexR].ToArray(), smoothRoad)));
                }
            }
            else
            {
                // Other modes hide the wave counter and show the buttons only before the first
                // wave.
                textWave.text = "*-*";
                if (indexWave == 0)
                {
                    foreach (int indexR in listIndexRoad)
                    {
                        listNextWaveManager[indexR].SetActive(true);
                    }
                }
            }

            if (tutorialMap3)
            {
                Invoke("ContinueTutorial", 35);
                tutorialMap3 = false;
            }

            // From the second wave on, the auto timer runs 20 seconds, and each shown button's
            // fill runs for the same time.
            if (gameSetup.gameMode == GameSetup.GameMode.normal)
            {
                if (indexWave != 0)
                {
                    autoNextWave = StartCoroutine(AutoNextWave(timeAutoNextWave));
                    foreach (int indexR in listIndexRoad)
                    {
                        listNextWaveManager[indexR].GetComponent<ButtonNextWave>().Fill(timeAutoNextWave);
                    }
                }
                else
                {
                    // The first wave comes by itself after 30 seconds.
                    autoNextWave = StartCoroutine(AutoNextWave(30));
                }
            }

            // Normal mode waits before every wave. Other modes wait only before the first wave,
            // and only for a tap, because no timer is started for them.
            if (gameSetup.gameMode == GameSetup.GameMode.normal || indexWave == 0)
            {
                yield return new WaitUntil(() => { return canNextWave; });
                canNextWave = false;
            }

            // Boss hooks by wave index. Index 6 starts the icy bird boss if the map has one. Index
            // 3 brings the worm, which counts as a live enemy until its onDie lowers the count, so
            // the final wait covers it.
            if(indexWave == 6)
            {
                if (BossIcyBird.Instance != null)
                {
                    BossIcyBird.Instance.ActionMove();
                }
            }          

            if (indexWave == 3)
            {
                if (MapBossWormManager.Instance)
                {
                    MapBossWormManager.Instance.WormAppear();
                    countEnemy++;

                    WormBoss wormBoss = MapBossWormManager.Instance.wormBoss;
                    wormBoss.GetComponent<EnemyBase>().onDie = () =>
                    {
                        countEnemy--;
                    };

                }
            }

            // Resets the counter to the full wave, for example 10/10, before anything spawns.
            CountEnemy(0, maxEnemy);

            if (gameSetup.gameMode == GameSetup.GameMode.normal)
            {
                CountWave(indexWave + 1, dataSpawnEnemy.waves.Length);
            }

            // deathMap jumps to the last wave's spawn data. The increment at the end of the loop
            // then finishes the loop after this one pass.
            if (gameSetup.gameMode == GameSetup.GameMode.deathMap)
            {
                indexWave = dataSpawnEnemy.waves.Length - 1;
            }

            // Each group first waits its timeSpawnGroup, then each enemy waits timeSpawn before it
            // appears. A group of 3 with timeSpawn 1 after a 2-second group delay spawns at 3, 4
            // and 5 seconds of scaled time.
            for (int i = 0; i < dataSpawnEnemy.waves[indexWave].enemySpawns.Length; i++)
            {
                yield return new WaitForSeconds(dataSpawnEnemy.waves[indexWave].enemySpawns[i].timeSpawnGroup);
                int max = dataSpawnEnemy.waves[indexWave].enemySpawns[i].countEnemy;
                for (int j = 0; j < max; j++)
                {
                    yield return new WaitForSeconds(dataSpawnEnemy.waves[indexWave].enemySpawns[i].timeSpawn);
                    int index = dataSpawnEnemy.waves[indexWave].enemySpawns[i].indexEnemy;
                    // Takes an enemy of that prefab from its pool list. onDie is assigned on every
                    // spawn, so a reused enemy only carries the callback for its current life,
                    // with its own cost.
                    GameObject enemy = MyLib.PullingObject(allListEnemy[index], allEnemy[index], true);
                    int cost = enemy.GetComponent<EnemyBase>().cost;
                    instance.countEnemy++;
                    enemy.GetComponent<CharacterBase>().onDie = () =>
                    {
                        instance.countEnemy--;

                        // In deathMap, kills give no money.
                        if (gameSetup.gameMode != GameSetup.GameMode.deathMap)
                        {
                            Money += cost;
                        }
                    };
                    // Picks a road from this wave's list, then one of its first maxRoadRandom
                    // curve variants.
                    int indexR = listIndexRoad[UnityEngine.Random.Range(0, listIndexRoad.Count)];
                    int maxRoadRandom = DataBalance.maxRoadRandom;
                    if (Map == 4) maxRoadRandom = 2;
                    List<Vector3> listPointMove = allListPoint[indexR][UnityEngine.Random.Range(0, maxRoadRandom)];
                    if (enemy.GetComponent<EnemyBase>().typeMove == CharacterBase.TypeMove.fly)
                    {
                        // A flying enemy switches to the fly road that starts nearest to this
                        // road's start. If there is no fly road within range, it keeps the ground
                        // road.
                        int indexFly = GetIndexListFlyNearest(listPointMove[0]);
                        if (indexFly != -1)
                        {
                            listPointMove = allListPointFly[indexFly][UnityEngine.Random.Range(0, maxRoadRandom)];
                        }
                    }
                    // EnemyOnEndRoad runs when the enemy reaches the end of its path.
                    enemy.GetComponent<CharacterMove>().MoveFollowRoad(listPointMove, EnemyOnEndRoad);

                    countEnemyGo++;
                    CountEnemy(countEnemyGo, maxEnemy);
                }
            }
            indexWave++;
        }

        yield return new WaitUntil(() => { return countEnemy == 0; });
        yield return new WaitForSeconds(3);
        GameOver();
    }
    
    /// <summary>
    /// Distance is measured in x and y only, by copying the fly start's z onto posFlag. Only starts
    /// closer than 100 units count. Returns -1 when there are no fly roads or none is that close.
    /// </summary>
    private int GetIndexListFlyNearest(Vector3 posFlag)
    {
        int result = -1;
        float distance = 100;
        for (int i = 0; i < allListPointFly.Length; i++)
        {
            Vector3 pos = allListPointFly[i][0][0];
            posFlag.z = pos.z;
            float dis = Vector3.Distance(posFlag, pos);
            if (dis < distance)
            {
                distance = dis;
                result = i;
            }
        }
        return result;
    }

    /// <summary>
    /// Runs until stopped. Every second it takes a hint object from the pool, puts it under one
    /// shared ListHintRoad object and sends it along the road.
    /// </summary>
    private IEnumerator ShowRoad(List<Vector3> road)
    {
        if (hintRoad == null)
        {
            hintRoad = new GameObject("ListHintRoad");
        }
        listHintOnRoad.Clear();
        while (true)
        {
            GameObject hintRoadItem = MyLib.PullingObject(listHintRoad, hintRoadSource, true);
            hintRoadItem.transform.SetParent(hintRoad.transform);
            hintRoadItem.GetComponent<HintOnRoad>().Move(road, 0f);
            listHintOnRoad.Add(hintRoadItem);
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Stops every road's hint coroutine, then disables each tracked hint that still exists and
    /// empties the list.
    /// </summary>
    private void OffHintRoad()
    {
        for (int i = 0; i < showRoad.Length; i++)
        {
            if (showRoad[i] != null)
            {
                StopCoroutine(showRoad[i]);
            }
        }

        while (listHintOnRoad.Count > 0)
        {
            if (listHintOnRoad[0])
            {
                listHintOnRoad[0].SetActive(false);
            }
            listHintOnRoad.RemoveAt(0);
        }
    }

    private bool gameOver;
    private Coroutine autoNextWave;
    /// <summary>
    /// Called by SpawnEnemy after the last wave. It freezes time and, with lives left, works out
    /// the stars and updates quests, map progress and the star total. It pays a bonus once per map
    /// and star count. The loss case is handled in the Healthy setter instead.
    /// </summary>
    private void GameOver()
    {
        ObjectManager.instance.uiPopup.SetActive(false);
        gameOver = true;
        Time.timeScale = 0;
        if(Healthy > 0)
        {
            // Top stars by difficulty: Easy 3, Normal 4, otherwise 5. Maps 2 to 4 always give 5.
            int star = 0;
            if(gameSetup.typeLevel == LevelMapManager.TypeLevel.Easy)
            {
                star = 3;
            }else
            {
                if(gameSetup.typeLevel == LevelMapManager.TypeLevel.Normal)
                {
                    star = 4;
                }else
                {
                    star = 5;
                }
            }
            if(Map == 2 || Map == 3 || Map == 4)
            {
                star = 5;
            }

            // Only Easy scales by lives left: more than 18 keeps every star, 11 to 18 loses one,
            // and 10 or fewer loses two. The result is at least 1. Easy on map 5 with 12 lives
            // gives 2 stars; Easy on map 2 with 8 lives gives 3.
            int countStar = star;
            if (gameSetup.typeLevel == LevelMapManager.TypeLevel.Easy)
            {
                if(Healthy > 18)
                {
                    countStar = star;
                }
                else
                {
                    if (Healthy > 10)
                    {
                        countStar = star - 1;
                    }
                    else
                    {
                        countStar = star - 2;
                    }
                }
            }
            countStar = Mathf.Max(countStar, 1);
            FbAtlanlytics.LogEvent("Hoan thanh map " + Map + " voi " + countStar + " sao");
            // A five-star clear marks quest 2's slot by Map % 5, where 0 means the fifth; for
            // example, map 7 sets passMap2. The map is also recorded zero-based.
            if (countStar == 5 && DataQuest.Quest2.isActionQuest)
            {
                if (Map % 5 == 1)
                {
                    DataQuest.Quest2.passMap1 = true;
                }
                if (Map % 5 == 2)
                {
                    DataQuest.Quest2.passMap2 = true;
                }
                if (Map % 5 == 3)
                {
                    DataQuest.Quest2.passMap3 = true;
                }
                if (Map % 5 == 4)
                {
                    DataQuest.Quest2.passMap4 = true;
                }
                if (Map % 5 == 0)
                {
                    DataQuest.Quest2.passMap5 = true;
                }
                DataQuest.Quest2.SetPassQuestMap(Map - 1, true);
            }
            if (countStar == 5)
            {
                if (DataQuest.Quest4.isActionQuest)
                {
                    DataQuest.Quest4.CountQuest = 1;
                }
                if (DataQuest.Quest5.isActionQuest)
                {
                    DataQuest.Quest5.CountQuest = 1;
                }
            }

            // Star and level data are stored zero-based by Map - 1.
            int starCurrent = DataGame.GetStar(Map - 1);
            // The next map unlocks only when this map is the furthest one reached.
            if (Map == DataGame.GetMapCurrent())
            {
                DataGame.SetMapCurrent(Map + 1);
            }
            // The star total grows only by the improvement. Replaying with 4 stars after a best of
            // 2 adds 2.
            if (countStar > starCurrent)
            {
                DataGame.SetStar(Map - 1, countStar);
                int allStar = DataGame.GetAllStar();
                DataGame.SetAllStar(allStar + countStar - starCurrent);
            }
            // The map level goes up by one when the stars reach 3 plus the current level: level 0
            // needs 3 stars, level 1 needs 4.
            int level = DataGame.GetLevelMap(Map - 1);
            if(countStar == 3 + level)
            {
                level += 1;
                DataGame.SetLevelMap(Map - 1, level);
            }
            // The PlayerPrefs key is built from the zero-based map and the star count. Each star
            // count's bonus is paid once, so a later, better result pays its own bonus.
            int checkBonus = PlayerPrefs.GetInt("Bonusmap" + (gameSetup.mapIndex - 1).ToString() + "star" + countStar.ToString());
            boardWin.CountStar = countStar;
            if (checkBonus == 0)
            {
                // Adds gems, adds the elixir amount to Exp, and adds one of each listed item type.
                DataBalance.BonusEndGame bonusGame = DataBalance.GetInfoBonusEndGame(gameSetup.mapIndex - 1, countStar);
                DataGame.Gems += bonusGame.countGems;
                DataGame.Exp += bonusGame.countElixir;
                for (int i = 0; i < bonusGame.typeItem.Length; i++)
                {
                    int countItem = DataGame.GetCountItem(bonusGame.typeItem[i]);
                    countItem++;
                    DataGame.SetCountItem(bonusGame.typeItem[i], countItem);
                }
                PlayerPrefs.SetInt("Bonusmap" + (gameSetup.mapIndex - 1).ToString() + "star" + countStar.ToString(), 1);

                boardWin.ShowBonus();
            }
        }
    }
    private IEnumerator AutoNextWave(float timeDelay)
    {
        // The wave comes when the next-wave button's fill shows it due, unless the button is
        // tapped first.
        yield return new WaitForSeconds(timeDelay);
        // Does the same as a second tap, without the bonus or sound: it lets SpawnEnemy continue,
        // hides every button, clears the selection and stops the hint roads.
        canNextWave = true;
        foreach (GameObject wave in listNextWaveManager)
        {
            wave.SetActive(false);
        }
        NextWaveSelected = null;
        OffHintRoad();
    }

    /// <summary>
    /// Lives drop by the enemy's damageEndRoad; 20 lives and damage 2 leave 18. The live count is
    /// lowered here directly, before the enemy is disabled.
    /// </summary>
    private void EnemyOnEndRoad(CharacterMove objectMove)
    {
        if (offEnemyOnEndRoad)
        {
            instance.countEnemy--;
            int damage = objectMove.GetComponent<EnemyBase>().damageEndRoad;
            Healthy -= damage;
            objectMove.active = false;
            objectMove.gameObject.SetActive(false);
        }
        else
        {
            objectMove.OnIdle();
        }
    }

    /// <summary>
    /// Panning and pinch zoom are allowed only when the settings, win, lose, shop and hero-info
    /// boards are closed. Nothing may be dragged, no hero controlled, and the tutorial hand must be
    /// hidden. CanScrollScreen must also be on.
    /// </summary>
    private bool Condition()
    {
        return !UIManager.instance.boardSettings.activeSelf && itemAddition == null && itemFortressAddition == null && itemHellFireAddition == null && !boardWin.gameObject.activeSelf && !boardLose.activeSelf && !boardShop.activeSelf && !boardInfoHero.activeSelf && CanScrollScreen && ControlHero.Instance.HeroControl == null && !handTutorial.gameObject.activeSelf;
    }

    private bool canScrollScreen;
    /// <summary>
    /// Turning it off also ends any pan in progress. ZoomCameraStartGame keeps it off while the
    /// intro zoom runs.
    /// </summary>
    public bool CanScrollScreen
    {
        set
        {
            canScrollScreen = value;
            if (!value)
            {
                scrollScreen = value;
            }
        }
        get
        {
            return canScrollScreen;
        }
    }
    [HideInInspector]
    public bool scrollScreen;

    private Vector3 pushPosition;

    private Coroutine back, addForceScreen;

    /// <summary>
    /// Drag-to-pan. On a press with one touch or a mouse, away from any popup item, it stores
    /// pushPosition and stops any glide or camera move. While the button is held, the screen moves
    /// so the pressed point stays under the finger. On release it keeps gliding through AddForce.
    /// </summary>
    private void ScrollScreen()
    {
        Vector3 mousePosition = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
        Vector3 mousePositionUI = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);

        // z is pinned to the screen object's plane, so the offsets below only move it in x and y.
        mousePosition.z = ObjectManager.instance.screen.transform.position.z;
        if (!Condition())
        {
            return;
        }
        if (Condition() && CanScrollScreen && Input.GetMouseButtonDown(0))
        {
            if (Input.touchCount == 1 || !Input.touchSupported)
            {
                if (MyLib.GetTypeOnPosition<PopupItemInterface>(mousePosition) == null && MyLib.GetTypeOnPosition<PopupItemInterface>(mousePositionUI) == null)
                {
                    StopSetPosCamera();
                    scrollScreen = true;
                    pushPosition = mousePosition;
                    if (addForceScreen != null)
                    {
                        StopCoroutine(addForceScreen);
                    }
                    if (back != null)
                    {
                        StopCoroutine(back);
                    }
                }
            }
        }
        // A second finger cancels panning so that pinch zoom takes over.
        if (Input.touchCount > 1)
        {
            scrollScreen = false;
        }
        if (Input.GetMouseButton(0) && scrollScreen)
        {
            // The screen moves by the pointer's offset from pushPosition, reversed, which keeps
            // the first pressed world point under the finger.
            Vector3 position = ObjectManager.instance.screen.transform.position - mousePosition + pushPosition;
            Vector3 positionInBound = GetPositionCameraInBound(position, ObjectManager.instance.cameraView);
            // When the clamp stops movement on an axis, pushPosition is reset on that axis.
            // Dragging back then moves the screen at once instead of first working off the
            // overshoot.
            if (positionInBound.x != position.x)
            {
                pushPosition.x = mousePosition.x;
            }
            if (positionInBound.y != position.y)
            {
                pushPosition.y = mousePosition.y;
            }
            ObjectManager.instance.screen.transform.position = positionInBound;
        }
        if (Input.GetMouseButtonUp(0) && scrollScreen)
        {
            // Because the drag keeps the pressed point under the finger, this offset is about the
            // last frame's movement, and it becomes the glide's first step.
            Vector3 direction = pushPosition - mousePosition;
            scrollScreen = false;
            addForceScreen = StartCoroutine(AddForce(ObjectManager.instance.screen, direction, 0.2f));
        }
    }

    /// <summary>
    /// Each frame moves by direction × speed, and speed is divided by 1 + friction (1.2 for 0.2).
    /// The steps are 1, 0.83, 0.69 and so on, adding up to about six times direction. The glide
    /// stops early when the clamp leaves the position unchanged.
    /// </summary>
    private IEnumerator AddForce(GameObject target, Vector3 direction, float friction)
    {
        float speed = 1;
        while (speed > 0)
        {
            Vector3 position = target.transform.position + direction * speed;
            position = GetPositionCameraInBound(position, ObjectManager.instance.cameraView);
            if (target.transform.position == position)
            {
                break;
            }
            target.transform.position = position;
            speed = speed / (1 + friction);
            yield return null;
        }
    }

    /// <summary>
    /// Keeps the view inside the background's BoxCollider2D. Half the view height is
    /// orthographicSize, and half the width is that times the screen aspect. With a bounds top of
    /// 10 and size 5, any y above 5 becomes 5. If the view is bigger than the bounds, the bottom
    /// and left rules win because they run second.
    /// </summary>
    private Vector3 GetPositionCameraInBound(Vector3 position, Camera cameraView)
    {
        Bounds bounds = RoadManager.instance.background.GetComponent<BoxCollider2D>().bounds;
        if (position.y + cameraView.orthographicSize > bounds.center.y + bounds.extents.y)
        {
            position.y = bounds.center.y + bounds.extents.y - cameraView.orthographicSize;
        }
        if (position.y - cameraView.orthographicSize < bounds.center.y - bounds.extents.y)
        {
            position.y = bounds.center.y - bounds.extents.y + cameraView.orthographicSize;
        }

        float w = (Screen.width * 1f) / Screen.height;
        if (position.x + cameraView.orthographicSize * w > bounds.center.x + bounds.extents.x)
        {
            position.x = bounds.center.x + bounds.extents.x - cameraView.orthographicSize * w;
        }
        if (position.x - cameraView.orthographicSize * w < bounds.center.x - bounds.extents.x)
        {
            position.x = bounds.center.x - bounds.extents.x + cameraView.orthographicSize * w;
        }
        return position;
    }

    /// <summary>
    /// Starts zoomed in to 1/1.4 of the scene's size and holds for one second, then eases out to
    /// the original size. Scrolling stays locked the whole time.
    /// </summary>
    private IEnumerator ZoomCameraStartGame()
    {
        yield return new WaitForEndOfFrame();
        Camera camera = ObjectManager.instance.cameraView;
        float sizeRoot = camera.orthographicSize;
        float size = sizeRoot / 1.4f;
        camera.orthographicSize = size;
        CanScrollScreen = false;
        yield return new WaitForSeconds(1);
        // The first step is 3% of the gap; shrinking by 1.03 a frame, the steps add up to 1.03
        // times the gap, so the size gets there (in about 120 frames) whatever it is.
        float speed = (sizeRoot - size) * 0.03f;
        while (camera.orthographicSize < sizeRoot)
        {
            camera.orthographicSize += speed;
            speed = speed / 1.03f;
            yield return null;
        }
        CanScrollScreen = true;
        // The size is set to the exact target, because the last step can pass it.
        camera.orthographicSize = sizeRoot;
    }

    /// <summary>
    /// Tutorial step counter for maps 2 and 3, starting at 0. Each callback checks for one value
    /// and advances it, so the steps only fire in order.
    /// </summary>
    [HideInInspector]
    public int countStepTutorial;

    private Vector3 mouseClickPosition;

    private float speedZoom;

    private Coroutine smoothCamera;
    /// <summary>
    /// result is the previous squared finger spread minus the current one, divided by 25000. A
    /// negative result means the fingers moved apart, which sets zoomIn. A spread going from 100 to
    /// 200 pixels gives (10000 - 40000) / 25000 = -1.2. Each change restarts SmoothCamera at the
    /// midpoint of the pinch.
    /// </summary>
    private void ZoomCamera()
    {
        if (!Condition())
        {
            return;
        }
        if (Input.touchCount == 2)
        {
            Touch a = Input.GetTouch(0);
            Touch b = Input.GetTouch(1);

            Vector2 aBefore = a.position - a.deltaPosition;
            Vector2 bBefore = b.position - b.deltaPosition;

            float distanceBefore = (a.position - b.position).sqrMagnitude;
            float distanceAfter = (aBefore - bBefore).sqrMagnitude;
            float result = distanceAfter - distanceBefore;
            result /= 25000;
            ObjectManager.instance.debug.text = "" + result;
            bool zoomIn = result < 0;
            if (result != 0)
            {
                if (smoothCamera != null)
                {
                    StopCoroutine(smoothCamera);
                }
                smoothCamera = StartCoroutine(SmoothCamera((a.position + b.position) / 2, zoomIn, Mathf.Abs(result)));
            }
        }
    }

    /// <summary>
    /// speedZoom is a field, so a restart adds to the speed left over from the stopped run. Each
    /// frame, G_Camera zooms toward the pinch point at that speed, the scroll camera's size is
    /// synced and the position is clamped. Speed is then divided by 1.1, until it is no longer
    /// above float epsilon.
    /// </summary>
    private IEnumerator SmoothCamera(Vector3 positionZoomScreen, bool zoomIn, float speedAdd)
    {
        speedZoom += speedAdd;
        while (speedZoom > Mathf.Epsilon)
        {
            Vector3 positionZoom = ObjectManager.instance.cameraView.ScreenToWorldPoint(positionZoomScreen);
            Vector3 position = new Vector3();
            ObjectManager.instance.cameraView.GetComponent<G_Camera>().speedZoom = speedZoom;
            ObjectManager.instance.cameraView.GetComponent<G_Camera>().ZoomCamera(positionZoom, zoomIn, out position);
            ObjectManager.instance.cameraScrollScreen.orthographicSize = ObjectManager.instance.cameraView.orthographicSize;
            ObjectManager.instance.cameraView.transform.position = GetPositionCameraInBound(position, ObjectManager.instance.cameraView);
            speedZoom /= 1.1f;
            yield return null;
        }
    }

    /// <summary>
    /// Tower button whose chooser is open. A press elsewhere in OnDownMouse turns it into a dragged
    /// tower.
    /// </summary>
    private AdditionFortressManager additionFortressManager;

    private AdditionHellFireManager additionHellFireManager;

    /// <summary>
    /// Handles a press on any button. Tower and hell-fire buttons stop panning. An item button is
    /// toggled as the current item, or opens the shop when the player has none of that item. A
    /// press that lands on UI other than the tower or hell-fire buttons closes their choosers.
    /// </summary>
    private void OnDownButton(GameObject button)
    {
        if (button.GetComponent<FortressManager>() != null)
        {
            if (ObjectManager.instance.upgradeObject.gameObject.activeSelf == true)
            {
                scrollScreen = false;
            }
        }
        if(button.GetComponent<AdditionFortressManager>() || button.GetComponent<AdditionHellFireManager>() || button.GetComponent<AdditionFortressPopup>())
        {
            scrollScreen = false;
        }
        if (button.GetComponent<AdditionItemManager>() != null && ControlHero.Instance.HeroControl == null)
        {
            int countItem = DataGame.GetCountItem(button.GetComponent<ItemDisplayInGame>().source.GetComponent<Item>().typeItem);
            if (countItem > 0)
            {
                // Pressing the same item button again deselects it.
                if (button.GetComponent<AdditionItemManager>() != additionItemManager)
                {
                    additionItemManager = button.GetComponent<AdditionItemManager>();
                    scrollScreen = false;
                }
                else
                {
                    additionItemManager = null;
                }
            }else
            {
                offItemObject.transform.localScale = Vector3.one;
                additionItemManager = null;
                boardShop.SetActive(true);
                boardShop.GetComponent<BoardShopInGame>().typeShop = BoardShop.TypeShop.Shop1;
            }
        }

        // chooseTower is hidden by moving it to z -100, not by deactivating it.
        if (!button.GetComponent<AdditionFortressManager>())
        {
            if (HasUI())
            {
                additionFortressManager = null;
                ObjectManager.instance.chooseTower.transform.position = new Vector3(0, 0, -100);
            }
        }

        if (!button.GetComponent<AdditionHellFireManager>())
        {
            if (HasUI())
            {
                additionHellFireManager = null;
                ObjectManager.instance.chooseHellFire.transform.position = new Vector3(0, 0, -100);
            }
        }
    }

    /// <summary>
    /// When a press leaves a tower or hell-fire button, the matching item is created to drag and
    /// the drop hints appear. Each only happens when nothing else is being dragged. An item button
    /// with stock left starts dragging its item.
    /// </summary>
    private void OnExit(GameObject button)
    {
        if (button.GetComponent<AdditionFortressManager>() != null && itemAddition == null && itemHellFireAddition == null)
        {
            scrollScreen = false;
            itemFortressAddition = button.GetComponent<AdditionFortressManager>().CreateItem();
            ObjectManager.instance.chooseTower.transform.position = new Vector3(0, 0, -100);
            HintFortress();
            additionFortressManager = null;
        }
        if (button.GetComponent<AdditionHellFireManager>() != null && itemAddition == null && itemFortressAddition == null)
        {
            itemHellFireAddition = button.GetComponent<AdditionHellFireManager>().CreateItem();
            handTutorial.Off();
            scrollScreen = false;
            ObjectManager.instance.chooseHellFire.SetActive(false);
            if (itemHellFireAddition != null)
            {
                HintHellFire(true);
            }
            additionHellFireManager = null;
        }
        if (button.GetComponent<AdditionItemManager>() != null)
        {
            int countItem = DataGame.GetCountItem(button.GetComponent<ItemDisplayInGame>().source.GetComponent<Item>().typeItem);
            if (countItem > 0)
            {
                additionItemManager = button.GetComponent<AdditionItemManager>();
                itemAddition = additionItemManager.CreateItem();
                // An item used at once leaves nothing to drop: its button is let go.
                if (itemAddition == null) additionItemManager = null;
            }
        }
    }

    [SerializeField]
    private GameObject listShowItem;
    
    /// <summary>
    /// Runs when OnButton reports onUpOverStay. A buildable slot is selected with its ranges shown
    /// (tutorial steps fire from here), or the selection is cleared. Empty slots open the level-1
    /// build popup. Tower and hell-fire buttons toggle their chooser. A next-wave button is
    /// selected on the first tap and starts the wave on the second.
    /// </summary>
    private void OnUpOverStay(GameObject button)
    {
        if (button.GetComponent<FortressManager>() != null && itemFortressAddition == null)
        {
            if (fortressManager == null)
            {
                if (button.GetComponent<FortressManager>().canBuild)
                {
                    // In the map 3 tutorial, step 2 blocks a new selection, and before step 5 only
                    // the first slot can be picked.
                    if (Map == 3 && countStepTutorial == 2) return;
                    if(Map == 3 && button.GetComponent<FortressManager>() != RoadManager.instance.allFortress.transform.GetChild(0).GetChild(0).GetComponent<FortressManager>() && countStepTutorial < 5) return;
                    fortressManager = button.GetComponent<FortressManager>();
                    fortressManager.ActiveAllRanger(true);

                    // Map 2 steps 1 and 3 narrow the upgrade panel to one option and point at it.
                    // Step 1 also turns off every Army collider until the tutorial ends.
                    if (Map == 2 && fortressManager.countLevel > 0)
                    {
                        if (Map == 2 && countStepTutorial == 1)
                        {
                            countStepTutorial++;
                            Vector3 pos = ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().upgradeItems[0].transform.position + new Vector3(0, 0, -1);
                            ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().Setup(true, false, false, false, false, false);
                            handTutorial.Hint(pos, pos);
                            armies = FindObjectsOfType<Army>();
                            foreach (Army a in armies)
                            {
                                a.GetComponent<Collider2D>().enabled = false;
                            }
                        }else
                        {
                            if(Map == 2 && countStepTutorial == 3)
                            {
                                countStepTutorial++;
                                Vector3 pos = ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().controlSoldier.transform.position + new Vector3(0, 0, -1);
                                ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().Setup(false, false, false, true, false, false);
                                handTutorial.Hint(pos, pos);
                            }
                        }
                    }
                    if (Map == 3 && fortressManager.countLevel > 0)
                    {
                        if(Map == 3 && (countStepTutorial == 1 || countStepTutorial == 3))
                        {
                            countStepTutorial++;
                            Vector3 pos = ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().upgradeItems[0].transform.position + new Vector3(0, 0, -1);
                            ObjectManager.instance.upgradeObject.GetComponent<UpgradeManager>().Setup(true, false, false, false, false, false, true, false);
                            handTutorial.Hint(pos, pos);
                        }
                    }
                }
            }
            else
            {
                // While these tutorial steps wait, the selection is kept so the highlighted
                // upgrade buttons stay reachable.
                if (Map == 2 && (countStepTutorial == 2 || countStepTutorial == 4))
                {

                }
                else
                {
                    if (Map == 3 && (countStepTutorial == 2 || countStepTutorial == 4 || countStepTutorial == 5))
                    {

                    }
                    else
                    {
                        fortressManager.ActiveAllRanger(false);
                        fortressManager = null;
                    }
                }
            }
        }
        if (button.GetComponent<FortressManager>() != null && button.GetComponent<FortressManager>().countLevel == 0)
        {
            // On map 2, the build popup stays closed until the tutorial reaches step 5.
            if (!(Map == 2 && countStepTutorial < 5))
            {
                AudioManager.PlayStatic("SelectTower");
                ObjectManager.instance.buildTowerLevel1.SetActive(true);
                ObjectManager.instance.buildTowerLevel1.GetComponent<AdditionFortressPopupManager>().SetParent(button.GetComponent<FortressManager>());
            }
        }
        if (button.GetComponent<AdditionFortressManager>() != null)
        {
            if (additionFortressManager == null || additionFortressManager != button.GetComponent<AdditionFortressManager>())
            {
                if (ControlHero.Instance.HeroControl == null)
                {
                    scrollScreen = false;
                    additionFortressManager = button.GetComponent<AdditionFortressManager>();
                    ObjectManager.instance.chooseTower.transform.position = additionFortressManager.transform.GetChild(2).position + new Vector3(0, 0, 0.5f);
                    HintFortress();
                }
            }
            else
            {
                scrollScreen = true;
                additionFortressManager = null;
                ObjectManager.instance.chooseTower.transform.position = new Vector3(0, 0, -100);
            }
        }
        if (button.GetComponent<AdditionHellFireManager>() != null)
        {
            if (additionHellFireManager == null)
            {
                if (ControlHero.Instance.HeroControl == null)
                {
                    scrollScreen = false;
                    additionHellFireManager = button.GetComponent<AdditionHellFireManager>();
                    ObjectManager.instance.chooseHellFire.SetActive(true);
                    // Opening the hell-fire chooser drops any hero selection or pending hero
                    // skill.
                    ControlHero.Instance.HeroControl = null;
                    ControlHero.Instance.SkillHero = null;
                }
            }
            else
            {
                scrollScreen = true;
                additionHellFireManager = null;
                ObjectManager.instance.chooseHellFire.SetActive(false);
            }
        }
        if (button.GetComponent<ButtonNextWave>() != null)
        {
            if (!nextWaveSelected)
            {
                NextWaveSelected = button.GetComponent<ButtonNextWave>();
            }
            else
            {
                NextWaveSelected = null;
                canNextWave = true;
                foreach (GameObject wave in listNextWaveManager)
                {
                    wave.SetActive(false);
                }

                // The early-call bonus from the button is paid from the second wave on. The first
                // wave only plays the call sound.
                if (indexWave != 0)
                {
                    int bonus = button.GetComponent<ButtonNextWave>().bonus;
                    if (bonus > 0)
                    {
                        Money += bonus;
                        AudioManager.PlayStatic("CoinNextWave");
                        ObjectManager.instance.textPop.gameObject.SetActive(false);
                        ObjectManager.instance.textPop.gameObject.SetActive(true);
                        ObjectManager.instance.textPop.transform.position = button.transform.position + new Vector3(0, 0, -1);
                        ObjectManager.instance.textPop.Pop("+" + bonus, 20, ObjectManager.instance.spriteBonusMoney);
                    }
                    else
                    {
                        AudioManager.PlayStatic("NextWave");
                    }
                }
                else
                {
                    AudioManager.PlayStatic("CallWave");
                }

                // The auto timer is stopped, or it would later set canNextWave and let the
                // following wave start early.
                if (autoNextWave != null)
                {
                    StopCoroutine(autoNextWave);
                }
                OffHintRoad();
            }
        }
    }
    /// <summary>
    /// Runs once per match. The flag stops the hint coroutine from starting again when the meter
    /// fills again.
    /// </summary>
    private void CallHintHellFire()
    {
        if (!hintFellFireMap4)
        {
            hintFellFireMap4 = true;
            StartCoroutine(WaitCallHintHellFire());
        }
    }

    private bool hintFellFireMap4 = false;
    /// <summary>
    /// Each second, counts Enemy-layer colliders within radius 2 of the first two slots and aims at
    /// the busier one (the second slot on a tie). It loops while both slots are built and both
    /// counts are under 4. Then, if hell-fire can be taken, it freezes time, moves the camera there
    /// and shows the drag hint.
    /// </summary>
    private IEnumerator WaitCallHintHellFire()
    {
        Vector3 pos = new Vector3();
        int countEnemy1 = 0;
        int countEnemy2 = 0;
        FortressManager fortressManager1 = RoadManager.instance.allFortress.transform.GetChild(0).GetChild(0).GetComponent<FortressManager>();
        FortressManager fortressManager2 = RoadManager.instance.allFortress.transform.GetChild(1).GetChild(0).GetComponent<FortressManager>();
        do
        {
            if (fortressManager1.countLevel > 0)
            {
                countEnemy1 = Physics2D.OverlapCircleAll(fortressManager1.transform.position, 2, LayerMask.GetMask("Enemy")).Length;
            }
            if (fortressManager2.countLevel > 0)
            {
                countEnemy2 = Physics2D.OverlapCircleAll(fortressManager2.transform.position, 2, LayerMask.GetMask("Enemy")).Length;
            }
            pos = countEnemy1 > countEnemy2 ? fortressManager1.transform.position : fortressManager2.transform.position;
            yield return new WaitForSeconds(1);
        } while (countEnemy1 < 4 && fortressManager1.countLevel > 0 && countEnemy2 < 4 && fortressManager2.countLevel > 0);
        if (AdditionHellFireManager.canGetHellFire)
        {
            timeScale = Time.timeScale;
            Time.timeScale = 0;
            SetPositionCamera(pos);
            HintUseHellFire(pos);
        }
    }

    [SerializeField]
    private GameObject lockItem;

    /// <summary>
    /// The show-item button toggles the bar unless an item is being dragged. The refill button asks
    /// for a rewarded ad.
    /// </summary>
    private void OnUpOver(GameObject button)
    {
        if(button.name == "ButtonShowItem")
        {
            if(itemAddition == null)
            {
                ShowItem(showItem);
            }
        }
        if (button == buttonGetHealthy)
        {
            GetHealthy();
        }
    }

    /// <summary>
    /// Handles any press in the scene. Pressing elsewhere clears the current slot, unless a
    /// tutorial step is waiting on it. Off UI, an open tower or hell-fire chooser becomes a dragged
    /// item. The press also closes the build popup, starts dragging the chosen consumable and
    /// clears the next-wave selection.
    /// </summary>
    private void OnDownMouse()
    {
        Vector3 positionM = GetMousePosition(ObjectManager.instance.cameraView);
        if (itemFortressAddition == null)
        {
            FortressManager fortressManager = MyLib.GetTypeOnPosition<FortressManager>(positionM);
            // Pressing a popup item keeps the selection but stops panning.
            if (MyLib.GetTypeOnPosition<PopupItemInterface>(positionM) == null)
            {
                if (this.fortressManager != null)
                {
                    if (fortressManager == null || fortressManager != this.fortressManager)
                    {
                        if (Map == 2 && (countStepTutorial == 2 || countStepTutorial == 4)) 
                        {

                        }
                        else
                        {
                            if (Map == 3 && (countStepTutorial == 2 || countStepTutorial == 4 || countStepTutorial == 5))
                            {

                            }
                            else
                            {
                                this.fortressManager.ActiveAllRanger(false);
                                this.fortressManager = null;
                            }
                        }
                    }
                }
            }
            else
            {
                scrollScreen = false;
            }
        }
        Vector3 positionMUI = GetMousePosition(ObjectManager.instance.cameraUI);
        if (MyLib.GetTypeOnPosition<AdditionFortressManager>(positionMUI) == null)
        {
            if (additionFortressManager != null)
            {
                scrollScreen = false;
                // Off UI, the press turns the open chooser into a tower that GetFortressAddition
                // moves with the pointer until mouse-up. On UI, the slot highlights are cleared
                // instead.
                if (!HasUI())
                {
                    itemFortressAddition = additionFortressManager.CreateItem();
                    if (itemFortressAddition != null)
                    {
                        HintFortress();
                    }
                }
                else
                {
                    ReturnDefaultStateFortress();
                }
                additionFortressManager = null;
                ObjectManager.instance.chooseTower.transform.position = new Vector3(0, 0, -100);
            }
        }

        if (MyLib.GetTypeOnPosition<AdditionHellFireManager>(positionMUI) == null)
        {
            if (additionHellFireManager != null)
            {
                scrollScreen = false;
                if (!HasUI())
                {
                    itemHellFireAddition = additionHellFireManager.CreateItem();
                    if (itemHellFireAddition != null)
                    {
                        HintHellFire(true);
                    }
                }
                else
                {
                    ReturnDefaultStateFortress();
                }
                if (handTutorial.gameObject.activeSelf)
                {
                    handTutorial.Off();
                }
                additionHellFireManager = null;
                ObjectManager.instance.chooseHellFire.SetActive(false);
            }
        }

        if(MyLib.GetTypeOnPosition<AdditionFortressPopup>(positionM) == null)
        {
            ObjectManager.instance.buildTowerLevel1.SetActive(false);
        }

        if (additionItemManager != null)
        {
            if (!HasUI())
            {
                itemAddition = additionItemManager.CreateItem();
                if (itemAddition == null) additionItemManager = null;
            }
            else
            {
                additionItemManager = null;
            }
        }

        if (MyLib.GetTypeOnPosition<ButtonNextWave>(positionMUI) == null)
        {
            NextWaveSelected = null;
        }
    }

    /// <summary>
    /// True when the pointer hits any collider on layerUI through the UI camera, or when a Hero is
    /// under it in the world camera.
    /// </summary>
    private bool HasUI()
    {
        Ray ray = ObjectManager.instance.cameraUI.ScreenPointToRay(Input.mousePosition);
        RaycastHit2D[] raycast = Physics2D.RaycastAll(ray.origin, ray.direction, Mathf.Infinity, ObjectManager.instance.layerUI);
        return raycast != null && raycast.Length > 0 || MyLib.GetTypeOnPosition<Hero>(ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition));
    }

    /// <summary>
    /// Drops whatever is being dragged. A tower acts through FortressItem.Action and the hints
    /// clear. An item is used if dropped more than 0.5 units from its button, and put away
    /// otherwise. Hell-fire acts and, if time was frozen for the hint, time resumes and the camera
    /// move stops.
    /// </summary>
    private void OnUpMouse()
    {
        if (itemFortressAddition != null)
        {
            itemFortressAddition.GetComponent<FortressItem>().Action();
            ReturnDefaultStateFortress();
            if(fortressManager != null)
            {
                fortressManager.ScaleTo(Vector3.one);
                itemFortressAddition.GetComponent<FortressItem>().OffRanger();
                fortressManager = null;
            }
            itemFortressAddition = null;
        }
        if (itemAddition != null)
        {
            Vector3 position = GetMousePosition(ObjectManager.instance.cameraUI);
            // The distance is checked on the button's z plane, so only x and y count.
            // additionItemManager is read here before being cleared below.
            position.z = additionItemManager.transform.position.z;
            if (Vector3.Distance(position, additionItemManager.transform.position) > 0.5f)
            {
                itemAddition.GetComponent<Item>().Action();
            }
            else
            {
                itemAddition.SetActive(false);
                offItemObject.transform.localScale = Vector3.one;
            }
            additionItemManager = null;
            itemAddition = null;
        }
        if (itemHellFireAddition != null)
        {
            itemHellFireAddition.GetComponent<Item>().Action();
            itemHellFireAddition = null;
            HintHellFire(false);
            // Time is only restored when it is frozen, so a normal drop leaves the speed alone.
            // timeScale holds the value saved by WaitCallHintHellFire.
            if (Time.timeScale == 0)
            {
                Time.timeScale = timeScale;
                if (smoothMoveCamera != null)
                {
                    StopCoroutine(smoothMoveCamera);
                }
            }
        }
        if(additionFortressManager != null)
        {
            ReturnDefaultStateFortress();
        }
    }

    private Vector3 GetMousePosition(Camera cameraAt)
    {
        return cameraAt.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// Highlights every slot below level 3. A slot that cannot be built yet is marked, and WaitHint
    /// highlights it once it can, using whatever isHint holds at that point.
    /// </summary>
    private void HintFortress()
    {
        GameObject listFortress = RoadManager.instance.allFortress;
        for (int i = 0; i < listFortress.transform.childCount; i++)
        {
            FortressManager fortressManager = listFortress.transform.GetChild(i).GetComponentInChildren<FortressManager>();
            if (fortressManager.countLevel < 3)
            {
                if (fortressManager.canBuild)
                {
                    fortressManager.Hint(true);
                }
                else
                {
                    fortressManager.isHint = true;
                    StartCoroutine(WaitHint(fortressManager));
                }
            }
        }
    }

    /// <summary>
    /// With hint on, highlights built slots whose first tower is not hell-fire. With hint off,
    /// clears every built slot.
    /// </summary>
    private void HintHellFire(bool hint)
    {
        GameObject listFortress = RoadManager.instance.allFortress;
        for (int i = 0; i < listFortress.transform.childCount; i++)
        {
            FortressManager fortressManager = listFortress.transform.GetChild(i).GetComponentInChildren<FortressManager>();
            if (fortressManager.listFortressItem.Count > 0)
            {
                if (!fortressManager.listFortressItem[0].isHellFire || !hint)
                {
                    fortressManager.Hint(hint);
                }
            }
        }
    }

    /// <summary>
    /// Waits until the slot can be built, then shows or hides its highlight from isHint at that
    /// moment.
    /// </summary>
    private IEnumerator WaitHint(FortressManager fortressManager)
    {
        yield return new WaitUntil(() => { return fortressManager.canBuild; });
        fortressManager.Hint(fortressManager.isHint);
    }

    /// <summary>
    /// Clears the highlight on every slot.
    /// </summary>
    private void ReturnDefaultStateFortress()
    {
        GameObject listFortress = RoadManager.instance.allFortress;
        for (int i = 0; i < listFortress.transform.childCount; i++)
        {
            FortressManager fortressManager = listFortress.transform.GetChild(i).GetComponentInChildren<FortressManager>();
            fortressManager.Hint(false);
        }
    }

    /// <summary>
    /// Each frame while a tower is dragged, moves it to the pointer at z -5 in UI space and finds
    /// the slot under it in world space. Entering a buildable slot below level 3 scales the slot by
    /// 1.5 and shows the range, grown by rangerAdditionTower per existing level. Leaving, or moving
    /// straight to another slot, resets, and the new slot is picked up on the next frame.
    /// </summary>
    private void GetFortressAddition()
    {
        if (itemFortressAddition != null)
        {
            if (itemFortressAddition.GetComponent<FortressItem>() != null)
            {
                Vector3 position = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
                position.z = -5;
                itemFortressAddition.transform.position = position;
                position = MyLib.ChangePosition(position, ObjectManager.instance.cameraUI, ObjectManager.instance.cameraView);

                FortressManager fortressManagerObject = MyLib.GetTypeOnPosition<FortressManager>(position);
                if (fortressManagerObject != null && fortressManagerObject.countLevel < 3)
                {
                    if (fortressManagerObject != fortressManager)
                    {
                        if (fortressManager != null)
                        {
                            fortressManager.ScaleTo(Vector3.one);
                            itemFortressAddition.GetComponent<FortressItem>().OffRanger();
                            fortressManager = null;
                        }
                        else
                        {
                            if (fortressManagerObject.canBuild)
                            {
                                fortressManager = fortressManagerObject;
                                fortressManager.ScaleTo(Vector3.one * 1.5f);
                                itemFortressAddition.GetComponent<FortressItem>().SetRanger(fortressManagerObject.transform.position);
                                itemFortressAddition.GetComponent<FortressItem>().SetScaleRanger(itemFortressAddition.GetComponent<FortressItem>().Ranger + fortressManagerObject.countLevel * DataBalance.rangerAdditionTower);
                            }
                        }
                    }
                }
                else
                {
                    if (fortressManager != null)
                    {
                        fortressManager.ScaleTo(Vector3.one);
                        itemFortressAddition.GetComponent<FortressItem>().OffRanger();
                        fortressManager = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the dragged item with the pointer. offItemObject grows toward 2× while the held
    /// pointer is within 0.5 units of the item's button, where a release cancels, and eases back to
    /// 1× outside.
    /// </summary>
    private void GetItemAddition()
    {
        if (itemAddition != null)
        {
            Vector3 position = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            position.z = -5;
            itemAddition.transform.position = position;
        }

        if (additionItemManager != null)
        {
            Vector3 positionMouse = GetMousePosition(ObjectManager.instance.cameraUI);
            positionMouse.z = additionItemManager.transform.position.z;
            if (Vector3.Distance(positionMouse, additionItemManager.transform.position) > 0.5f)
            {
                offItemObject.transform.localScale = Vector3.Lerp(offItemObject.transform.localScale, Vector3.one, Time.deltaTime * 20);
            }
            else
            {
                if (Input.GetMouseButton(0))
                {
                    offItemObject.transform.localScale = Vector3.Lerp(offItemObject.transform.localScale, Vector3.one * 2, Time.deltaTime * 20);
                }
            }
        }
    }

    /// <summary>
    /// The dragged hell-fire item is enabled only while it is over a slot with at least one level.
    /// </summary>
    private void GetItemHellFireAddition()
    {
        if (itemHellFireAddition != null)
        {
            Vector3 position = ObjectManager.instance.cameraUI.ScreenToWorldPoint(Input.mousePosition);
            position.z = -5;
            itemHellFireAddition.transform.position = position;

            FortressManager fortressManagerObject = MyLib.GetTypeOnPosition<FortressManager>(ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition));
            bool enable = false;
            if (fortressManagerObject != null)
            {
                if (fortressManagerObject.countLevel > 0)
                {
                    enable = true;
                }
            }
            itemHellFireAddition.GetComponent<ItemHellFire>().Enable(enable);
        }
    }

    /// <summary>
    /// Shows either the item bar or its lock cover. ShowItem does nothing while this is false.
    /// </summary>
    private bool ActiveItem
    {
        set
        {
            listShowItem.SetActive(value);
            lockItem.SetActive(!value);
            activeItem = value;
        }
        get
        {
            return activeItem;
        }
    }

    private bool activeItem = false;

    private Coroutine showItemControl;

    /// <summary>
    /// showItem is stored inverted so the next call does the opposite. Any running animation is
    /// stopped first.
    /// </summary>
    private void ShowItem(bool show)
    {
        if (ActiveItem)
        {
            showItem = !show;
            if (showItemControl != null)
            {
                StopCoroutine(showItemControl);
            }
            showItemControl = StartCoroutine(ShowItemControl(show));
        }
    }

    /// <summary>
    /// The bar's y scale changes by 0.2 per frame, so a full open or close takes 5 frames.
    /// </summary>
    private IEnumerator ShowItemControl(bool show)
    {
        float speed = 10;
        if (show)
        {
            float scale = 0;
            while (scale < 1)
            {
                scale += 0.02f * speed;
                scale = Mathf.Min(scale, 1);
                boderItem.transform.parent.localScale = new Vector3(1, scale, 1);
                itemParent.transform.localScale = new Vector3(1, scale, 1);
                yield return null;
            }
        }
        else
        {
            float scale = 1;
            while (scale > 0)
            {
                scale -= 0.02f * speed;
                scale = Mathf.Max(scale, 0);
                boderItem.transform.parent.localScale = new Vector3(1, scale, 1);
                itemParent.transform.localScale = new Vector3(1, scale, 1);
                yield return null;
            }
        }
    }

    /// <summary>
    /// On maps 2 and 3, the first touch moves step 0 to 1 and points at the first slot, which Start
    /// stored in fortressManager.
    /// </summary>
    private void OnTouchScreen()
    {
        if (Map == 2 && countStepTutorial == 0)
        {
            countStepTutorial++;
            herotalk.Talk(heroTalkVoidMap2[1]);
            Vector3 pos = fortressManager.transform.position + new Vector3(0, 0, -10);
            handTutorial.Hint(pos, pos);
        }
        if (Map == 3 && countStepTutorial == 0)
        {
            countStepTutorial++;
            herotalk.Talk(heroTalkVoidMap3[1]);
            Vector3 pos = fortressManager.transform.position + new Vector3(0, 0, -10);
            handTutorial.Hint(pos, pos);
        }
    }

    /// <summary>
    /// The hand moves from the hell-fire button to the slot. The slot is converted from world to UI
    /// space and placed just in front of the button's z.
    /// </summary>
    private void HintUseHellFire(Vector3 position)
    {
        position = MyLib.ChangePosition(position, ObjectManager.instance.cameraView, ObjectManager.instance.cameraUI);
        position.z = AdditionHellFireManager.instance.transform.position.z - 1;
        handTutorial.Hint(AdditionHellFireManager.instance.transform.position + new Vector3(0, 0, -1), position);
    }

    private bool showItem;

    private Coroutine smoothMoveCamera;

    /// <summary>
    /// Stops the current camera move, if one is running; pressing to pan calls this first.
    /// </summary>
    public void StopSetPosCamera()
    {
        if (smoothMoveCamera != null)
        {
            StopCoroutine(smoothMoveCamera);
        }
    }

    public void SetPositionCamera(Vector3 position)
    {
        StopSetPosCamera();
        smoothMoveCamera = StartCoroutine(SmoothMoveCamera(position));
    }

    /// <summary>
    /// Lerps with unscaled time, so it still runs while time is frozen for the hint. Each frame
    /// covers 5 × dt of the remaining distance, and Unity's approximate Vector3 equality ends the
    /// loop.
    /// </summary>
    private IEnumerator SmoothMoveCamera(Vector3 position)
    {
        position = GetPositionCameraInBound(position, ObjectManager.instance.cameraView);
        Vector3 start = ObjectManager.instance.cameraView.transform.position;
        position.z = start.z;
        while (ObjectManager.instance.cameraView.transform.position != position)
        {
            ObjectManager.instance.cameraView.transform.position = Vector3.Lerp(ObjectManager.instance.cameraView.transform.position, position, Time.unscaledDeltaTime * 5);
            yield return null;
        }
    }

    /// <summary>
    /// Order each frame: pan, pinch zoom, then the three drag followers.
    /// </summary>
    private void Update()
    {
        ScrollScreen();
        ZoomCamera();
        GetFortressAddition();
        GetItemAddition();
        GetItemHellFireAddition();
    }

    private IEnumerator UpdateDelaySetup(float timeRepeat)
    {
        while (true)
        {
            UpdateDelay();
            yield return new WaitForSeconds(timeRepeat);
        }
    }

    /// <summary>
    /// Offers the refill when lives are below the start and refills remain, or while an offer is
    /// still open (getHealthy false). The button can then appear again once an ad is ready.
    /// </summary>
    private void UpdateDelay()
    {
        if(Healthy < maxHealthy && countGetHealthy > 0 || !getHealthy)
        {
            ShowIncreaseHealthy();
        }
    }

    /// <summary>
    /// Match settings held in the static gameSetup. mapIndex is one-based, and towerOpen has one
    /// flag per tower type.
    /// </summary>
    public class GameSetup
    {
        public GameMode gameMode;
        public LevelMapManager.TypeLevel typeLevel;
        public int mapIndex = 1;
        public bool[] towerOpen = new bool[4];
        public List<ArmyBase.TypeArmy> listTypeHero = new List<ArmyBase.TypeArmy>();
        public List<DataInfoItem> listDataInfoItem = new List<DataInfoItem>();

        /// <summary>
        /// Only normal and deathMap have their own branches in this class; the other values take
        /// the paths that are not normal.
        /// </summary>
        public enum GameMode
        {
            normal = 0,
            endLess = 1,
            noWave = 2,
            deathMap = 3,
        }
    }
}
