/*
 * Drops a projectile straight down to a given height after a random wait of up to one second. On
 * landing it damages every enemy within radius 1, plays a pooled explosion and disables itself,
 * and subclasses can replace the landing by overriding OnCollision.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletSuperSocket : MonoBehaviour
{
	[HideInInspector]
	public float damage;

	[SerializeField]
	private GameObject effectCollsionSource;

	[SerializeField]
	private float timeScale = 0.9f;

	[HideInInspector]
	public LayerMask layerEnemy;

	private List<GameObject> listEffectCollision = new List<GameObject>();

	public void Fire(float yMin)
	{
		StartCoroutine(DropControl(yMin));
	}

	private IEnumerator DropControl(float yMin)
	{
		float gravityScale = 1f;
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f));
		float t = 0f;
		float y0 = base.transform.position.y;
		// This solves y0 - 4.9 g t^2 = yMin for the fall time, so a drop of 19.6 takes 2 units of
		// scaled time; with timeScale at 0.9 that stretches a little in real time.
		float tTarget = Mathf.Sqrt((y0 - yMin) / (gravityScale * 4.9f));
		while (t < tTarget)
		{
			// The position is set before t advances, so the last frame drawn can sit slightly
			// above yMin, and the impact happens there.
			float y = y0 - gravityScale * 4.9f * t * t;
			base.transform.position = new Vector3(base.transform.position.x, y, base.transform.position.z);
			t += Time.deltaTime * timeScale;
			yield return null;
		}
		OnCollision();
	}

	public virtual void OnCollision()
	{
		Collider2D[] cols = Physics2D.OverlapCircleAll(base.transform.position, 1f, layerEnemy);
		for (int i = 0; i < cols.Length; i++)
		{
			cols[i].GetComponent<CharacterBase>().Hit(damage);
		}
		GameObject effectCollision = MyLib.PullingObject(listEffectCollision, effectCollsionSource, true);
		effectCollision.transform.position = base.transform.position;
		effectCollision.GetComponent<EffectManager>().Off(3f);
		AudioManager.PlayStatic("BoomCannon");
		base.gameObject.SetActive(false);
	}
}
