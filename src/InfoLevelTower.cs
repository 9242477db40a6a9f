/*
 * Represents one level slot of a tower on the upgrade board. It shows whether that level is
 * upgraded, available or locked, and holds the title and info text that BoardUpgradeTower
 * displays. SetState drives the visuals and the canUpgrade flag. GetTextInfo fills the text from
 * the parent InfoTowerDisplay's tower type and this slot's level, so level must already be set and
 * the parent must carry InfoTowerDisplay when it is called.
 */
using UnityEngine;

public class InfoLevelTower : MonoBehaviour
{
    [HideInInspector]
    public bool canUpgrade;
    [HideInInspector]
    public int level;
    [HideInInspector]
    public string titleText;
    [HideInInspector]
    public string infoText;

    public SpriteRenderer icon;
    [SerializeField]
    private GameObject stateUpgradedObj = null;
    [SerializeField]
    private GameObject stateCanUpgradeObj = null;
    [SerializeField]
    private GameObject stateCannotUpgradeObj = null;


    public void SetState(StateLevel state)
    {
        // Only CannotUpgrade sets _EffectAmount to 1 and tints the icon half grey; the other
        // states use 0 and white.
        icon.material.SetFloat("_EffectAmount", state == StateLevel.CannotUpgrade ? 1 : 0);
        icon.color = state == StateLevel.CannotUpgrade ? new Color(0.5f, 0.5f, 0.5f, 1) : Color.white;

        canUpgrade = state == StateLevel.CanUpgrade ? true : false;
        // Exactly one of the three state objects is active.
        stateUpgradedObj.SetActive(state == StateLevel.Upgraded ? true : false);
        stateCanUpgradeObj.SetActive(state == StateLevel.CanUpgrade ? true : false);
        stateCannotUpgradeObj.SetActive(state == StateLevel.CannotUpgrade ? true : false);
    }

    public void GetTextInfo()
    {
        FortressItem.TypeFortress typeFortress = transform.parent.GetComponent<InfoTowerDisplay>().typeTower;

        // A level outside 1 to 3 leaves titleText as it was.
        if (typeFortress == FortressItem.TypeFortress.fortressSoldier)
        {
            if (level == 1)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerSoldier.infoLevel1;
            }
            if (level == 2)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerSoldier.infoLevel2;
            }
            if (level == 3)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerSoldier.infoLevel3;
            }
        }
        else if (typeFortress == FortressItem.TypeFortress.fortressCannon)
        {
            if (level == 1)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerCannon.infoLevel1;
            }
            if (level == 2)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerCannon.infoLevel2;
            }
            if (level == 3)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerCannon.infoLevel3;
            }
        }
        else if (typeFortress == FortressItem.TypeFortress.fortressMagic)
        {
            if (level == 1)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerMagic.infoLevel1;
            }
            if (level == 2)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerMagic.infoLevel2;
            }
            if (level == 3)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerMagic.infoLevel3;
            }
        }
        else if (typeFortress == FortressItem.TypeFortress.fortressArrow)
        {
            if (level == 1)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerArrow.infoLevel1;
            }
            if (level == 2)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerArrow.infoLevel2;
            }
            if (level == 3)
            {
                titleText = LoadData.textManager.textInfoLevelAllTower.towerArrow.infoLevel3;
            }
        }

        // Text before the first dash becomes the title and the part after it becomes the info;
        // anything after a second dash is dropped. The info is then passed through
        // Extension.DownLine with 20.
        string[] singleInfo = titleText.Split('-');
        titleText = singleInfo[0];
        infoText = singleInfo[1];

        infoText = Extension.DownLine(infoText, 20);

    }

    public enum StateLevel
    {
        Upgraded,
        CanUpgrade,
        CannotUpgrade,
    }
}
