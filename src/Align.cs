/*
 * Draws a gizmo cross in the serialized color, centred on this object: one vertical and one
 * horizontal line, each 200 units long.
 */
using UnityEngine;



public class Align : MonoBehaviour
{
	[SerializeField] private Color color = Color.white;


	private void OnDrawGizmos()
	{
		Gizmos.color = color;
		Gizmos.DrawLine(transform.position + new Vector3(0f, 100f, 0f), transform.position + new Vector3(0f, -100f, 0f));
		Gizmos.DrawLine(transform.position + new Vector3(100f, 0f, 0f), transform.position + new Vector3(-100f, 0f, 0f));
	}
}
