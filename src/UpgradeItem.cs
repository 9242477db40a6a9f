/*
 * Runs the main upgrade button for one fortress item in the upgrade popup. Below level 3 it uses
 * two presses: with countClick at 0, a press only shows the default icon and the cost. The next
 * press charges the cost, upgrades level 1, hides the ranges and clears GameManager's
 * fortressManager. At level 3, a press instead moves the shared upgradeExtra panel under this
 * button and sets up both of its UpgradeExtraItem children for this fortress. Start registers
 * CheckCanUpgrade for money changes, so affordability is rechecked each time money changes.
 */
using UnityEngine;
using System.Collections;

public class UpgradeItem : MonoBehaviour, PopupItemInterface
{
    [SerializeField]
    SpriteRenderer spriteRenderer;
    [SerializeField]
    GameObject line;
    [HideInInspector]
    public FortressItem fortressItem;
    [HideInInspector]
    public UpgradeManager upgradeManager;
    [SerializeField]
    TextMesh costText;
    //
    bool canUpgrade;
    public GameObject upgradeExtra;
    //
    [HideInInspector]
    public int countClick;
    //
    public System.Action onOpenUpgradeExtra;
    //
    void Start()
    {
        GameManager.instance.AddCallbackOnChangeMoney(CheckCanUpgrade);
    }
    void OnEnable()
    {
        upgradeExtra.SetActive(false);
    }
    public void ItemAction()
    {
		// Any press closes the extra panel, even one that the canUpgrade gate then rejects.
		upgradeExtra.SetActive(false);
		//
        if (!canUpgrade) return;
        if (fortressItem.countLevel1 < 3)
        {
            if (countClick == 0)
            {
                SetIcon(upgradeManager.iconDefault);
                SetCost();
            }
            else
            {
                //get cost
                int cost = DataFortress.GetCostUpgradeLevel1(fortressItem.typeFortress, fortressItem.countLevel1);
                fortressItem.UpgradeLevel1();
                fortressItem.fortressManager.ActiveAllRanger(false);
                GameManager.instance.fortressManager = null;
                // Reset here and then incremented below, so after an upgrade countClick is 1 and
                // the next press upgrades without the preview step.
                countClick = 0;
                GameManager.instance.Money -= cost;
                //add cost
                fortressItem.costFortress += cost;
            }
            countClick++;
        }
        else
        {
            if (onOpenUpgradeExtra != null) onOpenUpgradeExtra();
            upgradeExtra.SetActive(true);
            // The single panel is re-parented to whichever button opened it.
            upgradeExtra.transform.SetParent(transform);
            upgradeExtra.transform.position = transform.position;
            // Children 0 and 1 are the two extra branches. fortressItem must be assigned before
            // the later calls, which read it.
            upgradeExtra.transform.GetChild(0).GetComponent<UpgradeExtraItem>().fortressItem = fortressItem;
            upgradeExtra.transform.GetChild(1).GetComponent<UpgradeExtraItem>().fortressItem = fortressItem;
            upgradeExtra.transform.GetChild(0).GetComponent<UpgradeExtraItem>().ConnectVsParent(gameObject);
            upgradeExtra.transform.GetChild(1).GetComponent<UpgradeExtraItem>().ConnectVsParent(gameObject);
            upgradeExtra.transform.GetChild(0).GetComponent<UpgradeExtraItem>().SetIcon(fortressItem.iconExtra1);
            upgradeExtra.transform.GetChild(1).GetComponent<UpgradeExtraItem>().SetIcon(fortressItem.iconExtra2);
            upgradeExtra.transform.GetChild(0).GetComponent<UpgradeExtraItem>().SetLevel(fortressItem.countLevel2);
            upgradeExtra.transform.GetChild(1).GetComponent<UpgradeExtraItem>().SetLevel(fortressItem.countLevel3);
            upgradeExtra.transform.GetChild(0).GetComponent<UpgradeExtraItem>().CheckCanUpgrade();
            upgradeExtra.transform.GetChild(1).GetComponent<UpgradeExtraItem>().CheckCanUpgrade();
            upgradeExtra.transform.GetChild(0).GetComponent<UpgradeExtraItem>().SetCost();
            upgradeExtra.transform.GetChild(1).GetComponent<UpgradeExtraItem>().SetCost();
        }
    }
    //
    public void CheckCanUpgrade()
    {
        int cost = DataFortress.GetCostUpgradeLevel1(fortressItem.typeFortress, fortressItem.countLevel1);
        // This stays true at level 3 or more, so a press can still reach the branch that opens the
        // extra panel.
        canUpgrade = cost <= GameManager.instance.Money || fortressItem.countLevel1 >= 3;
        if (canUpgrade)
        {
            spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            spriteRenderer.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
    }
    //
    public void SetCost()
    {
        int cost = DataFortress.GetCostUpgradeLevel1(fortressItem.typeFortress, fortressItem.countLevel1);
        costText.text = "" + cost;
    }
    //
    public void OffCost()
    {
        costText.text = "";
    }
    //
    public void ExtraCost()
    {
        costText.text = "+";
    }
    //
    public void ExtraMax()
    {
        costText.text = "Max";
    }
    //
    public void SetIcon(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }
    //
    public void ConnectVsFortress(GameObject fortress)
    {
        line.SetActive(false);
        StartCoroutine(LineControl(fortress));
    }
    IEnumerator LineControl(GameObject fortress)
    {
        // Waits 0.2 seconds of game time before the line appears and then grows it over roughly
        // another 0.2 seconds.
        yield return new WaitForSeconds(0.2f);
        line.SetActive(true);
        float scale = 0f;
        while (scale < 1f)
        {
            scale += Time.deltaTime * 5f;
            Vector3 pos = fortress.transform.position + new Vector3(0.15f, 0.15f, 0f);
            pos.z = transform.position.z + 0.1f;
            line.transform.position = pos;
            MyLib.LookAt(line, gameObject, 0f);
            line.transform.localScale = new Vector3(scale, 1f, 1f);
            yield return null;
        }
    }
}
