using UnityEngine;

/// <summary>
/// Button of the upgrade popup that switches the slot's target rule Nearest → Weakest → Strongest
/// and shows the rule's icon.
/// </summary>
public class ChooseTarget : MonoBehaviour, PopupItemInterface
{
    [HideInInspector]
    public FortressManager fortressManager;
    [SerializeField]
    private SpriteRenderer spriteIcon;
    [SerializeField]
    private Sprite[] icons;

    public void ItemAction()
    {
        int count = System.Enum.GetValues(typeof(FortressItem.TypeChooseTarget)).Length;
        fortressManager.typeChooseTarget = (FortressItem.TypeChooseTarget)(((int)fortressManager.typeChooseTarget + 1) % count);
        SetIcon(fortressManager.typeChooseTarget);
    }

    public void SetIcon(FortressItem.TypeChooseTarget typeChooseTarget)
    {
        spriteIcon.sprite = icons[(int)typeChooseTarget];
    }
}
