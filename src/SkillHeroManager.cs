/*
 * Holds the skill icon that HeroManager sets on a hero's skill button.
 */
using UnityEngine;

public class SkillHeroManager : MonoBehaviour {
    public Sprite iconSkill;
}
