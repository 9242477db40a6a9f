/*
 * Slides a fading sprite sideways at 6 units a second and, on each frame, hits the active
 * characters on the rival layer within 0.5, crediting hero. When the sprite is fully transparent
 * it disables itself.
 */
using System.Collections;
using UnityEngine;

public class Skill3HeroPurpleDemon : MonoBehaviour
{
	private float damage;

	[HideInInspector]
	public GameObject hero;

	private LayerMask layerRival;

	private void Start()
	{
	}

	public void Fire(Vector3 direction, float damage, LayerMask layerRival)
	{
		this.layerRival = layerRival;
		this.damage = damage;
		StartCoroutine(ControlFire(direction));
	}

	private IEnumerator ControlFire(Vector3 direction)
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		// Any direction.x other than exactly 1 turns the sprite 180 degrees to face left.
		base.transform.rotation = Quaternion.Euler(0f, 0f, (!(direction.x == 1f)) ? 180 : 0);
		float alpha = 1f;
		while (alpha > 0f)
		{
			// Alpha falls by 0.1 each frame, so the sweep lasts about ten frames whatever the
			// frame rate, while the distance covered depends on frame time.
			alpha -= 0.1f;
			base.transform.Translate(Vector3.right * Time.deltaTime * 6f);
			spriteRenderer.color = new Color(1f, 1f, 1f, alpha);
			// Nothing records who was already hit, so a character stays a target on every frame it
			// overlaps.
			FindRivalAndAttack();
			yield return null;
		}
		base.gameObject.SetActive(false);
	}

	private void FindRivalAndAttack()
	{
		Collider2D[] cols = Physics2D.OverlapCircleAll(base.transform.position, 0.5f, layerRival);
		for (int i = 0; i < cols.Length; i++)
		{
			if (cols[i].GetComponent<CharacterBase>() != null)
			{
				CharacterBase character = cols[i].GetComponent<CharacterBase>();
				if (character.active)
				{
					character.Hit(damage, hero);
				}
			}
		}
	}
}
