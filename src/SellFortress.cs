/*
 * Confirms a sale: when pressed, it calls Sell on the FortressManager that the sell button
 * assigned beforehand.
 */
using UnityEngine;

public class SellFortress : MonoBehaviour, PopupItemInterface
{
    private FortressManager FortressManager;
    public FortressManager fortressManager
    {
        get
        {
            return FortressManager;
        }
        set
        {
            FortressManager = value;
        }
    }
    public void ItemAction()
    {
        fortressManager.Sell();
    }
}
