/// <summary>
/// A button of the tower and hero popups; UpgradeManager runs ItemAction when it is tapped.
/// </summary>
public interface PopupItemInterface
{
    void ItemAction();
}
