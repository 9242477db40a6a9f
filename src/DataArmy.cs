using UnityEngine;

/// <summary>
/// Stats of the heroes and of the soldiers. A hero's level comes from its saved experience; its
/// stats grow from the base values with that level.
/// </summary>
public class DataArmy
{
    public class Info
    {
        public float hp;
        public float damage;
        public float timeAttack;
        public float timeSkill;
    }

    private static readonly InfoAllArmy infoAllArmy = new InfoAllArmy();

    /// <summary>
    /// The base stats: InfoAllArmy lists the soldier first, then the heroes in TypeArmy order.
    /// </summary>
    public static Info GetInfo(ArmyBase.TypeArmy typeArmy)
    {
        int index = typeArmy == ArmyBase.TypeArmy.army1 ? 0 : (int)typeArmy + 1;
        return new Info
        {
            hp = infoAllArmy.allHp[index],
            damage = infoAllArmy.allDamage[index],
            timeAttack = infoAllArmy.allTimeAttack[index],
            timeSkill = infoAllArmy.allTimeSkill[index]
        };
    }

    /// <summary>
    /// Each level adds a tenth of the base hit points and damage.
    /// </summary>
    public static Info GetInfoFromLevel(ArmyBase.TypeArmy typeArmy, int level)
    {
        Info info = GetInfo(typeArmy);
        info.hp *= 1 + 0.1f * level;
        info.damage *= 1 + 0.1f * level;
        return info;
    }

    /// <summary>
    /// The highest level whose total experience (the same sum as DataHero.GetExpForLevel) the hero
    /// has reached.
    /// </summary>
    public static int GetLevel(ArmyBase.TypeArmy typeArmy)
    {
        DataBalance.InfoExpHero infoExpHero = DataBalance.GetInfoExpHero(typeArmy);
        if (infoExpHero.ratioUpLevel <= 0)
            return 0;
        int expAcc = DataHero.GetExpAcc(typeArmy);
        int level = 0;
        while (level < 100 && expAcc >= Mathf.RoundToInt(infoExpHero.expStart / infoExpHero.ratioUpLevel * (Mathf.Pow(1 + infoExpHero.ratioUpLevel, level + 1) - 1) + 1))
            level++;
        return level;
    }
}
