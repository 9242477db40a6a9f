/*
 * Holds the text and renderer references for one ranking row. SetRank shows ranks 1 to 3 as medal
 * sprites and larger ranks as text.
 */
using TMPro;
using UnityEngine;

public class UserPropetyObj : MonoBehaviour {
    [SerializeField]
    Sprite[] top;
    [SerializeField]
    SpriteRenderer rankRender;
    public GameObject ownBG;
    public TextMeshPro nameText;
    public TextMeshPro idText;
    public TextMeshPro scoreText;
    public TextMeshPro rankText;
    public Renderer avatarRenderer;
    public void SetRank(int rank) {
        if (rank > 3) {
            rankText.text = rank.ToString();
            rankRender.gameObject.SetActive(false);
        }
        else if (rank > 0) {
            rankText.text = string.Empty;
            rankRender.gameObject.SetActive(true);
            // Rank 1 uses top[0], so top needs at least three sprites.
            rankRender.sprite = top[rank - 1];
        }
        else
        {
            // Zero or negative ranks show neither text nor sprite.
            rankText.text = string.Empty;
            rankRender.gameObject.SetActive(false);
        }
    }
}
