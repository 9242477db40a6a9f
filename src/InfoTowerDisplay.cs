/*
 * Shows a tower's three upgrade tiers: SetLevel caps the level at 3 and marks each tier upgraded,
 * upgradable or locked, and a click on the tower button sends the next tier to boardUpgradeTower.
 */
using UnityEngine;

public class InfoTowerDisplay : MonoBehaviour
{
    public FortressItem.TypeFortress typeTower;
    public InfoLevelTower[] allInfoLevelTower;
    [SerializeField] private GameObject maxLevel;
    [SerializeField] private GameObject buttonTower;

    [HideInInspector] public BoardUpgradeTower boardUpgradeTower;
    /// <summary>
    /// Tiers already bought, from 0 to 3; this is also the index of the next tier.
    /// </summary>
    private int level;

    private void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
    }

    private void OnUpOver(GameObject button)
    {
        if (button == buttonTower)
        {
            AudioManager.PlayStatic("Click");
            // At level 3 no tier is left to offer.
            if (level < 3)
            {
                boardUpgradeTower.ChooseLevel(allInfoLevelTower[level].gameObject, 0);
            }
        }
    }
    
    public void SetLevel(int level)
    {
        level = Mathf.Min(level, 3);
        maxLevel.SetActive(level == 3);
        this.level = level;
        // For example, level 1 marks tier 1 upgraded, tier 2 upgradable and tier 3 locked.
        for (int i = 0; i < 3; i++)
        {
            allInfoLevelTower[i].level = i + 1;
            allInfoLevelTower[i].GetTextInfo();
            if (i < level) allInfoLevelTower[i].SetState(InfoLevelTower.StateLevel.Upgraded);
            else if (i == level) allInfoLevelTower[i].SetState(InfoLevelTower.StateLevel.CanUpgrade);
            else allInfoLevelTower[i].SetState(InfoLevelTower.StateLevel.CannotUpgrade);
        }
    }
}
