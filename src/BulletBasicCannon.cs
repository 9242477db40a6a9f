/*
 * Flies a cannon shell along a ballistic arc to a target point, then damages enemies near it,
 * shows a pooled impact effect and retires the shell. Fire and FireTo each pick a launch angle,
 * solve for the launch speed and flight time that put the parabola through the target, and start
 * ControlMove. The coroutine handle is kept in controlMove so that OnCollisionRival can stop the
 * flight. When the flight time runs out, the shell explodes at its last point, is pushed far back
 * in depth and is disabled two seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletBasicCannon : MonoBehaviour
{
	[HideInInspector]
	public float damage;

	[HideInInspector]
	public CharacterBase rival;

	[SerializeField]
	private GameObject effectCollisionSource;

	public Coroutine controlMove;

	[SerializeField]
	private float gravityScale = 1f;

	public LayerMask layerEnemy;

	public float rangerBullet = 1f;

	private List<GameObject> listEffect = new List<GameObject>();

	public void Fire(Vector3 positionTarget, float ratioAngle, float timeScale)
	{
		// The angle from straight up is folded into 0..90 so a target below is treated like one
		// above. Dividing by ratioAngle then flattens it: with 60 and a ratio of 2 the result is
		// 30, minus 90 gives -60, and the clamp keeps it no lower than -70.
		float angleUp = Vector3.Angle(Vector3.up, positionTarget - transform.position);
        if (angleUp > 90f)
        {
            angleUp = 180f - angleUp;
        }
        float angle = angleUp / ratioAngle;
		angle -= 90f;
		if (angle < -70f)
		{
			angle = -70f;
		}
		angle = (transform.position.x > positionTarget.x) ? angle : -angle;
		angle = (float)Math.PI * angle / 180f;
		float x = transform.position.x;
		float y = transform.position.y;
		// Eliminating v0 from x = v0 t cos a and y = v0 t sin a - 4.9 g t^2 gives the squared
		// flight time as (y0 - yT + dx tan a) / (4.9 g).
		float tPow2 = (y - positionTarget.y + (positionTarget.x - x) * Mathf.Tan(angle)) / (4.9f * gravityScale);
		float v0 = 0f;
		// With no horizontal offset, v0 stays 0 and the shell simply falls for the solved time.
		if (positionTarget.x != x)
		{
			v0 = (positionTarget.x - x) / (Mathf.Sqrt(tPow2) * Mathf.Cos(angle));
		}
		controlMove = StartCoroutine(ControlMove(angle, v0, Mathf.Sqrt(tPow2), timeScale));
	}

	public void FireTo(Vector3 positionTarget, float angle)
	{
		// FireTo takes the angle in degrees as given and always uses a time scale of 1.5, so it
		// skips Fire's folding and clamping.
		angle -= 90f;
		angle = (transform.position.x > positionTarget.x) ? angle : -angle;
		angle = (float)Math.PI * angle / 180f;
		float x = transform.position.x;
		float y = transform.position.y;
		float timeScale = 1.5f;
		float tPow2 = (y - positionTarget.y + (positionTarget.x - x) * Mathf.Tan(angle)) / (4.9f * gravityScale);
		float v0 = 0f;
		if (positionTarget.x != x)
		{
			v0 = (positionTarget.x - x) / (Mathf.Sqrt(tPow2) * Mathf.Cos(angle));
		}
		controlMove = StartCoroutine(ControlMove(angle, v0, Mathf.Sqrt(tPow2), timeScale));
	}

	private IEnumerator ControlMove(float angle, float v0, float tEnd, float timeScale)
	{
		float x0 = transform.position.x;
		float y0 = transform.position.y;
		float t = Time.deltaTime;
		float x = 0f;
		float y = 0f;
		while (t < tEnd)
		{
			// timeScale only speeds up the clock, so the path is the same but the flight ends
			// sooner; the clamp makes the last frame land exactly at tEnd.
			t += Time.deltaTime * timeScale;
			t = Mathf.Min(t, tEnd);
			x = x0 + v0 * t * Mathf.Cos(angle);
			y = y0 + v0 * t * Mathf.Sin(angle) - 4.9f * t * t * gravityScale;
			// Depth follows the rival every frame; a shell fired at a point (the sea worm's) keeps
			// its own.
			float z = rival ? rival.transform.position.z : transform.position.z;
			// Looking at the new point before moving there keeps the shell facing along its path.
			MyLib.LookAt(gameObject, new Vector3(x, y, transform.position.z));
			transform.position = new Vector3(x, y, z);
			yield return null;
		}
		OnCollisionRival(new Vector3(x, y, transform.position.z));
	}

	public virtual void OnCollisionRival(Vector3 position)
	{
		if (controlMove != null)
		{
			StopCoroutine(controlMove);
		}
		bool rivalIsWorm = rival && (rival.GetComponent<Worm>() || rival.GetComponent<WormBoss>());
		// The search radius is twice rangerBullet, but only colliders whose position, flattened to
		// the shell's depth, lies within rangerBullet are hit, and each one must carry a
		// CharacterBase.
		Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, rangerBullet * 2f, layerEnemy);
		for (int i = 0; i < cols.Length; i++)
		{
			Vector3 positionEnemy = cols[i].transform.position;
			positionEnemy.z = transform.position.z;
            if (Vector3.Distance(positionEnemy, transform.position) <= rangerBullet)
			{
				cols[i].GetComponent<CharacterBase>().Hit(damage);
			}
		}
		GameObject effect = MyLib.PullingObject(listEffect, effectCollisionSource);
		effect.transform.position = position + new Vector3(0f, 0f, -0.1f);
		effect.SetActive(true);
		effect.GetComponent<EffectManager>().Off(3f);
		// Against worm rivals, the effect's first child is turned off.
		effect.transform.GetChild(0).gameObject.SetActive(!rivalIsWorm);
		AudioManager.PlayStatic("BoomCannon");
		StartCoroutine(Delay());
	}

	private IEnumerator Delay()
	{
		// Pushing the shell 1000 units back hides it while it stays active, so this coroutine can
		// still run for two seconds before the object is disabled.
		transform.position += new Vector3(0f, 0f, -1000f);
		yield return new WaitForSeconds(2f);
		gameObject.SetActive(false);
	}
}
