/*
 * Shows the resale value of a fortress group and, when pressed, activates the sell-confirmation
 * object and hands it the same FortressManager. Disabling this button hides that object again.
 */
using UnityEngine;

public class SellButton : MonoBehaviour, PopupItemInterface
{
    [HideInInspector]
    public FortressManager fortressManager;
    public void ItemAction()
    {
        sellObject.gameObject.SetActive(true);
        sellObject.fortressManager = fortressManager;
    }
    //
    [SerializeField]
    SellFortress sellObject;
    [SerializeField]
    TextMesh costText;
    //
    void OnDisable()
    {
        sellObject.gameObject.SetActive(false);
    }
    public void ShowTextSell()
    {
        for(int i=0; i< fortressManager.listFortressItem.Count; i++)
        {
            // Registers this method as each item's cost-change callback, so the label refreshes
            // whenever an item's cost changes.
            fortressManager.listFortressItem[i].onChangeCostFortress = ShowTextSell;
        }
        int cost = 0;
        for (int i=0; i< fortressManager.listFortressItem.Count; i++)
        {
            cost += fortressManager.listFortressItem[i].costFortress;
        }
        // Resale is 40% of the summed costs, truncated by integer division: costs 100 and 75 give
        // 175*2/5 = 70.
        costText.text = "" + cost * 2 / 5;
    }
}
