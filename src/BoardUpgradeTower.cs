/*
 * Runs the tower upgrade board. It loads saved tower levels into each InfoTowerDisplay, lets the
 * player pick a level slot, shows that slot's icon, text and star cost, and spends stars from
 * DataGame to raise the stored tower level. Selection goes through ChooseLevel, which starts a
 * coroutine that moves the stateChoose marker and calls ShowInfo. ShowInfo sets starUpgrade, which
 * CanUpgrade later checks and deducts. The star total lives in DataGame and this code reads and
 * writes it only through the allStar property, so each change also refreshes the on-screen count.
 * Reset zeroes every tower level and rebuilds the star total from the stars earned on each map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Spine.Unity;

public class BoardUpgradeTower : MonoBehaviour
{
    [SerializeField]
    private InfoTowerDisplay[] allInfoTowerDisplay;
    [SerializeField]
    private ButtonTotal buttonTotal;
    [SerializeField]
    private InfoDisplayLevelTower infoDisplayLevelTower;
    [SerializeField]
    private GameObject levelDefalt;
    [SerializeField]
    private GameObject stateChoose;
    [SerializeField]
    private GameObject effect;
    [SerializeField]
    private TextMesh textAllStar;
    [SerializeField]
    private NameTotal nameTotal;
    /// <summary>
    /// The slot currently shown. It stays null until the first ChangeControl coroutine runs, which
    /// is why the upgrade path checks it.
    /// </summary>
    private InfoLevelTower levelTowerChoosing;
    /// <summary>
    /// Cost of the shown slot, set by ShowInfo and spent by CanUpgrade.
    /// </summary>
    private int starUpgrade;
    /// <summary>
    /// Cost of a level 1 slot; each higher level adds 4 (see ShowInfo).
    /// </summary>
    private int starNeedUpgrade = 8;
    /// <summary>
    /// Handles kept so that a newer selection or warning can stop the running one before starting
    /// its own.
    /// </summary>
    private Coroutine changeControl;
    private Coroutine flickControl;

    #region Handle --------
    /// <summary>
    /// Reads straight from DataGame each time. Assigning saves the value, writes it to textAllStar
    /// and bounces that text, which is why SetUp assigns the property to itself just to refresh the
    /// display.
    /// </summary>
    private int allStar
    {
        get
        {
            return DataGame.GetAllStar();
        }
        set
        {
            DataGame.SetAllStar(value);
            textAllStar.text = string.Empty + value;
            MyLib.Bouncing(textAllStar.gameObject, 5, null);
        }
    }

    private void Start()
    {
        SetUp();
        ButtonSetup();
        SetName();
    }

    private void SetName()
    {
        nameTotal.buttonDone.text = LoadData.textManager.textBoardUpgradeTower.nameButton.nameButtonDone;
        nameTotal.buttonUpgrade.text = LoadData.textManager.textBoardUpgradeTower.nameButton.nameButtonUpgrade;
        nameTotal.nameBoard.text = LoadData.textManager.textBoardUpgradeTower.nameBoard;
    }

    private void ButtonSetup()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
    }

    private void OnUpOver(GameObject button)
    {
        if (button == buttonTotal.buttonUpgradeTower)
        {
            if (levelTowerChoosing != null)
            {
                if (levelTowerChoosing.canUpgrade)
                {
                    if (CanUpgrade())
                    {
                        // CanUpgrade has already deducted the stars by this point; the tower type
                        // comes from the slot's parent display.
                        FortressItem.TypeFortress typeFortress = levelTowerChoosing.transform.parent.GetComponent<InfoTowerDisplay>().typeTower;
                        int currentLevel = DataGame.GetLevelTower(typeFortress);
                        DataGame.SetLevelTower(typeFortress, currentLevel + 1);
                        // Switching the effect off first makes switching it on a fresh activation,
                        // even when an earlier upgrade left it active. It is then placed 1 unit in
                        // front on z and parented to the slot.
                        effect.SetActive(false);
                        effect.SetActive(true);
                        effect.transform.position = levelTowerChoosing.transform.position + new Vector3(0, 0, -1);
                        effect.transform.SetParent(levelTowerChoosing.transform, true);

                        levelTowerChoosing.transform.parent.GetComponent<InfoTowerDisplay>().SetLevel((currentLevel + 1));
                        // Moves the selection to the next slot after 0.4 s, capped at level 3.
                        // Upgrading from a level 2 slot selects allInfoLevelTower[2], while from
                        // level 3 it reselects the same slot, which ChooseLevel ignores.
                        int nextLevel = levelTowerChoosing.level + 1;
                        nextLevel = Mathf.Min(nextLevel, 3);
                        ChooseLevel(levelTowerChoosing.transform.parent.GetComponent<InfoTowerDisplay>().allInfoLevelTower[nextLevel - 1].gameObject, 0.4f);
                    }
                }
            }
        }
        if (button == buttonTotal.buttonReset)
        {
            Reset();
        }
        if (button == buttonTotal.buttonDone)
        {
            GetComponent<BoardManager>().TurnOff();
        }
        // Level slots carry InfoLevelTower, so clicking one plays a click and selects it with no
        // delay.
        if (button.GetComponent<InfoLevelTower>() != null)
        {
            AudioManager.PlayStatic("Click");
            ChooseLevel(button);
        }
    }

    /// <summary>
    /// Does nothing when the slot is already selected. Otherwise any pending delayed selection is
    /// stopped, so only the latest one takes effect.
    /// </summary>
    public void ChooseLevel(GameObject levelObj, float timeDelay = 0)
    {
        if (levelObj.GetComponent<InfoLevelTower>() != levelTowerChoosing)
        {
            if (changeControl != null)
            {
                StopCoroutine(changeControl);
            }
            changeControl = StartCoroutine(ChangeControl(levelObj, timeDelay));
        }
    }

    IEnumerator ChangeControl(GameObject levelObj, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        // The marker is placed 0.3 units behind the slot on z.
        stateChoose.transform.position = levelObj.transform.position + new Vector3(0, 0, 0.3f);
        levelTowerChoosing = levelObj.GetComponent<InfoLevelTower>();
        ShowInfo();
    }

    private void ShowInfo()
    {
        infoDisplayLevelTower.icon.sprite = levelTowerChoosing.icon.sprite;
        // Cost grows by 4 per level: level 1 costs 8, level 2 costs 12 and level 3 costs 16.
        starUpgrade = (levelTowerChoosing.level - 1) * 4 + starNeedUpgrade;
        infoDisplayLevelTower.textStarUpgrade.text = string.Empty + starUpgrade;
        infoDisplayLevelTower.titleText.text = levelTowerChoosing.titleText;
        infoDisplayLevelTower.infoText.text = levelTowerChoosing.infoText;
    }

    /// <summary>
    /// When the stars suffice, spends them as a side effect through allStar, so the new total is
    /// saved and redisplayed. Otherwise it flashes the warning and leaves the total unchanged.
    /// </summary>
    private bool CanUpgrade()
    {
        if (allStar >= starUpgrade)
        {
            allStar -= starUpgrade;
            return true;
        }
        else
        {
            WaringAllStar();
            return false;
        }
    }

    private void WaringAllStar()
    {
        if (flickControl != null)
        {
            StopCoroutine(flickControl);
        }
        flickControl = StartCoroutine(FlickControl());
    }

    private IEnumerator FlickControl()
    {
        // Three red and white cycles of 0.1 s each, about 0.6 s in all, ending on white.
        for (int i = 0; i < 3; i++)
        {
            textAllStar.color = Color.red;
            infoDisplayLevelTower.textStarUpgrade.color = Color.red;
            yield return new WaitForSeconds(0.1f);
            textAllStar.color = Color.white;
            infoDisplayLevelTower.textStarUpgrade.color = Color.white;
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void Reset()
    {
        for (int i = 0; i < allInfoTowerDisplay.Length; i++)
        {
            allInfoTowerDisplay[i].SetLevel(0);
            DataGame.SetLevelTower(allInfoTowerDisplay[i].typeTower, 0);
        }
        // The star total is rebuilt as the sum of GetStar for maps 0 to mapCurrent - 1; with
        // mapCurrent 3 it adds maps 0, 1 and 2.
        int allStarObtain = 0;
        int mapCurrent = DataGame.GetMapCurrent();
        for (int i = 0; i < mapCurrent; i++)
        {
            allStarObtain = allStarObtain + DataGame.GetStar(i);
        }
        allStar = allStarObtain;
        ChooseLevel(levelDefalt);
    }

    private void SetUp()
    {
        for (int i = 0; i < allInfoTowerDisplay.Length; i++)
        {
            int currentLevel = DataGame.GetLevelTower(allInfoTowerDisplay[i].typeTower);
            allInfoTowerDisplay[i].SetLevel(currentLevel);

            // Gives each display a reference back to this board.
            allInfoTowerDisplay[i].boardUpgradeTower = this;
        }
        // Selection runs through the coroutine, so levelTowerChoosing is still null until it runs.
        ChooseLevel(levelDefalt);
        allStar = allStar;
    }
    #endregion

    #region Class ---------- 
    /// <summary>
    /// Serializable groups so that the references can be set in the Inspector.
    /// </summary>
    [System.Serializable]
    class ButtonTotal
    {
        public GameObject buttonUpgradeTower = null;
        public GameObject buttonReset = null;
        public GameObject buttonDone = null;
    }
    [System.Serializable]
    class NameTotal
    {
        public TMPro.TextMeshPro nameBoard;
        public TextMesh buttonUpgrade;
        public TextMesh buttonDone;
    }
    [System.Serializable]
    class InfoDisplayLevelTower
    {
        public SpriteRenderer icon;
        public TextMesh textStarUpgrade;
        public TextMesh titleText;
        public TextMesh infoText;
    }
    #endregion
}
