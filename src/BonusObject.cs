using TMPro;
using UnityEngine;

/// <summary>
/// One reward on the win board: how many, and for an item the item's picture.
/// </summary>
public class BonusObject : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro textCount;
    [SerializeField]
    private SpriteRenderer icon;

    public void Setup(int count, Vector3 localPosition)
    {
        gameObject.SetActive(true);
        transform.localPosition = localPosition;
        textCount.text = "+" + count;
    }

    public void Setup(int count, Sprite avatar, Vector3 localPosition)
    {
        icon.sprite = avatar;
        Setup(count, localPosition);
    }
}
