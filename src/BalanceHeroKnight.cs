/*
 * Computes the Knight hero's skill damage on each read as 1.5 × the heroKnight army base damage
 * plus a flat bonus and a per-level increment. skill2 also drives a separate follow-up damage
 * value.
 */
using UnityEngine;

public class BalanceHeroKnight : MonoBehaviour
{
    public static float damageSkill1
    {
        get{
        int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroKnight, DataHero.TypeSkill.skill1);
        // With base damage 1000 at level 1: 1500 + 3500 + 4200 = 9200.
        return DataArmy.GetInfo(ArmyBase.TypeArmy.heroKnight).damage * 1.5f    + 3500f + (4200 * level);
        }
    }
    public static float damageSkill2
    {
        get{
        int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroKnight, DataHero.TypeSkill.skill2);
        return DataArmy.GetInfo(ArmyBase.TypeArmy.heroKnight).damage * 1.5f  + 5000F + (4200 * level);
        }
    }
    public static float damageSkill2Continue
    {
        get {
        int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroKnight, DataHero.TypeSkill.skill2);
            // Unlike the other values, this one ignores base damage, giving 3200 at level 0 and
            // 6400 at level 1.
            return 3200 + (3200 * level);
        }
    }
    public static float damageStun
    {
        get {
        int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroKnight, DataHero.TypeSkill.skill3);
        // Reads the skill3 level, so the stun hit scales with skill3 while timeStun stays fixed at
        // 2.
        return DataArmy.GetInfo(ArmyBase.TypeArmy.heroKnight).damage * 1.5f  + 3800f + (4200 * level);
        }
    }
    public static float timeStun = 2;
    
}
