using UnityEngine;

/// <summary>
/// The build popup of an empty slot (ObjectManager.buildTowerLevel1): SetParent places it on the
/// slot; a tap on one of its towers builds that tower there and closes it.
/// </summary>
public class AdditionFortressPopupManager : MonoBehaviour
{
    private FortressManager fortressManager;

    private void Start()
    {
        OnButton.CreateButtonControl().onUpOver += OnUpOver;
    }

    public void SetParent(FortressManager fortressManager)
    {
        this.fortressManager = fortressManager;
        Vector3 position = fortressManager.transform.position;
        position.z = transform.position.z;
        transform.position = position;
    }

    private void OnUpOver(GameObject button)
    {
        AdditionFortressPopup popup = button.GetComponent<AdditionFortressPopup>();
        if (popup == null || !gameObject.activeSelf || fortressManager == null || fortressManager.countLevel > 0)
        {
            return;
        }
        GameObject item = popup.additionFortressManager.CreateItem();
        if (item != null)
        {
            item.GetComponent<FortressItem>().fortressManager = fortressManager;
            fortressManager.BuildFortress(item);
            item.GetComponent<FortressItem>().OnAction();
            gameObject.SetActive(false);
        }
    }
}
