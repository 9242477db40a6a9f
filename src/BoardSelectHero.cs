/*
 * Builds the pre-level board and the setup handed to the battle. ShowBoard stores the map, enables
 * the difficulty buttons up to the given level and selects it. SetHero and GetTeam then rebuild
 * the team from the hero type saved per slot and the hero assets loaded once in Awake. Play writes
 * the map, level, unlocked heroes and owned items into GameManager.gameSetup before loading the
 * scene, and every button tap arrives through one OnUpOver handler.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The board before a level: the map, its difficulty, the hero team saved by the pop-up, and Play,
/// which fills GameManager.gameSetup and loads the battle scene.
/// </summary>
public class BoardSelectHero : MonoBehaviour
{
    public GameObject boardUpgradeHero;
    [SerializeField]
    private PopUpSelectHero popUpSelectHero;
    [SerializeField]
    private GameObject buttonOpenPopUpHero;
    [SerializeField]
    private GameObject buttonPlay;
    [SerializeField]
    private GameObject buttonExit;
    [SerializeField]
    private TextMeshPro textMap;
    [SerializeField]
    private GameObject chooseLevel;
    [SerializeField]
    private LevelMapManager[] levelMaps;
    [SerializeField]
    private SpriteRenderer[] avatarHeroes;
    [SerializeField]
    private TextMeshPro[] nameHeroes;

    private int map;
    private LevelMapManager.TypeLevel typeLevel;
    private InfoHeroUpgrade[] allInfoHeroUpgrade;

    private void Awake()
    {
        allInfoHeroUpgrade = Resources.LoadAll<InfoHeroUpgrade>("InfoHeroUpgrade");
    }

    private void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
    }

    /// <summary>
    /// onlyEasy hides the difficulty choice; otherwise every level up to typeLevel can be chosen.
    /// </summary>
    public void ShowBoard(int map, LevelMapManager.TypeLevel typeLevel, bool onlyEasy)
    {
        this.map = map;
        textMap.text = "" + map;
        chooseLevel.SetActive(!onlyEasy);
        for (int i = 0; i < levelMaps.Length; i++)
        {
            // Levels compare by their enum order, so every button whose level is at or before the
            // given one is enabled.
            levelMaps[i].Active(levelMaps[i].typeLevel <= typeLevel);
        }
        ChooseLevel(typeLevel);
        SetHero();
        // When TutorialSelectHero returns false, the play-game tutorial step is started instead.
        if (!TutorialMenu.instance.TutorialSelectHero())
        {
            TutorialMenu.instance.TutorialPlayGame();
        }
    }

    /// <summary>
    /// Shows the saved team in the board's slots.
    /// </summary>
    public void SetHero()
    {
        InfoHeroSelect[] team = GetTeam();
        for (int i = 0; i < team.Length; i++)
        {
            avatarHeroes[i].gameObject.SetActive(team[i].unlock);
            avatarHeroes[i].sprite = team[i].avatar;
            nameHeroes[i].text = team[i].unlock ? team[i].nameHero : string.Empty;
        }
    }

    private InfoHeroSelect[] GetTeam()
    {
        // There is one entry per avatar slot, so nameHeroes needs at least as many entries as
        // avatarHeroes.
        InfoHeroSelect[] team = new InfoHeroSelect[avatarHeroes.Length];
        for (int i = 0; i < team.Length; i++)
        {
            team[i] = new InfoHeroSelect();
            team[i].typeHero = DataGame.GetTypeHeroActive(i);
            for (int j = 0; j < allInfoHeroUpgrade.Length; j++)
            {
                InfoHeroUpgrade info = allInfoHeroUpgrade[j];
                if (info.typeArmy == team[i].typeHero)
                {
                    // A hero counts only if its asset is not locked and it has been bought. A slot
                    // whose type matches no asset keeps unlock false and a null avatar, so SetHero
                    // hides it and Play leaves it out.
                    team[i].unlock = !info.lockHero && DataHero.IsBought(info.typeArmy);
                    team[i].avatar = info.avatar;
                    team[i].nameHero = info.nameHero;
                }
            }
        }
        return team;
    }

    private void ChooseLevel(LevelMapManager.TypeLevel typeLevel)
    {
        this.typeLevel = typeLevel;
        for (int i = 0; i < levelMaps.Length; i++)
        {
            levelMaps[i].boderChooseLevelMap.SetActive(levelMaps[i].typeLevel == typeLevel);
        }
    }

    private void OnUpOver(GameObject button)
    {
        if (button == buttonOpenPopUpHero)
        {
            popUpSelectHero.ShowListHero(allInfoHeroUpgrade, GetTeam());
        }
        // These checks are not exclusive, and any tapped button carrying a LevelMapManager is
        // taken as a difficulty choice.
        LevelMapManager levelMap = button.GetComponent<LevelMapManager>();
        if (levelMap != null)
        {
            ChooseLevel(levelMap.typeLevel);
        }
        if (button == buttonExit)
        {
            GetComponent<BoardManager>().TurnOff();
        }
        if (button == buttonPlay)
        {
            Play();
        }
    }

    private void Play()
    {
        GameManager.gameSetup.mapIndex = map;
        GameManager.gameSetup.typeLevel = typeLevel;
        // The static setup's lists are cleared first so entries from an earlier play are not kept.
        // The hero list stays empty if no slot is unlocked.
        GameManager.gameSetup.listTypeHero.Clear();
        InfoHeroSelect[] team = GetTeam();
        for (int i = 0; i < team.Length; i++)
        {
            if (team[i].unlock)
            {
                GameManager.gameSetup.listTypeHero.Add(team[i].typeHero);
            }
        }
        // Every item the player owns is taken along.
        GameManager.gameSetup.listDataInfoItem.Clear();
        DataInfoItem[] dataItems = Resources.LoadAll<DataInfoItem>("DataItem");
        for (int i = 0; i < dataItems.Length; i++)
        {
            // Item assets are loaded from Resources on each Play, and only those with a count
            // above zero are passed on.
            if (DataGame.GetCountItem(dataItems[i].typeItem) > 0)
            {
                GameManager.gameSetup.listDataInfoItem.Add(dataItems[i]);
            }
        }
        Loading.LoadScene("GamePlay");
    }
}
