using TMPro;
using UnityEngine;

/// <summary>
/// A row of the Facebook board: the avatar and the name of the player or of a friend.
/// </summary>
public class InfoUserDisplay : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer avatar;
    [SerializeField]
    private TextMeshPro textName;

    public void Setup(Sprite avatar, string nameUser)
    {
        this.avatar.sprite = avatar;
        textName.text = nameUser;
    }
}
