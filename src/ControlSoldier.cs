using UnityEngine;

/// <summary>
/// Button of the upgrade popup (and of a soldier): starts moving the rally flag of the slot's
/// soldier towers; the next drag on the map places it.
/// </summary>
public class ControlSoldier : MonoBehaviour, PopupItemInterface
{
    [HideInInspector]
    public FortressManager fortressManager;
    public System.Action onControlSoldier;

    public void ItemAction()
    {
        for (int i = 0; i < fortressManager.listFortressItem.Count; i++)
        {
            FortressSoldier fortressSoldier = fortressManager.listFortressItem[i].GetComponent<FortressSoldier>();
            if (fortressSoldier != null)
            {
                fortressSoldier.ActiveMoveSoldier();
            }
        }
        if (onControlSoldier != null)
        {
            onControlSoldier();
        }
    }
}
