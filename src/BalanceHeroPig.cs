/*
 * Supplies the Pig hero's values: pet stats from the skill1 level, trap damage and count from
 * skill2, skill3 damage from the heroPig base damage, plus fixed constants. PetHeroPig reads hpPet
 * and damagePet when it initialises.
 */
using UnityEngine;

public class BalanceHeroPig : MonoBehaviour
{
    public static float damagePet
    {
        get{
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroPig, DataHero.TypeSkill.skill1);
            // Pet damage and hpPet both follow skill1, so level 2 gives 2200 damage and 560 HP.
            return 600 + (800 * level);
        }
    }
    public static float hpPet
    {
    get {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroPig, DataHero.TypeSkill.skill1);
            return 200 + (180 * level);
    }
    }
    public static int percentSkill1= 39;
    public static int countPet = 5;
    public static float damageTrap
{
    get {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroPig, DataHero.TypeSkill.skill2);
            return 1200 +(900 *level);
        }
}
    /// <summary>
    /// There is always at least one trap, because level 0 yields 1 and each skill2 level adds one
    /// more.
    /// </summary>
    public static int countTrap => 1 + DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroPig, DataHero.TypeSkill.skill2);
    public static float damageSkill3
    {
        get {
            int level = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroPig, DataHero.TypeSkill.skill3);
        // With base 1000 at level 1: 1500 + 5000 + 3800 = 10300.
        return DataArmy.GetInfo(ArmyBase.TypeArmy.heroPig).damage * 1.5f   +5000f + (3800 * level);
        }
    }
    public static float timeAffect = 6;
}
