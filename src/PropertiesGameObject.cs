using UnityEngine;

/// <summary>
/// Keeps a renderer's own sortingOrder, so that MyLib.SetLayer can shift it from that base.
/// </summary>
public class PropertiesGameObject : MonoBehaviour
{
    public int layer;
}
