/*
 * Holds tower tuning values in two parts. Static multiplier classes cover upgrades, and
 * DataFortress returns range, attack time, damage and costs for the four fortress types. Every
 * DataFortress method builds its table per call and indexes rows by the fortress enum's integer
 * value, so the enum order decides which row a type reads. TowerWiki reads DataFortress.GetInfo to
 * fill its damage and attack-speed texts.
 */
using UnityEngine;

public class InfoUpgradeTowerSoldier
{
    public static int countSoldierAddition = 3;
    public static float xHp = 1.5f;
    public static float xDamage = 1.8f;
}

public class InfoUpgradeTowerCannon
{
    public static float xDamage = 1.2f;
    public static float xRangerBullet = 1.5f;
    public static int countTimeSuperBullet = 5;
}

public class InfoUpgradeTowerMagic
{
    public static float xRangerBullet = 1.4f;
    public static float xSpeedAttack = 1.2f;
    public static float damageBurnEnemy = 100f;
    public static float xDistanceBulletAttack = 1.3f;
}

public class InfoUpgradeTowerArrow
{
    public static float increaseRanger = 0.2f;
    public static float xSpeedAttack = 1.1f;
    public static int countTimeBurnArrow = 9;
}

public class InfoUpgradeTowerSoldierInGame
{
    public static float[] xDamage = new float[] { 1.5f, 2f, 2.5f };
    public static float[] xSpeed = new float[] { 1f, 2f, 2.5f, 3f };
    public static float[] xHp = new float[] { 1f, 3f, 5f, 6f };
}

public class InfoUpgradeTowerCannonInGame
{
    public static float[] xDamage = new float[] {2.5f, 8};
    public static float[] damageExtra = new float[] { 400, 680, 880 };
    public static float[] damageSupper = new float[] { 4800, 6800, 9000 };
}

public class InfoUpgradeTowerMagicInGame
{
    public static float[] xDamage = new float[] { 4, 10 };
    public static int[] countEnemyTeleport = new int[] { 1, 2, 3 };
    public static float[] timeAttackSkill = new float[] { 30, 48, 68 };
    public static float timeAction = 4;
    public static float[] hpAddition = new float[] { 20, 30, 40 };
}

public class InfoUpgradeTowerArrowInGame
{
    public static float[] xDamage = new float[] { 2, 6 };
    public static float[] xSpeed = new float[] { 1.6f, 2f, 2.4f };
    public static float[] rangerAddition = new float[] { 0.3f, 0.3f, 0.3f };
}

public class DataFortress
{
    public static Info GetInfo(FortressItem.TypeFortress typeFortress)
    {
        float[] arrRanger = new float[] {1.6f,1.68f,1.8f,2.48f};
        float[] arrTimeAttack = new float[] { 26.8f, 5, 2.68f, 1.68f };
        float[] arrDamage = new float[] { 28,600,112,148 };
        // Three parallel arrays are read at the same index. The integer value 2 gives ranger 1.8,
        // timeAttack 2.68 and damage 112.
        return new Info() { ranger = arrRanger[(int)typeFortress], timeAttack = arrTimeAttack[(int)typeFortress], damage = arrDamage[(int)typeFortress]};
    }

    public class Info
    {
        public float ranger;
        public float timeAttack;
        public float damage;
    }

    /// <summary>
    /// Build cost per fortress type, in the same row order as GetInfo, e.g. 80 at index 0 and 180
    /// at index 1.
    /// </summary>
    public static int GetCostBuild(FortressItem.TypeFortress typeFortress)
    {
        int[] arrCostBuild = new int[] { 80,180,125,95 };
        return arrCostBuild[(int)typeFortress];
    }

    //level 1 level
    public static int GetCostUpgradeLevel1(FortressItem.TypeFortress typeFortress, int countLevel)
    {
        int[,] arr = new int[,] {
            { 110, 160 },
            { 240, 320 },
            { 160, 220 },
            { 120, 180 }
        };

        // The clamp plus the minus one below maps countLevel 1 to column 0 and countLevel 2 or
        // more to column 1. countLevel must be at least 1.
        countLevel = Mathf.Min(countLevel, 2);
        return arr[(int)typeFortress, countLevel - 1];
    }

    //level 2 level
    public static int GetCostUpgradeLevel2(FortressItem.TypeFortress typeFortress, int countLevel)
    {
        int[,] arr = new int[,] {
            { 125, 150, 185 },
            { 280, 280, 280 },
            { 260, 260, 260 },
            { 200, 220, 240 }
        };

        // No one is subtracted here, so countLevel 0 reads column 0, 1 reads column 1, and 2 or
        // more reads column 2. countLevel must not be negative.
        countLevel = Mathf.Min(countLevel, 2);
        return arr[(int)typeFortress, countLevel];
    }

    //level 3 level
    public static int GetCostUpgradeLevel3(FortressItem.TypeFortress typeFortress, int countLevel)
    {
        int[,] arr = new int[,] {
            { 140, 165, 190 },
            { 190, 220, 250 },
            { 185, 220, 240 },
            { 140, 160, 180 }
        };
        // Same clamping as GetCostUpgradeLevel2: higher values reuse the last column, e.g.
        // countLevel 5 on row 0 costs 190.
        countLevel = Mathf.Min(countLevel, 2);
        return arr[(int)typeFortress, countLevel];
    }
}
