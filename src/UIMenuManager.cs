/*
 * Runs the main menu: registers one button handler, fills labels and counters from saved data, and
 * opens boards or starts maps when a button is released. OnUpOverStay dispatches by button name,
 * or by a TargetChooseMap component for map nodes. Each name is checked in its own if, not an
 * else-if chain. The map scrolls only while every board in board is inactive. Gems and Exp are
 * write-only properties that refresh their labels, and Exp also saves its value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;
using MyGame;
using ValnoTec;

public class UIMenuManager : MonoBehaviour
{
    [SerializeField]
    private GameObject boardHero;
    public GameObject boardSelectHero;
    [SerializeField]
    private GameObject boardUpgradeTower;
    [SerializeField]
    private GameObject boardShop;
    [SerializeField]
    private GameObject boardGetExp;
    [SerializeField]
    private GameObject boardGetGift;
    [SerializeField]
    private GameObject boardSettings;
    [SerializeField]
    private GameObject boardQuest;
    [SerializeField]
    private GameObject notification;
    [SerializeField]
    private GameObject boardInfo;
    [SerializeField]
    private GameObject boardWiki;
    [SerializeField]
    private GameObject boardRemovalAds;
    [SerializeField]
    private GameObject boardFeedback;

    [SerializeField]
    private GameObject boardFacebook;

    [SerializeField]
    private BoardConfirm boardConfirm;

    [SerializeField]
    private TextMesh textGems;
    [SerializeField]
    private TextMesh textExp;
    [SerializeField]
    private TextMesh textStar;
    [Header("ObjectLoadData")]
    [SerializeField]
    private GameObject[] board;
    [SerializeField]
    private ScrollView scrollMap;
    [SerializeField]
    private GameObject boundMap;

    [Header("SetNameButton")]
    [SerializeField]
    private NameButton nameButton;
    [Serializable]
    class NameButton
    {
        public TextMesh buttonQuest;
        public TextMesh buttonShop;
        public TextMesh buttonHero;
        public TextMesh buttonTower;
        public TextMesh buttonGift;
        public TextMesh buttonGetExp;
        public TextMesh buttonLeaderBoard;
        public TextMesh buttonFb;
        public TextMesh buttonFeedback;
    }
    /// <summary>
    /// Set in Awake so other scripts can reach the menu from their Start; the last instance to wake
    /// replaces any earlier one.
    /// </summary>
    public static UIMenuManager instance = null;
    /// <summary>
    /// Static, so it keeps its value across scene loads and the start sound plays only on the first
    /// menu visit of a run.
    /// </summary>
    public static bool playSoundStartGame = false;
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOverStay += OnUpOverStay;
        LoadDataObject();
        // Returning false while any board is open keeps the map from scrolling behind it.
        scrollMap.condition = () =>
        {
            for (int i = 0; i < board.Length; i++)
            {
                if (board[i].activeSelf)
                {
                    return false;
                }
            }
            return true;
        };
        Gems = DataGame.Gems;
        Exp = DataGame.Exp;
        SetNameButtonUI();
        int star = 0;
        // Sums stars for indexes 0 to current-1; with current map 3 that is indexes 0, 1 and 2.
        for (int i = 0; i < DataGame.GetMapCurrent(); i++)
        {
            star += DataGame.GetStar(i);
        }
        textStar.text = "" + star;
        AudioManager.ChangeAudioBackgroundStatic("SoundMenu");
        Vector3 bounScale = boundMap.transform.localScale;
        // Stretches the bound's x by the screen's aspect ratio relative to 16:9. At 1920×1080 it
        // stays the same; at 2340×1080 it grows by about 1.22.
        bounScale.x *= (float)(Screen.width * 9) / (float)(Screen.height * 16);
        boundMap.transform.localScale = bounScale;
        // The counter is static, so once the removal-ads board has been opened twice, its open
        // button is also turned off on later menu loads.
        if(BoardRemovalAds.countOpenBoard == 2)
        {
            boardRemovalAds.GetComponent<BoardRemovalAds>().TurnOffButtonOpenBoard();
        }
    }

    private void SetNameButtonUI()
    {
        nameButton.buttonQuest.text = LoadData.textManager.textUIMenu.nameButtonQuest;
        nameButton.buttonShop.text = LoadData.textManager.textUIMenu.nameButtonShop;
        nameButton.buttonHero.text = LoadData.textManager.textUIMenu.nameButtonHero;
        nameButton.buttonTower.text = LoadData.textManager.textUIMenu.nameButtonTower;
        nameButton.buttonGift.text = LoadData.textManager.textUIMenu.nameButtonGift;
        nameButton.buttonGetExp.text = LoadData.textManager.textUIMenu.nameButtonGetExp;
        nameButton.buttonLeaderBoard.text = LoadData.textManager.textUIMenu.nameButtonLeaderBoard;
        nameButton.buttonFb.text = LoadData.textManager.textUIMenu.nameButtonFb;
        nameButton.buttonFeedback.text = LoadData.textManager.textUIMenu.nameButtonFeedback;
    }
    /// <summary>
    /// Write-only: it updates and bounces the label and stores nothing, so the saved gem count must
    /// be changed separately, as GetPrize does.
    /// </summary>
    public int Gems
    {
        set
        {
            textGems.text = "" + value;
            MyLib.Bouncing(textGems.gameObject, 5f, null);
        }
    }

    /// <summary>
    /// Unlike Gems, this also writes the value to DataGame.Exp, so assigning it both shows and
    /// saves it.
    /// </summary>
    public int Exp
    {
        set
        {
            textExp.text = "" + value;
            MyLib.Bouncing(textExp.gameObject, 5f, null);
            DataGame.Exp = value;
        }
    }

    private void LoadDataObject()
    {
        StartCoroutine(ControlOff());
    }

    IEnumerator ControlOff()
    {
        // Auto load UI
        for (int i = 0; i < board.Length; i++)
        {
            board[i].SetActive(true);
        }
        Loading.Pause();
        yield return new WaitForSecondsRealtime(1f);
        for (int i = 0; i < board.Length; i++)
        {
            board[i].SetActive(false);
        }
        Loading.Resume();
        // This wait uses scaled time, unlike the one above.
        yield return new WaitForSeconds(1f);
        if(playSoundStartGame == false)
        {
            AudioManager.PlayStatic("StartGamePlay");
            UIMenuManager.playSoundStartGame = true;
        }
    }

    private void OnUpOverStay(GameObject button)
    {
        if (button.name == "ButtonHero")
        {
            boardHero.GetComponent<BoardManager>().TurnOn();
            boardHero.GetComponent<BoardUpgradeHero>().TurnOn();
        }
        // Map nodes are recognised by component, not by name, and a press on a locked map (canPlay
        // false) does nothing.
        if (button.GetComponent<TargetChooseMap>() != null && button.GetComponent<TargetChooseMap>().canPlay == true)
        {
            // Map 1 skips the star check and hero selection and loads the tutorial scene.
            if(button.GetComponent<TargetChooseMap>().countMap == 1)
            {
                Loading.LoadScene("Tutorial1");
                FbAtlanlytics.LogEvent("Choi map 1");
            }
            else
            {
                int totalStar = 0;
                for (int i = 0; i < DataGame.GetMapCurrent(); i++)
                {
                    totalStar += DataGame.GetStar(i);
                }
                int map = button.GetComponent<TargetChooseMap>().countMap;
                // The requirement is looked up by zero-based index, so map 6 reads entry 5.
                int starNeed = DataBalance.GetStarToPlay(map - 1);
                if (totalStar >= starNeed)
                {
                    boardSelectHero.GetComponent<BoardManager>().TurnOn();
                    GameManager.gameSetup.gameMode = GameManager.GameSetup.GameMode.normal;
                    GameManager.gameSetup.towerOpen = new bool[] { true, true, true, true };
                    // Maps below 5 always start on Easy with the last argument true. From map 5
                    // on, the difficulty saved for that map is cast to TypeLevel.
                    if (map < 5)
                    {
                        boardSelectHero.GetComponent<BoardSelectHero>().ShowBoard(button.GetComponent<TargetChooseMap>().countMap, LevelMapManager.TypeLevel.Easy, true);
                    }
                    else
                    {
                        int typeLevel = DataGame.GetLevelMap(map - 1);
                        boardSelectHero.GetComponent<BoardSelectHero>().ShowBoard(map, (LevelMapManager.TypeLevel)typeLevel, false);
                    }
                }
                else
                {
                    // The notice is split at '@' and starNeed is placed between the first two
                    // parts, so the text needs at least one '@'. Any text after a second '@' is
                    // dropped.
                    string[] splitText = LoadData.textManager.textNoticeNotEnoughStar.Split('@');
                    boardConfirm.Confirm(splitText[0] + starNeed + splitText[1],
                        () =>
                        {
                            // After confirmation, each sibling map shows its target only if it is
                            // already passed and has fewer than 5 stars. With current map 4, map 2
                            // with 3 stars shows it, and map 4 hides its marker.
                            Transform mapParent = button.transform.parent;
                            for (int i = 0; i < mapParent.childCount; i++)
                            {
                                if (mapParent.GetChild(i).GetComponent<TargetChooseMap>() != null)
                                {
                                    TargetChooseMap itemMap = mapParent.GetChild(i).GetComponent<TargetChooseMap>();
                                    int indexMap = itemMap.countMap - 1;
                                    bool active = DataGame.GetStar(indexMap) < 5 && indexMap + 1 < DataGame.GetMapCurrent();
                                    itemMap.ActiveTarget(active);
                                }
                            }
                        }
                        );
                }
            }
        }
        if (button.name == "ButtonBoardUpgradeTower")
        {
            boardUpgradeTower.GetComponent<BoardManager>().TurnOn();
        }
        // Without a connection the board stays closed and HaveConnectionInterNet shows the
        // notification instead.
        if (button.name == "ButtonGetExp" && HaveConnectionInterNet())
        {
            boardGetExp.GetComponent<BoardGetExp>().Open();
        }
        if (button.name == "ButtonShop")
        {
            boardShop.GetComponent<BoardManager>().TurnOn();
            boardShop.GetComponent<BoardShop>().typeShop = BoardShop.TypeShop.Shop1;
        }
        if (button.name == "ButtonGift")
        {
            boardGetGift.GetComponent<BoardManager>().TurnOn();
        }
        // A free spin: the wheel stops on a prize drawn at random, the prize is paid, and the next
        // free spin is eight hours away.
        if (button.name == "ButtonSpin" && boardGetGift.GetComponentInChildren<CountTimeSpin>().hasSpin)
        {
            SpinItem[] prizes = boardGetGift.GetComponentsInChildren<SpinItem>();
            SpinItem prize = prizes[UnityEngine.Random.Range(0, prizes.Length)];
            LuckySpine luckySpine = boardGetGift.GetComponentInChildren<LuckySpine>();
            // The prize is paid from the wheel's onComplete, so nothing is granted until the spin
            // finishes. The spin timer is reset at once.
            luckySpine.onComplete = () => GetPrize(prize);
            luckySpine.SetAngle(prize.transform);
            boardGetGift.GetComponentInChildren<CountTimeSpin>().SetNextTime();
        }
        if (button.name == "ButtonSettings")
        {
            boardSettings.GetComponent<BoardManager>().TurnOn();
        }
        if (button.name == "ButtonCredit")
        {
            boardInfo.GetComponent<BoardManager>().TurnOn();
        }
        if (button.name == "ButtonQuest")
        {
            boardQuest.GetComponent<BoardManager>().TurnOn();
            boardQuest.GetComponent<BoardQuest.BoardQuest>().Setup();
        }
        // Same as ButtonShop: opens the shop on Shop1, while ButtonOpenExp opens it on Shop4.
        if(button.name == "ButtonOpenGem")
        {
            boardShop.GetComponent<BoardManager>().TurnOn();
            boardShop.GetComponent<BoardShop>().typeShop = BoardShop.TypeShop.Shop1;
        }
        if (button.name == "ButtonOpenExp")
        {
            boardShop.GetComponent<BoardManager>().TurnOn();
            boardShop.GetComponent<BoardShop>().typeShop = BoardShop.TypeShop.Shop4;
        }
        if (button.name == "ButtonWiki")
        {
            boardWiki.GetComponent<BoardManager>().TurnOn();
        }
        if (button.name == "ButtonHome")
        {
            Loading.LoadScene("StartGame");
        }
        // Each open raises the static counter. On the second open the board's opening button is
        // turned off, matching the check in Start.
        if(button.name == "ButtonRemoveAds")
        {
            boardRemovalAds.GetComponent<BoardManager>().TurnOn();
            BoardRemovalAds.countOpenBoard++;
            if (BoardRemovalAds.countOpenBoard == 2)
            {
                boardRemovalAds.GetComponent<BoardRemovalAds>().TurnOffButtonOpenBoard();
            }
        }
        // The leaderboard opens only when GoogleService.googleServiver has been set.
        if(button.name == "ButtonShowLeaderBoard" && GoogleService.googleServiver != null)
        {
            GoogleService.googleServiver.ShowLeaderboardUI();
        }
        if(button.name == "ButtonLoginFb")
        {
            FacebookUnity.FacebookManager.instance.LoginFacebook();
        }
        if (button.name == "ButtonBoardFb")
        {
            boardFacebook.GetComponent<BoardManager>().TurnOn();
        }
        if (button.name == "ButtonFeedback")
        {
            boardFeedback.GetComponent<BoardManager>().TurnOn();
        }
    }
    /// <summary>
    /// Pays a spin prize by its type. Items add count to the stored item amount, and gems add to
    /// DataGame.Gems and then refresh the label. Elixir goes through Exp, which both shows and
    /// saves it. Any other type pays nothing.
    /// </summary>
    private void GetPrize(SpinItem prize)
    {
        if (prize.typeItemSpin == SpinItem.TypeItemSpin.item)
        {
            DataGame.SetCountItem(prize.typeItem, DataGame.GetCountItem(prize.typeItem) + prize.count);
        }
        if (prize.typeItemSpin == SpinItem.TypeItemSpin.gem)
        {
            DataGame.Gems += prize.count;
            Gems = DataGame.Gems;
        }
        if (prize.typeItemSpin == SpinItem.TypeItemSpin.elixir)
        {
            Exp = DataGame.Exp + prize.count;
        }
    }

    /// <summary>
    /// Returns true whenever any network is reachable. Otherwise it switches the notification off
    /// and on to restart it, fades it and returns false.
    /// </summary>
    private bool HaveConnectionInterNet()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }
        else
        {
            notification.SetActive(false);
            notification.SetActive(true);
            notification.GetComponent<EffectManager>().Fade(0.5f, 1f);
            return false;
        }
    }
}
