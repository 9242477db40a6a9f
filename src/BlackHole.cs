using UnityEngine;

/// <summary>
/// The hole that ItemBlackHole opens; holeObject is the part scaled to the hole's reach.
/// </summary>
public class BlackHole : MonoBehaviour
{
    public GameObject holeObject;
}
