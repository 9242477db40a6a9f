/*
 * A ranged enemy. On the attack event, it faces the rival and fires an arrow taken from
 * MyLib.PullingObject, aimed at the rival's current position.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public class EnemyArrow : Enemy
{
	[SerializeField]
	Transform positionAttack;
	[SerializeField]
	GameObject arrowSource;

	List<GameObject> listArrow = new List<GameObject>();

	public override void EnemyAttack()
	{
		// Unlike the base version, it deals no direct hit here.
		if (rival == null || !active)
			return;
		float angle = 0;
		if (transform.position.x > rival.transform.position.x)
		{
			angle = 180;
		}
		Rotation(angle);

		GameObject arrow = MyLib.PullingObject(listArrow, arrowSource, true);
		arrow.transform.position = positionAttack.position;
		// The arrow takes this enemy's layer, damage and rival before Fire is called.
		arrow.GetComponent<BulletBasicCannon>().layerEnemy = layerRival;
		arrow.GetComponent<BulletBasicCannon>().damage = damage;
		arrow.GetComponent<BulletBasicCannon>().rival = rival.GetComponent<CharacterBase>();
		arrow.GetComponent<BulletBasicCannon>().Fire(rival.transform.position, 3, 1.5f);
		AudioManager.PlayStatic("FireArrow");
	}
}
