/*
 * Drives one level marker on a map. Active toggles its collider and swaps the lock and unlock
 * objects, and the setters pick star and level sprites from arrays and move the marker to one of
 * three fixed local slots.
 */
using UnityEngine;

public class LevelMapManager : MonoBehaviour
{
    public enum TypeLevel
    {
        Easy,
        Normal,
        Hard,
    }

    [SerializeField]
    private GameObject lockObj;
    [SerializeField]
    private GameObject unlockObj;
    [SerializeField]
    private Sprite[] spriteStars;
    [SerializeField]
    private SpriteRenderer spriteRendererStar;
    [SerializeField]
    private Sprite[] spriteLevels;
    [SerializeField]
    private SpriteRenderer spriteRendererLevel;

    public GameObject boderChooseLevelMap;

    public TypeLevel typeLevel;

    public void Active(bool active)
    {
        GetComponent<Collider2D>().enabled = active;
        lockObj.SetActive(!active);
        unlockObj.SetActive(active);
    }

    public void SetStarDisplay(int star)
    {
        // Star values are offset by three, so 3 picks spriteStars[0] and 4 picks [1]. Star must be
        // at least 3.
        spriteRendererStar.sprite = spriteStars[star - 3];
    }

    public void SetLevelDisplay(int level)
    {
        // Levels are 1-based, so level 1 picks spriteLevels[0].
        spriteRendererLevel.sprite = spriteLevels[level - 1];
    }

    public void SetIndexPosition(int index)
    {
        Vector3[] posLevelMap = new Vector3[] {
            new Vector3(-0.04f, 0f, 0f),
            new Vector3(1.04f, 0f, 0f),
            new Vector3(2.2f, 0f, 0f),
        };

        // Index is 1-based over the three positions, so 2 places the marker at x 1.04.
        transform.localPosition = posLevelMap[index - 1];
    }
}
