/*
 * Drives one of two side-branch upgrade buttons shown for a fortress item at level 3. indexExtra
 * (1 or 2) selects whether it raises countLevel2 or countLevel3. A press charges money, upgrades
 * the item, adds the price to costFortress so the resale value grows, and refreshes the level pips
 * and cost label. CheckCanUpgrade runs on each money change, decides whether presses act and greys
 * the icon when they cannot. The branches exclude each other, because each is allowed only while
 * the other's count is 0.
 */
using UnityEngine;
using System.Collections;

public class UpgradeExtraItem : MonoBehaviour, PopupItemInterface
{
    [SerializeField]
    GameObject line;
    [HideInInspector]
    public FortressItem fortressItem;
    [SerializeField]
    SpriteRenderer spriteRenderer;
    [SerializeField]
    GameObject[] levelObject;
    [SerializeField]
    int indexExtra;
    [SerializeField]
    TextMesh costText;
    //
    public System.Action onUpgradeExtra1;
    //
    bool canUpgrade;
    //
    void Start()
    {
        GameManager.instance.AddCallbackOnChangeMoney(CheckCanUpgrade);
    }
    public void ItemAction()
    {
        // canUpgrade comes from the last CheckCanUpgrade call, so this gate reflects money at that
        // time.
        if (!canUpgrade) return;
        if(indexExtra == 1)//upgrade vu khi phụ
        {
                // Each branch caps at 3 levels. Once capped, a press falls through and only
                // refreshes the label.
                if (fortressItem.countLevel2 < 3)
                {
                    if (onUpgradeExtra1 != null) onUpgradeExtra1();
                    //get cost
                    int cost = DataFortress.GetCostUpgradeLevel2(fortressItem.typeFortress, fortressItem.countLevel2);
                    fortressItem.UpgradeLevel2();
                    SetLevel(fortressItem.countLevel2);
                    GameManager.instance.Money -= cost;
                    //add cost
                    fortressItem.costFortress += cost;
                }
        }
        else if (indexExtra == 2)//upgrade vu khi phụ 2
        {
            if (fortressItem.countLevel3 < 3)
            {
                //get cost
                int cost = DataFortress.GetCostUpgradeLevel3(fortressItem.typeFortress, fortressItem.countLevel3);
                fortressItem.UpgradeLevel3();
                SetLevel(fortressItem.countLevel3);
                GameManager.instance.Money -= cost;
                //add cost
                fortressItem.costFortress += cost;
            }
        }
        // Runs even when no upgrade happened, showing the next price or "Max".
        SetCost();
    }
    //
    public void ConnectVsParent(GameObject parent)
    {
		// A coroutine cannot start on an inactive object, so the line animation is skipped when
		// this object is hidden.
		if (gameObject.activeInHierarchy)
		{
        	line.SetActive(false);
        	StartCoroutine(LineControl(parent));
		}
    }
    IEnumerator LineControl(GameObject parent)
    {
        line.SetActive(true);
        float scale = 0f;
        while (scale < 1f)
        {
            // Scale grows by 5 per second, so the line reaches full length in about 0.2 seconds of
            // game time.
            scale += Time.deltaTime * 5f;
            // The line is re-anchored at the parent on every frame, so it follows the parent if it
            // moves. The z value is offset 0.1 from this item.
            Vector3 pos = parent.transform.position;
            pos.z = transform.position.z + 0.1f;
            line.transform.position = pos;
            MyLib.LookAt(line, gameObject, 0f);
            line.transform.localScale = new Vector3(scale, 1f, 1f);
            yield return null;
        }
    }
    //
    public void SetIcon(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }
    //
    public void SetCost()
    {
        if (indexExtra == 1)
        {
            if (fortressItem.countLevel2 < 3)
            {
                int cost = DataFortress.GetCostUpgradeLevel2(fortressItem.typeFortress, fortressItem.countLevel2);
                costText.text = "" + cost;
            }
            else
            {
                costText.text = "Max";
            }
        }
        else if (indexExtra == 2)
        {
            if (fortressItem.countLevel3 < 3)
            {
                int cost = DataFortress.GetCostUpgradeLevel3(fortressItem.typeFortress, fortressItem.countLevel3);
                costText.text = "" + cost;
            }
            else
            {
                costText.text = "Max";
            }
            
        }
    }
     public void CheckCanUpgrade()
     {
         if(indexExtra == 1)
         {
             int cost = DataFortress.GetCostUpgradeLevel2(fortressItem.typeFortress, fortressItem.countLevel2);
             // At the cap this stays true, which keeps the icon white. For example, with
             // countLevel2 at 1, a cost of 150 and money of 120, it is false and the icon turns
             // grey.
             canUpgrade = (cost <= GameManager.instance.Money || fortressItem.countLevel2 >=3) && (fortressItem.countLevel3 == 0);
         }
         else if (indexExtra == 2)
         {
             int cost = DataFortress.GetCostUpgradeLevel3(fortressItem.typeFortress, fortressItem.countLevel3);
             canUpgrade = (cost <= GameManager.instance.Money || fortressItem.countLevel3 >= 3) && (fortressItem.countLevel2 == 0);
         }
         if (canUpgrade)
         {
             spriteRenderer.color = Color.white;
         }
         else
         {
             spriteRenderer.color = new Color(0.5f, 0.5f, 0.5f, 1f);
         }
     }
     public void SetLevel(int level)
     {
        // Turns on the first `level` pips: level 2 with three pips shows the first two.
        for(int i=0; i< levelObject.Length; i++)
        {
            if(i < level)
            {
                levelObject[i].SetActive(true);
            }
            else
            {
                levelObject[i].SetActive(false);
            }
        }
     }
}
