/*
 * Derives the archer hero's pet damage, rope duration and count, and skill3 arrow count from its
 * stored skill levels on every read.
 */
using UnityEngine;

public class BalanceHeroArcher
{
    
    public static float damagePet
    {
        get {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroArrow, DataHero.TypeSkill.skill1);
            // Grows 800 per level, so level 3 gives 3400.
            return 1000 + (800 * level);
        }
    }
    
    public static float timeAttackPet = 5;
    public static float timeRope{
        get {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroArrow, DataHero.TypeSkill.skill2);
            // The skill2 level both lengthens the rope and sets countRope, so level 2 gives 5
            // seconds and 2 ropes.
            return 3f +  level;
        }
    }
    public static int countRope{
        get {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroArrow, DataHero.TypeSkill.skill2);
            return level;
        }
    }
    public static int countArrowSkill3
    {
        get {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroArrow, DataHero.TypeSkill.skill3);
            // Level 0 still yields 4 arrows, and level 3 yields 10.
            return level * 2 + 4;
        }
    }
}
