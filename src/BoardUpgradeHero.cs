using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The hero board of the menu: pick a hero (a HeroItem), buy it with gems, pick one of its skills
/// and raise that skill's level with exp. It shows the player's gems and tells when it closes.
/// </summary>
public class BoardUpgradeHero : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro textGem;
    [SerializeField]
    private TextMeshPro textNameHero;
    [SerializeField]
    private TextMeshPro textExpHero;
    [SerializeField]
    private TextMeshPro textCostHero;
    [SerializeField]
    private TextMeshPro textCostSkill;
    [SerializeField]
    private GameObject buttonBuyHero;
    [SerializeField]
    private GameObject buttonUpgradeSkillHero;
    [SerializeField]
    private GameObject buttonExit;
    [SerializeField]
    private SkillHeroUpgrade[] allSkillHeroUpgrade;

    // Skill levels run 0..5 (DataBalance.timeSkillHeroAntelope is read by the skill4 level).
    private const int maxLevelSkill = 5;
    private InfoHeroUpgrade[] allInfoHeroUpgrade;
    private ArmyBase.TypeArmy typeHero = ArmyBase.TypeArmy.heroArrow;
    private SkillHeroUpgrade skillChoosing;

    public event Action onDisable;

    public int Gem
    {
        set { textGem.text = "" + value; }
    }

    private void Awake()
    {
        allInfoHeroUpgrade = Resources.LoadAll<InfoHeroUpgrade>("InfoHeroUpgrade");
        skillChoosing = allSkillHeroUpgrade[0];
    }

    private void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
    }

    public void TurnOn()
    {
        Gem = DataGame.Gems;
        ChooseHero(typeHero);
    }

    private void OnUpOver(GameObject button)
    {
        if (button.GetComponent<HeroItem>() != null)
        {
            AudioManager.PlayStatic("Click");
            ChooseHero((ArmyBase.TypeArmy)button.GetComponent<HeroItem>().index);
        }
        if (button.GetComponent<SkillHeroUpgrade>() != null)
        {
            AudioManager.PlayStatic("Click");
            ChooseSkill(button.GetComponent<SkillHeroUpgrade>());
        }
        if (button == buttonBuyHero && DataGame.Gems >= DataBalance.GetCostHero(typeHero))
        {
            DataGame.Gems -= DataBalance.GetCostHero(typeHero);
            DataHero.BuyHero(typeHero);
            Gem = DataGame.Gems;
            UIMenuManager.instance.Gems = DataGame.Gems;
            ChooseHero(typeHero);
        }
        if (button == buttonUpgradeSkillHero)
        {
            int level = DataHero.GetLevelSkill(typeHero, skillChoosing.typeSkill);
            if (level < maxLevelSkill && DataGame.Exp >= DataBalance.GetCostUpgradeExp(level + 1))
            {
                // The menu's Exp setter saves the new total too.
                UIMenuManager.instance.Exp = DataGame.Exp - DataBalance.GetCostUpgradeExp(level + 1);
                DataHero.SetLevelSkill(typeHero, skillChoosing.typeSkill, level + 1);
                ChooseSkill(skillChoosing);
            }
        }
        if (button == buttonExit)
        {
            GetComponent<BoardManager>().TurnOff();
        }
    }

    /// <summary>
    /// Shows the hero: its name, the exp it still needs for its next level, its price and Buy while
    /// it is not owned, Upgrade once it is, and the level pips of its skills.
    /// </summary>
    private void ChooseHero(ArmyBase.TypeArmy typeHero)
    {
        this.typeHero = typeHero;
        for (int i = 0; i < allInfoHeroUpgrade.Length; i++)
        {
            if (allInfoHeroUpgrade[i].typeArmy == typeHero)
            {
                textNameHero.text = allInfoHeroUpgrade[i].nameHero;
            }
        }
        textExpHero.text = "" + DataHero.GetExpForLevel(typeHero);
        textCostHero.text = "" + DataBalance.GetCostHero(typeHero);
        buttonBuyHero.SetActive(!DataHero.IsBought(typeHero));
        buttonUpgradeSkillHero.SetActive(DataHero.IsBought(typeHero));
        for (int i = 0; i < allSkillHeroUpgrade.Length; i++)
        {
            allSkillHeroUpgrade[i].SetLevel(DataHero.GetLevelSkill(typeHero, allSkillHeroUpgrade[i].typeSkill));
        }
        ChooseSkill(skillChoosing);
    }

    private void ChooseSkill(SkillHeroUpgrade skill)
    {
        skillChoosing = skill;
        int level = DataHero.GetLevelSkill(typeHero, skill.typeSkill);
        skill.SetLevel(level);
        textCostSkill.text = "" + DataBalance.GetCostUpgradeExp(level + 1);
    }

    private void OnDisable()
    {
        if (onDisable != null)
        {
            onDisable();
        }
    }

    /// <summary>
    /// A hero of the board; index is its place in the board's list, its ArmyBase.TypeArmy.
    /// </summary>
    public class HeroItem : MonoBehaviour
    {
        public int index;
    }
}
