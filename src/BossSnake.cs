/*
 * A boss enemy whose attack stops its road walk and picks an animation by how far apart it and the
 * target are vertically. Its attack event then damages every character around the target, not only
 * the target itself.
 */
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

public class BossSnake : Enemy
{
	public override void AttackRival(GameObject rival)
	{
		if (active)
		{
			// A road speed of zero makes the road coroutine wait where it is.
			speedMoveFollowRoad = 0;
			OnIdle();
			SnakePlayAttack();
		}
	}
	void SnakePlayAttack()
	{
		float angle = 0;
		if (transform.position.x > rival.transform.position.x)
		{
			angle = 180;
		}
		Rotation(angle);
		string currentState = null;
		// A vertical gap over 0.5 units gives stateAttack1; otherwise stateAttack2 or stateAttack3
		// is picked at even odds.
		if (Mathf.Abs(transform.position.y - rival.transform.position.y) > 0.5f)
		{
			currentState = stateAttack1;
		}
		else
		{
			currentState = UnityEngine.Random.Range(0, 2) == 0 ? stateAttack2 : stateAttack3;
		}
		skeletonAnimation.AnimationState.SetAnimation(1, currentState, false);
	}
	public override void EnemyAttack()
	{
		if (rival != null)
		{
			// The hit circle is centred on the rival, so anything within 1 unit of it on
			// layerRival is hit.
			var cols = Physics2D.OverlapCircleAll(rival.transform.position, 1, layerRival);
			for (int i = 0; i < cols.Length; i++)
			{
				if (cols[i].GetComponent<CharacterBase>() != null)
				{
					cols[i].GetComponent<CharacterBase>().Hit(damage, null);
				}
			}
		}
	}
}
