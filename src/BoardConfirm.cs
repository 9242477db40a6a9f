using UnityEngine;

/// <summary>
/// The yes/no board. The battle scene only holds it (UIManager.boardConfirm); the menu's boards
/// ask their questions through it.
/// </summary>
public class BoardConfirm : MonoBehaviour
{
}
