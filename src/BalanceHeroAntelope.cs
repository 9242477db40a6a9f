/*
 * Computes the Antelope hero's skill damage on every read, from the hero's stored skill levels and
 * the heroKnight army entry's base damage, so results follow upgrades without caching.
 */
using UnityEngine;

public class BalanceHeroAntelope : MonoBehaviour
{
    public static float damageSkill1
    {
        get
        {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroAntelope, DataHero.TypeSkill.skill1);
            // Uses heroKnight's damage, not Antelope's. With base damage 1000 at level 2: 1000 ×
            // 1.5 + 4000 = 5500.
            return DataArmy.GetInfo(ArmyBase.TypeArmy.heroKnight).damage * 1.5f + (2000 * level);
        }
    }
    public static float damageSkill2
    {
        get
        {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroAntelope, DataHero.TypeSkill.skill2);
            return DataArmy.GetInfo(ArmyBase.TypeArmy.heroKnight).damage +  (1680 * level);
        }
    }
    public static float damageSkill3
    {
        get
        {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroAntelope, DataHero.TypeSkill.skill3);
            // The whole sum is halved. With base 1000 at level 2: (1500 + 1500 + 5600) / 2 = 4300.
            return (DataArmy.GetInfo(ArmyBase.TypeArmy.heroKnight).damage * 1.5f + 1500f + (2800 * level))/ 2;
        }
    }

    public static float rangerSkill2 =  1f;
    public static float timeKickup2 = 5f;
}
