using UnityEngine;

/// <summary>
/// Marks a collider of the map as a wall: heroes walk round it (GridController) and never stop in it.
/// </summary>
public class Wall : MonoBehaviour
{
}
