/*
 * Sets a pop-up text's string, font size and icon; the one-argument form clears the icon and uses
 * font size 30.
 */
using UnityEngine;


public class TextPop : MonoBehaviour
{
    [SerializeField]
    private TextMesh textMesh;
    [SerializeField]
    private SpriteRenderer icon;

    public void Pop(string text)
    {
        textMesh.text = text;
        icon.sprite = null;
        textMesh.fontSize = 30;

    }

    public void Pop(string text, int sizeText, Sprite icon)
    {
        textMesh.text = text;
        this.icon.sprite = icon;
        textMesh.fontSize = sizeText;

    }

}
