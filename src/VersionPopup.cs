/*
 * Writes "Ver." followed by the app version into this object's TextMesh.
 */
using TMPro;
using UnityEngine;

public class VersionPopup : MonoBehaviour {
	void Start () 
	{
		GetComponent<TextMesh>().text = "Ver." + Application.version;
	}
}
