/*
 * Runs the victory board. Setting CountStar opens it, plays the win sound and reveals the earned
 * stars one by one, while ShowBonus separately lays out the end-game rewards in a centered row
 * after a delay. Button presses arrive through OnUpOver: replay reloads the scene, continue
 * returns to the menu, feedback opens the feedback board, and home shows the hero experience board
 * or, with no hero, goes to the menu. Waits use unscaled time, and each scene load first sets
 * Time.timeScale back to 1.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BoardWin : MonoBehaviour
{
    [SerializeField]
    GameObject[] stars;
    [SerializeField]
    ButtonTotal buttonTotal;
    [SerializeField]
    NameTotal nameTotal;

    public BonusObject bonusGems;
    public BonusObject bonusElixir;
    public BonusObject bonusItem;
    [SerializeField]
    private GameObject boardInfoHeroEndGame;

    [SerializeField]
    private HeroManager[] heroManager;

    int countStar;


    void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += this.OnUpOver;

        // The three bonus objects act as templates and stay hidden until SetBonus places them or
        // clones the item one.
        bonusGems.gameObject.SetActive(false);
        bonusElixir.gameObject.SetActive(false);
        bonusItem.gameObject.SetActive(false);

        SetName();
    }

    private IEnumerator SetBonus()
    {
        yield return new WaitForSecondsRealtime(3);
        // The reward lookup uses the map index minus one together with the star count, so
        // CountStar should be set before the 3 second wait ends.
        DataBalance.BonusEndGame infoBonusGame = DataBalance.GetInfoBonusEndGame(GameManager.gameSetup.mapIndex - 1, CountStar);

        int countBonus = 0;
        if (infoBonusGame.countGems > 0)
        {
            countBonus++;
        }
        if (infoBonusGame.countElixir > 0)
        {
            countBonus++;
        }
        countBonus += infoBonusGame.typeItem.Length;

        // Centers the rewards one unit apart: gems, elixir and one item make 3 rewards, placed at
        // x -1, 0 and 1.
        float index = -(countBonus - 1) / 2f;

        if (infoBonusGame.countGems > 0)
        {
            bonusGems.Setup(infoBonusGame.countGems, new Vector3(index, 0, -1));
            index += 1;
        }

        if (infoBonusGame.countElixir > 0)
        {
            bonusElixir.Setup(infoBonusGame.countElixir, new Vector3(index, 0, -1));
            index += 1;
        }

        for (int i = 0; i < infoBonusGame.typeItem.Length; i++)
        {
            DataInfoItem dataItem = null;
            // For each item, every DataInfoItem under Resources/DataItem is loaded again, and the
            // first one with a matching type supplies the avatar.
            DataInfoItem[] dataItems = Resources.LoadAll<DataInfoItem>("DataItem");
            for (int j = 0; j < dataItems.Length; j++)
            {
                if (dataItems[j].typeItem == infoBonusGame.typeItem[i])
                {
                    dataItem = dataItems[j];
                    break;
                }
            }

            GameObject bonusItemObject = Instantiate(bonusItem.gameObject);
            bonusItemObject.transform.SetParent(bonusItem.transform.parent);
            bonusItemObject.GetComponent<BonusObject>().Setup(1, dataItem.avatar, new Vector3(index, 0, -1));
            index += 1;
        }
    }

    void SetName()
    {
        nameTotal.nameButtonHome.text = LoadData.textManager.textBoardGameOver.nameButtonHome;
        nameTotal.nameButtonReplay.text = LoadData.textManager.textBoardGameOver.nameButtonReplay;
    }

    private void OnUpOver(GameObject button)
    {
        if (button == buttonTotal.buttonReplay)
        {
            Time.timeScale = 1;
            Loading.LoadScene(SceneManager.GetActiveScene().name);
        }
        if (button == buttonTotal.buttonHome)
        {
            int countHero = 0;
            // The win board hides itself before either showing the hero board or loading the menu.
            gameObject.SetActive(false);
            bool hasHero = false;
            for (int i = 0; i < heroManager.Length; i++)
            {
                if (heroManager != null && heroManager[i].hero != null)
                {
                    hasHero = true;
                    countHero++;
                }
            }

            // Filled hero slots are spaced 2 units apart around zero, so 3 heroes get x -2, 0 and
            // 2. Every slot still gets ShowInfoHero, but only filled slots advance x, and the
            // second argument grows by 2 for each slot index.
            float positionX = -(countHero - 1);
            if (hasHero)
            {
                boardInfoHeroEndGame.GetComponent<BoardManager>().TurnOn();
                for (int i = 0; i < heroManager.Length; i++)
                {
                    heroManager[i].ShowInfoHero(positionX, i * 2f);
                    if (heroManager[i].hero != null)
                    {
                        positionX += 2;
                    }
                }
            }
            else
            {
                Time.timeScale = 1;
                Loading.LoadScene("Menu");
            }

        }
        if (button == buttonTotal.buttonFeedback)
        {
            UIManager.instance.TurnOnBoardFeedback();
        }
        if (button == buttonTotal.buttonContinue)
        {
            Time.timeScale = 1;
            Loading.LoadScene("Menu");
        }
    }


    public int CountStar
    {
        get
        {
            return countStar;
        }
        set
        {
            // Assigning the count is what opens the board and starts the star animation.
            countStar = value;
            gameObject.SetActive(true);
            StartCoroutine(SetStar(value));

            AudioManager.PlayStatic("Win");
        }
    }

    public void ShowBonus()
    {
        StartCoroutine(SetBonus());
    }

    IEnumerator SetStar(int count)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(false);
        }
        // Stars start hidden. After 1.3 s, each of the first count stars lights up 0.3 s apart
        // with a star sound, and the rest stay off.
        yield return new WaitForSecondsRealtime(1.3f);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < count);
            if (i < countStar)
            {
                AudioManager.PlayStatic("Star");
            }
            yield return new WaitForSecondsRealtime(0.3f);
        }
    }

    /// <summary>
    /// Inspector groups for the board's buttons and its localized button labels.
    /// </summary>
    [System.Serializable]
    class ButtonTotal
    {
        public GameObject buttonReplay;
        public GameObject buttonHome;
        public GameObject buttonFeedback;
        public GameObject buttonContinue;
    }

    [System.Serializable]
    class NameTotal
    {
        public TextMeshPro nameButtonHome;
        public TextMeshPro nameButtonReplay;
    }
}
