using UnityEngine;

/// <summary>
/// The menu's shop board. Only its tabs are written here, for the in-game shop; the menu fills in
/// the board.
/// </summary>
public class BoardShop : MonoBehaviour
{
    public enum TypeShop
    {
        Shop1,
        Shop2,
        Shop3,
        Shop4
    }
}
