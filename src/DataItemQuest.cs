/*
 * Quest asset with an index, avatar and a per-index hidden flag persisted in PlayerPrefs.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="DataQuest",menuName = "Game/BoardQuest/DataQuest")]
public class DataItemQuest : ScriptableObject
{
    public int indexQuest;
    public Sprite avatar;

    public bool Hide
    {
        get
        {
            // A missing key returns 0, so hidden defaults to false.
            return PlayerPrefs.GetInt("ClaimQuest" + indexQuest) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ClaimQuest" + indexQuest, value ? 1 : 0);
        }
    }
}
