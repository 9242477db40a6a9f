/*
 * Drives the fortress upgrade popup. SetupUpgrade fills up to three UpgradeItem slots from a
 * FortressManager's items and points the sell, target and soldier controls at that manager.
 * Presses arrive through the shared OnButton release event and go to any PopupItemInterface
 * component on the pressed object, with a click sound. While the popup is enabled, the hero UI is
 * moved out of view, and it is restored on disable. The Setup overloads turn each control's
 * collider on or off.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeManager : MonoBehaviour
{
    public GameObject[] upgradeItems;
    public SellButton sellFortress;
    public ChooseTarget chooseTarget;
    public ControlSoldier controlSoldier;
    public Sprite iconDefault;
    public GameObject upgradeExtra1;
    public GameObject upgradeExtra2;
    [SerializeField]
    GameObject UIHero;
    void OnEnable()
    {
        ActiveUIHero(false);
    }
    void OnDisable()
    {
        ActiveUIHero(true);
    }
    void ActiveUIHero(bool active)
    {
        if (active)
        {
            UIHero.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            // Moves the hero UI far off instead of deactivating it, so its objects stay active.
            UIHero.transform.localPosition = new Vector3(0f, -1000f, -1000f);
        }
    }
    void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
    }
    void OnUpOver(GameObject button)
    {
        PopupItemInterface popupItem = button.GetComponent<PopupItemInterface>();
        // Pressed objects without a PopupItemInterface are ignored here and play no sound.
        if (popupItem != null)
        {
            AudioManager.PlayStatic("Click");
            popupItem.ItemAction();
        }
    }
    public void SetOff()
    {
        // This only plays the closing animation; the popup is not disabled here.
        GetComponent<Animator>().Play("ItemUpgradeOff");
    }
    public void SetupUpgrade(FortressManager fortressManager)
    {
        List<FortressItem> listFortressItem = fortressManager.listFortressItem;
        int count = listFortressItem.Count;
        //
        for(int i=0; i<3; i++)
        {
            // Hides all three slots first, so slots with no matching item stay hidden.
            // upgradeItems needs at least three entries.
            upgradeItems[i].SetActive(false);
        }
        bool activeControlSoldier = false;
        for (int i=0; i<count; i++)
        {
            FortressItem fortressItem = listFortressItem[i];
            int index = fortressItem.indexFortress;
            // The slot comes from indexFortress, which must be in the range 0 to 2. Two items with
            // the same index would share one slot, and the later item would win.
            upgradeItems[index].SetActive(true);
            upgradeItems[index].GetComponent<UpgradeItem>().fortressItem = fortressItem;
            upgradeItems[index].GetComponent<UpgradeItem>().SetCost();
            // The reset means the first press on this slot only previews the cost.
            upgradeItems[index].GetComponent<UpgradeItem>().countClick = 0;
            upgradeItems[index].GetComponent<UpgradeItem>().CheckCanUpgrade();
            if(fortressItem.countLevel1 > 2)
            {
                // The labels are applied in order: cost, then "+" at level 3, then "Max" when a
                // side branch is full. The last one written is shown.
                upgradeItems[index].GetComponent<UpgradeItem>().ExtraCost();
            }
            if (fortressItem.countLevel2 == 3 || fortressItem.countLevel3 == 3)
            {
                upgradeItems[index].GetComponent<UpgradeItem>().ExtraMax();
            }
            upgradeItems[index].GetComponent<UpgradeItem>().SetIcon(fortressItem.icon);
            upgradeItems[index].GetComponent<UpgradeItem>().upgradeManager = this;
            upgradeItems[index].GetComponent<UpgradeItem>().ConnectVsFortress(fortressItem.gameObject);
            if (fortressItem.GetComponent<FortressSoldier>() != null)
            {
                // The soldier control is shown if any item has a FortressSoldier component.
                activeControlSoldier = true;
            }
        }
        controlSoldier.gameObject.SetActive(activeControlSoldier);
        sellFortress.fortressManager = fortressManager;
        // Must follow the manager assignment above, because ShowTextSell reads the manager's
        // items.
        sellFortress.ShowTextSell();
        chooseTarget.fortressManager = fortressManager;
        chooseTarget.SetIcon(fortressManager.typeChooseTarget);
        controlSoldier.fortressManager = fortressManager;
    }
    public void Setup(bool activeUpgradeTower1, bool activeUpgradeTower2, bool activeUpgradeTower3,
               bool activeControlSoldier, bool activeChooseTarget, bool activeSell)
    {
        upgradeItems[0].GetComponent<Collider2D>().enabled = activeUpgradeTower1;
        upgradeItems[1].GetComponent<Collider2D>().enabled = activeUpgradeTower2;
        upgradeItems[2].GetComponent<Collider2D>().enabled = activeUpgradeTower3;
        controlSoldier.GetComponent<Collider2D>().enabled = activeControlSoldier;
        chooseTarget.GetComponent<Collider2D>().enabled = activeChooseTarget;
        sellFortress.GetComponent<Collider2D>().enabled = activeSell;
        // The six-argument form always enables both extra colliders. The eight-argument form then
        // overrides them.
        upgradeExtra1.GetComponent<Collider2D>().enabled = true;
        upgradeExtra2.GetComponent<Collider2D>().enabled = true;
    }
    public void Setup(bool activeUpgradeTower1, bool activeUpgradeTower2, bool activeUpgradeTower3,
               bool activeControlSoldier, bool activeChooseTarget, bool activeSell,
               bool activeUpgradeExtra1, bool activeUpgradeExtra2)
    {
        Setup(activeUpgradeTower1, activeUpgradeTower2, activeUpgradeTower3, activeControlSoldier, activeChooseTarget, activeSell);
        upgradeExtra1.GetComponent<Collider2D>().enabled = activeUpgradeExtra1;
        upgradeExtra2.GetComponent<Collider2D>().enabled = activeUpgradeExtra2;
    }
}
