/*
 * Shows a skill's level by switching on that many level objects, counting from the first.
 */
using UnityEngine;

public class SkillHeroUpgrade : MonoBehaviour
{
    [SerializeField]
    private GameObject[] levelObject;
    public SpriteRenderer icon;
    public DataHero.TypeSkill typeSkill;

    public void SetLevel(int level)
    {
        SetLevelControl(level);
    }
    private void SetLevelControl(int level)
    {
        for (int i = 0, n = levelObject.Length; i < n; i++)
        {
            // For example, level 2 with four objects shows indices 0 and 1.
            levelObject[i].SetActive(i < level ? true : false);
        }
    }

}
