/*
 * Shakes the camera, waits timeDelay, then damages the rival, crediting attacker, and stuns it if
 * it is still active. It then shows the lightning and disables itself two seconds later; Attack
 * hides the lightning first so a reused object starts without it.
 */
using System.Collections;
using UnityEngine;

public class SkillHeroMagic : MonoBehaviour
{
	[HideInInspector]
	public GameObject attacker;

	[SerializeField]
	private GameObject lightning;

	public void Attack(CharacterBase rival, float damage, float timeDelay)
	{
		lightning.SetActive(false);
		StartCoroutine(ActionControl(rival, damage, timeDelay));
	}

	private IEnumerator ActionControl(CharacterBase rival, float damage, float timeDelay)
	{
		ObjectManager.instance.cameraView.GetComponent<G_Camera>().Vibrate(0.5f, 1f);
		yield return new WaitForSeconds(timeDelay);
		if (rival != null)
		{
			rival.Hit(damage, attacker);
			if (rival.active)
			{
				rival.Stun(DataBalance.timeStunSkillHeroMagic);
			}
		}
		lightning.SetActive(true);
		AudioManager.PlayStatic("SkillHeroMagic");
		yield return new WaitForSeconds(2f);
		base.gameObject.SetActive(false);
	}
}
