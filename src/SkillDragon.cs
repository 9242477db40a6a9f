/*
 * Flies a projectile along a Bezier curve that rises from its position, swings back behind it,
 * passes above the target and comes down onto it. Fire builds the six control points and samples
 * the curve, Move steps through the samples frame by frame, and OnCollisionEndPoint handles the
 * impact. The impact deals area damage credited to attacker, plays a pooled explosion and a sound,
 * shakes the camera and disables the projectile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillDragon : MonoBehaviour
{
	[HideInInspector]
	public float rangerBullet;

	[HideInInspector]
	public float damage;

	[HideInInspector]
	public GameObject attacker;

	[SerializeField]
	private GameObject effectSource;

	[HideInInspector]
	public LayerMask layerEnemy;

	private List<GameObject> listEffect = new List<GameObject>();

	public void Fire(Vector3 positionTarget)
	{
		List<Vector3> list = new List<Vector3>();
		Vector3 position = base.transform.position;
		Vector3 positionTop = base.transform.position + new Vector3(0f, 2f, 0f);
		// direction is 1 when the target lies to the right and -1 otherwise, so the two behind
		// points land 1 and 2 units on the side away from the target, at heights based on the
		// target's y.
		int direction = ((!(positionTarget.x > position.x)) ? (-1) : 1);
		Vector3 positionBehindNear = new Vector3(positionTop.x - direction * 1f, positionTarget.y + 2f, position.z);
		Vector3 positionBehindFar = new Vector3(positionTop.x - direction * 2f, positionTarget.y + 1f, positionTarget.z);
		Vector3 positionAboveTarget = new Vector3(positionTarget.x, positionTarget.y + 3f, positionTarget.z);
		list.Add(position);
		list.Add(positionTop);
		list.Add(positionBehindNear);
		list.Add(positionBehindFar);
		list.Add(positionAboveTarget);
		list.Add(positionTarget);
		List<Vector3> listPoint = Bezier.GetListPositionCurve(list.ToArray(), 5f * Time.unscaledDeltaTime);
		StartCoroutine(Move(listPoint));
	}

	private IEnumerator Move(List<Vector3> listPoint)
	{
		float i = 0;
		while (i < listPoint.Count)
		{
			// Facing the point before moving there points the projectile along the curve.
			MyLib.LookAt(base.gameObject, listPoint[(int)i]);
			base.transform.position = listPoint[(int)i];
			yield return null;
			// Higher timeScale skips points; below 1 the fractions add up to the next point.
			i += Time.timeScale;
		}
		OnCollisionEndPoint();
	}

	private void OnCollisionEndPoint()
	{
		// Every collider within rangerBullet on the enemy layer is hit and must carry a
		// CharacterBase.
		Collider2D[] cols = Physics2D.OverlapCircleAll(base.transform.position, rangerBullet, layerEnemy);
		for (int i = 0; i < cols.Length; i++)
		{
			cols[i].GetComponent<CharacterBase>().Hit(damage, attacker);
		}
		GameObject effect = MyLib.PullingObject(listEffect, effectSource, true);
		effect.transform.position = base.transform.position;
		effect.GetComponent<EffectManager>().Off(2f);
		base.transform.position += new Vector3(0f, 0f, -1000f);
		GetComponent<EffectManager>().Off(3f);
		// Scrolling is disabled while the camera shakes and enabled again when the shake ends, as
		// for the other explosions.
		GameManager.instance.CanScrollScreen = false;
		ObjectManager.instance.cameraView.GetComponent<G_Camera>().Vibrate(0.5f, 0.5f, 0f, delegate
		{
			GameManager.instance.CanScrollScreen = true;
		});
		AudioManager.PlayStatic("DragonExplosion");
		base.gameObject.SetActive(false);
	}
}
