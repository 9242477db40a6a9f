/*
 * A spawned child enemy is thrown in a ballistic arc onto a road point and then walks the road
 * from there. Once a second it looks for a nearby rival, runs at it, hits it on arrival and then
 * disappears with an effect. SpawnAt stores the road, the callback and the start index, and the
 * landing step uses them to start the road walk and the search loop.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChildEnemySpawn : EnemyBase
{
	float gravityScale = 1;
	public override void OnEnable()
	{
		base.OnEnable();
		// Stays inactive while in the air; the road walk and the search loop need active to be
		// true.
		active = false;
		if (skeletonAnimation != null)
		{
			skeletonAnimation.timeScale = 1;
		}
	}
	public void SpawnAt(int indexRoad, List<Vector3> listPoint, Action<CharacterMove> OnEndRoad,float ratioAngle)
	{
		this.listPoint = listPoint;
		this.OnEndRoad = OnEndRoad;
		startIndexMove = indexRoad;
		// Clamps the start to the last point; the list must not be empty.
		startIndexMove = Mathf.Min(listPoint.Count - 1, startIndexMove);
		Throw(listPoint[startIndexMove],ratioAngle);
	}

	private void Throw(Vector3 positionTarget,float ratioAngle)
	{
		float timeScale = 1;
		Vector3 startPoint = transform.position;
		startPoint.z = positionTarget.z;
		transform.position = startPoint;
		float g = gravityScale;
		// The launch angle comes from the angle between up and the direction to the target, folded
		// to 0-90, divided by ratioAngle, shifted by -90 and mirrored by side. For example, a
		// target 45 degrees below and to the right, with ratioAngle 1, gives 45 degrees upward.
		float angle = Vector3.Angle(Vector3.up, positionTarget - startPoint);
		if (angle > 90)
			angle = 180 - angle;
		angle /= ratioAngle;
		angle -= 90;
		angle = transform.position.x > positionTarget.x ? angle : -angle;
		angle = Mathf.PI * angle / 180;
		float x0 = transform.position.x;
		float y0 = transform.position.y;
		// Solving x(T) and y(T) for the target gives T squared, so t holds the square of the
		// flight time. For example, from (0,0) to (1,-1) at 45 degrees with g 1: t = 2/4.9 ≈
		// 0.408, T ≈ 0.639 s, and v0 = 1/(0.639·0.707) ≈ 2.21.
		float t = (y0 - positionTarget.y + (positionTarget.x - x0) * Mathf.Tan(angle)) / (4.9f * g);
		float v0 = 0;
		if (positionTarget.x != x0)
			v0 = ((positionTarget.x - x0) / (Mathf.Sqrt(t) * Mathf.Cos(angle)));
		throwedControl = StartCoroutine(ThrowedControl(angle, v0, Mathf.Sqrt(t), timeScale));
	}
	public Coroutine throwedControl;
	IEnumerator ThrowedControl(float angle, float v0, float tEnd, float timeScale)
	{
		float x0 = transform.position.x;
		float y0 = transform.position.y;
		float t = Time.deltaTime;
		float x = 0;
		float y = 0;
		// The flight ends on the first frame at or past tEnd, without snapping to the target;
		// MoveFollowRoad then places the character exactly on listPoint[startIndexMove].
		while (t < tEnd)
		{
			x = x0 + v0 * t * Mathf.Cos(angle);
			y = y0 + v0 * t * Mathf.Sin(angle) - 4.9f * t * t * gravityScale;
			transform.position = new Vector3(x, y, transform.position.z);
			t += Time.deltaTime * timeScale;
			yield return null;
		}
		OnCollisionLand();
	}

    void OnCollisionLand()
	{
		active = true;
		OnMove();
		MoveFollowRoad(listPoint, OnEndRoad);
		StartCoroutine(Action());
	}

	[SerializeField]
	GameObject effectSource;
	List<GameObject> listEffect = new List<GameObject>();
	public override void OnDie()
	{
		DisActive();
	}
	CharacterBase rivalScript;
	public override void OnMove()
	{
		base.OnMove();
		skeletonAnimation.AnimationState.SetAnimation(0, stateMove, true);
	}
	IEnumerator Action()
	{
		while (active)
		{
			// Pauses the search while enchanted.
			yield return new WaitUntil(() => !isEnchanted);
			var col = Physics2D.OverlapCircle(transform.position, distanceCheckAttack, layerRival);
			if (col != null)
			{
				// Zero road speed keeps the road coroutine waiting, because Move stops only the
				// point and chase moves. The chase runs at 1 unit per second while both sides stay
				// active, and it disappears if that condition fails.
				speedMoveFollowRoad = 0;
				rivalScript = col.GetComponent<CharacterBase>();
				Move(col.transform, 1,
			() => AttackRival(),
			() => DisActive(),
			() => rivalScript.active && active);
				// The search ends after one target, so each spawn attacks at most once.
				yield break;
			}
			yield return new WaitForSeconds(1);
		}
	}
	void AttackRival()
	{
		if (rivalScript.active)
		{
			rivalScript.Hit(damage, gameObject);
		}
		DisActive();
	}
	void DisActive()
	{
		skeletonAnimation.AnimationState.ClearTracks();
		GameObject effect = MyLib.PullingObject(listEffect, effectSource, true);
		effect.transform.position = transform.position;
		effect.GetComponent<EffectManager>().Off(1);
		active = false;
		// Keeps the global enemy count in step when this child disappears, whether by dying or
		// after its attack.
		if (GameManager.instance != null)
			GameManager.instance.countEnemy--;
		gameObject.SetActive(false);
	}
}
