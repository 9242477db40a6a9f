using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button of the tower bar. CreateItem() makes the tower item that is dragged onto a slot; the
/// build there pays the tower's price (onBuild) and adds it to what the slot sells back. A locked
/// button (Active false) takes no touch; while the money does not cover the price it is greyed and
/// makes nothing.
/// </summary>
public class AdditionFortressManager : MonoBehaviour
{
    [SerializeField]
    private GameObject fortressSource;
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private TextMesh textCost;
    [SerializeField]
    private GameObject lockObject;

    private List<GameObject> listFortress = new List<GameObject>();
    private bool active = true;

    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
            GetComponent<Collider2D>().enabled = value;
            lockObject.SetActive(!value);
        }
    }

    public int Cost
    {
        get
        {
            return DataFortress.GetCostBuild(fortressSource.GetComponent<FortressItem>().typeFortress);
        }
    }

    private void Start()
    {
        textCost.text = string.Empty + Cost;
        if (GameManager.instance != null)
        {
            GameManager.instance.AddCallbackOnChangeMoney(CheckMoney);
            CheckMoney();
        }
    }

    private bool CanBuild()
    {
        return GameManager.instance == null || GameManager.instance.Money >= Cost;
    }

    private void CheckMoney()
    {
        spriteRenderer.color = CanBuild() ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    public GameObject CreateItem()
    {
        if (!CanBuild())
        {
            return null;
        }
        GameObject item = MyLib.PullingObject(listFortress, fortressSource, true);
        item.transform.position = transform.position + new Vector3(0, 0, -1);
        item.GetComponent<FortressItem>().onBuild = OnBuild;
        return item;
    }

    private void OnBuild(FortressItem fortressItem)
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.Money -= Cost;
        }
        fortressItem.costFortress += Cost;
    }
}
