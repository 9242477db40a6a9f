using UnityEngine;

/// <summary>
/// What the wave preview and the wiki show of an enemy (on each enemy prefab): its name, its icon
/// and the scale of its skeleton on the wiki board.
/// </summary>
public class InfoDisplayEnemy : MonoBehaviour
{
    public string nameEnemy;
    public Sprite iconEnemy;
    public float scaleSkeleton = 1;
}
