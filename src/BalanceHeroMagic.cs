/*
 * Computes the Magic hero's four skill damages from the heroMagic army base damage. All four
 * getters read the skill1 level, so they scale only with that one upgrade.
 */
using UnityEngine;

public class BalanceHeroMagic : MonoBehaviour
{
    public static float damageSkill1
    {
        get {
        int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroMagic, DataHero.TypeSkill.skill1);
        return DataArmy.GetInfo(ArmyBase.TypeArmy.heroMagic).damage * 1.5f   + 3500f + (3200 * level);
        }
    }
    public static float damageSkill2
    {
        get {
        int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroMagic, DataHero.TypeSkill.skill1);
        // Reads the skill1 level despite the property name. With base 1000 at level 1: 2000 + 3500
        // + 5000 = 10500.
        return DataArmy.GetInfo(ArmyBase.TypeArmy.heroMagic).damage * 2f + 3500f + (5000 * level);
        }
    }
    public static float damageSkill3
    {
        get {
        int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroMagic, DataHero.TypeSkill.skill1);
        // Has the lowest multiplier here. With base 1000 at level 0: 500 + 3500 = 4000.
        return DataArmy.GetInfo(ArmyBase.TypeArmy.heroMagic).damage * 0.5f  + 3500f + (2200 * level);
        }
    }
    public static float damageSkill4
    {
        get {
        int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroMagic, DataHero.TypeSkill.skill1);
       // Has the largest multiplier and increment. With base 1000 at level 1: 8000 + 3500 + 10000
       // = 21500.
       return DataArmy.GetInfo(ArmyBase.TypeArmy.heroMagic).damage * 8f  + 3500f + (10000 * level);
        }
    }
}
