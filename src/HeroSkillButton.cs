/*
 * Skill button for a hero: toggles the hero's skill on or off and shows a border while the skill
 * is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSkillButton : MonoBehaviour, PopupItemInterface
{

	[HideInInspector]
	public Hero hero;
	[SerializeField] private SpriteRenderer spriteIcon;
	[SerializeField] private GameObject boderSkill;
	[HideInInspector] public bool activeSkill;


	public void SetIcon(Sprite icon)
    {
		spriteIcon.sprite = icon;
    }

	public void ItemAction()
	{

	}

	public void ActiveSkill(bool active)
	{
		if(hero != null)
		{
			// Activation needs the hero manager to allow skills; otherwise the skill is cancelled.
			if(active && hero.heroManager.ActiveSkill)
			{
				hero.SkillAction();
				activeSkill = true;
			}
			else
			{
				hero.CancelSkill();
				activeSkill = false;
			}
			boderSkill.SetActive(activeSkill);
		}
	}
}
