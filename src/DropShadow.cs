using UnityEngine;

/// <summary>
/// Empty component with a Start hook that does nothing.
/// </summary>
public class DropShadow : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
}
