/*
 * Computes three skill damages for the heroPurpleDemon army type. Each one multiplies that type's
 * base damage by its own factor, then adds a flat bonus and a per-level amount from the matching
 * skill level.
 */
using UnityEngine;

public class BalanceHeroKrat : MonoBehaviour
{
    public static float damageSkill1
    {
        get
        {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroPurpleDemon, DataHero.TypeSkill.skill1);
            return DataArmy.GetInfo(ArmyBase.TypeArmy.heroPurpleDemon).damage * 1.5f    + 3200f + (3200 * level);
        }
    }
    public static float damageSkill2
    {
        get
        {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroPurpleDemon, DataHero.TypeSkill.skill2);
            // Skill2 doubles the base damage. With base 1000 at level 2: 2000 + 3000 + 10000 =
            // 15000.
            return DataArmy.GetInfo(ArmyBase.TypeArmy.heroPurpleDemon).damage * 2f  + 3000F + (5000 * level);
        }
    }
    public static float damageSkill3
    {
        get
        {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroPurpleDemon, DataHero.TypeSkill.skill3);
            // Has the smallest per-level growth here. With base 1000 at level 1: 1200 + 3500 +
            // 2200 = 6900.
            return DataArmy.GetInfo(ArmyBase.TypeArmy.heroPurpleDemon).damage * 1.2f  + 3500f + (2200 * level);
        }
    }
}
