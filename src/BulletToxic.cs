/*
 * Falls like its parent, but on landing hits enemies within 0.3 only and leaves a pooled toxic
 * area started with Action(10), whose damage is this damage divided by 2.5 (10 gives 4).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletToxic : BulletSuperSocket
{
	[SerializeField]
	private GameObject toxicSource;

	private List<GameObject> listToxic = new List<GameObject>();

	public override void OnCollision()
	{
		Collider2D[] cols = Physics2D.OverlapCircleAll(base.transform.position, 0.3f, layerEnemy);
		for (int i = 0; i < cols.Length; i++)
		{
			cols[i].GetComponent<CharacterBase>().Hit(damage);
		}
		GameObject toxic = MyLib.PullingObject(listToxic, toxicSource, true);
		toxic.transform.position = base.transform.position;
		toxic.GetComponent<Toxic>().damage = damage / 2.5f;
		toxic.GetComponent<Toxic>().layerRival = layerEnemy;
		toxic.GetComponent<Toxic>().Action(10f);
		StartCoroutine(OffDelay());
	}

	private IEnumerator OffDelay()
	{
		// The bullet is moved 1000 back instead of being disabled at once, because a disabled
		// object would stop OffDelay before its two seconds pass.
		base.transform.position += new Vector3(0f, 0f, -1000f);
		yield return new WaitForSeconds(2f);
		base.gameObject.SetActive(false);
	}
}
