using UnityEngine;

/// <summary>
/// A button of the item bar: the item's picture and how many the player holds.
/// </summary>
public class ItemDisplay : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer avatar;
    [SerializeField]
    protected TextMesh textCount;
    [HideInInspector]
    public ItemBase.TypeItem typeItem;

    public void SetUp(Sprite avatar, int count, ItemBase.TypeItem typeItem)
    {
        this.avatar.sprite = avatar;
        this.typeItem = typeItem;
        SetCount(count);
    }

    public virtual void SetCount(int count)
    {
        textCount.text = string.Empty + count;
    }
}
