/*
 * Shows its range indicator whenever it is enabled, and ActiveRanger shows or hides it on demand.
 */
using UnityEngine;

public class RangerItem : MonoBehaviour
{
    [SerializeField] GameObject rangerObj;
    private void OnEnable() {
        ActiveRanger(true);
    }
    public void ActiveRanger(bool active){
        rangerObj.SetActive(active);
    }
}
