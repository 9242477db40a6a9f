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
		// Fold the angle from vertical into 0–90 so targets below the muzzle give the same tilt as
		// targets above.
		float num = Vector3.Angle(Vector3.up, positionTarget - base.transform.position);
        if ((double)num > 90.0)
        {
            num = 180f - num;
        }
        float f = num / ratioAngle;
		f -= 90f;
		// Clamp to at most 70 degrees below horizontal.
		if (f < -70f)
		{
			f = -70f;
		}
		// Only the left-to-right case negates the angle; cos stays positive, so the sign of the
		// horizontal distance sets the direction of travel.
		f = ((!(base.transform.position.x > positionTarget.x)) ? (0f - f) : f);
		f = (float)Math.PI * f / 180f;
		float x = base.transform.position.x;
		float y = base.transform.position.y;
		// This is the flight time squared, from the arc equations with v0·t·cos = dx. Start (0,0),
		// target (4,0), gravityScale 1, 45°: 4/4.9 ≈ 0.816, so tEnd ≈ 0.904. The target must lie
		// below the launch line or the root is undefined.
		float num2 = (y - positionTarget.y + (positionTarget.x - x) * Mathf.Tan(f)) / (4.9f * gravityScale);
		float num3 = 0f;
		if (positionTarget.x != x)
		{
			// Speed from the horizontal leg, 4/(0.904·0.707) ≈ 6.26 for the example above. A
			// vertical shot keeps 0.
			num3 = (positionTarget.x - x) / (Mathf.Sqrt(num2) * Mathf.Cos(f));
		}
		controlMove = StartCoroutine(ControlMove(f, num3, Mathf.Sqrt(num2), timeScale));
	}

	public void FireTo(Vector3 positionTarget, float angle)
	{
		angle -= 90f;
		angle = ((!(base.transform.position.x > positionTarget.x)) ? (0f - angle) : angle);
		angle = (float)Math.PI * angle / 180f;
		float x = base.transform.position.x;
		float y = base.transform.position.y;
		float num = 1.5f;
		float num2 = (y - positionTarget.y + (positionTarget.x - x) * Mathf.Tan(angle)) / (4.9f * gravityScale);
		float num3 = 0f;
		if (positionTarget.x != x)
		{
			num3 = (positionTarget.x - x) / (Mathf.Sqrt(num2) * Mathf.Cos(angle));
		}
		controlMove = StartCoroutine(ControlMove(angle, num3, Mathf.Sqrt(num2), num));
	}

	private IEnumerator ControlMove(float angle, float v0, float tEnd, float timeScale)
	{
		float x0 = base.transform.position.x;
		float y0 = base.transform.position.y;
		float t = Time.deltaTime;
		float x = 0f;
		float y = 0f;
		while (t < tEnd)
		{
			t += Time.deltaTime * timeScale;
			// Clamp so the last frame lands exactly at tEnd.
			t = Mathf.Min(t, tEnd);
			x = x0 + v0 * t * Mathf.Cos(angle);
			y = y0 + v0 * t * Mathf.Sin(angle) - 4.9f * t * t * gravityScale;
			// Depth follows the rival every frame; a shell fired at a point (the sea worm's) keeps
			// its own.
			float z = rival ? rival.transform.position.z : base.transform.position.z;
			// Turn toward the new point before moving there, so the shell faces along its path.
			MyLib.LookAt(base.gameObject, new Vector3(x, y, base.transform.position.z));
			base.transform.position = new Vector3(x, y, z);
			yield return null;
		}
		OnCollisionRival(new Vector3(x, y, base.transform.position.z));
	}

	public virtual void OnCollisionRival(Vector3 position)
	{
		if (controlMove != null)
		{
			StopCoroutine(controlMove);
		}
		bool flag = (bool)rival && ((bool)rival.GetComponent<Worm>() || (bool)rival.GetComponent<WormBoss>());
		// Query a wider circle, then keep only hits whose centres lie within rangerBullet in the
		// x-y plane.
		Collider2D[] array = Physics2D.OverlapCircleAll(base.transform.position, rangerBullet * 2f, layerEnemy);
		for (int i = 0; i < array.Length; i++)
		{
			Vector3 position2 = array[i].transform.position;
			position2.z = base.transform.position.z;
            if (Vector3.Distance(position2, base.transform.position) <= rangerBullet)
			{
				// Every collider on layerEnemy must carry a CharacterBase.
				array[i].GetComponent<CharacterBase>().Hit(damage);
			}
		}
		GameObject gameObject = MyLib.PullingObject(listEffect, effectCollisionSource);
		gameObject.transform.position = position + new Vector3(0f, 0f, -0.1f);
		gameObject.SetActive(true);
		gameObject.GetComponent<EffectManager>().Off(3f);
		// Child 0 of the effect stays hidden when the rival is a Worm or WormBoss.
		gameObject.transform.GetChild(0).gameObject.SetActive(!flag);
		AudioManager.PlayStatic("BoomCannon");
		StartCoroutine(Delay());
	}

	private IEnumerator Delay()
	{
		// Push the shell out of view but keep it active for two seconds before disabling it.
		base.transform.position += new Vector3(0f, 0f, -1000f);
		yield return new WaitForSeconds(2f);
		base.gameObject.SetActive(false);
	}
}
