/*
 * Calls the virtual OnCollisionRival, which subclasses fill in, when a 2D trigger enters whose
 * GetLayerMask value equals layerCollision.
 */
using Defense;
using UnityEngine;

public class SkillCollisionBase : MonoBehaviour
{
	[HideInInspector]
	public LayerMask layerCollision;

	private void OnTriggerEnter2D(Collider2D col)
	{
		if ((int)col.gameObject.GetLayerMask() == (int)layerCollision)
		{
			OnCollisionRival(col);
		}
	}

	public virtual void OnCollisionRival(Collider2D col)
	{
	}
}
