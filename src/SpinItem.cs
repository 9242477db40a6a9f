/*
 * Describes one spin-wheel prize: its item type, category and count, with the count shown as text
 * on start.
 */
using UnityEngine;
using TMPro;
public class SpinItem : MonoBehaviour
{
    public ItemBase.TypeItem typeItem;
    
    [SerializeField]
    TextMeshPro textCount;
    public int count;
    public TypeItemSpin typeItemSpin;
    public enum TypeItemSpin
    {
        item,
        elixir,
        gem,
    }
    public Sprite avatar
    {
        get {
            // Depends on child order: the icon must be the second child with a SpriteRenderer.
            return transform.GetChild(1).GetComponent<SpriteRenderer>().sprite;
        }
    }
    void Start()
    {
        // A count of 3 shows "x3".
        textCount.text = "x" +count;
    }
}
