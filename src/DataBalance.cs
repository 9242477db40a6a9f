/*
 * Holds static balance values and lookup tables for maps, heroes and end-of-game rewards. The
 * numeric fields are shared, writable static settings. Each Get method rebuilds its table on every
 * call and indexes it directly, so an index outside a table throws instead of returning a default.
 * The switch-based hero lookups fall back to 0 or to an empty InfoExpHero for types they do not
 * list. Map indexing differs: GetStarToPlay and GetInfoBonusEndGame use mapIndex as a zero-based
 * row, while GetMoney subtracts one first.
 */
using UnityEngine;

/// <summary>
/// Only static members are used; the class derives from MonoBehaviour but keeps no per-instance
/// state.
/// </summary>
public class DataBalance : MonoBehaviour 
{
    public static float damageFireDragon = 2000;
    public static int maxRoadRandom = 20;
    /// <summary>
    /// Drawn once, between 8 and 24, when the class's static fields are initialised. Every reader
    /// sees that same value until something assigns it.
    /// </summary>
    public static float timeEnemySpawnEnemy = Random.Range(8f, 24f);
    public static float distanceAttackTowerMagic = 2.8f;
    public static float rangerAdditionTower = 0.35f;
    public static float timeStunSkillHeroMagic = 2f;
    public static float timeHellFire = 8f;
    public static float timeCoolDownHellFire = 68f;
    /// <summary>
    /// Seven entries, indices 0 to 6.
    /// </summary>
    public static float[] arrXDamageSkill = new float[] {1f, 8.8f, 2.4f, 8f, 8f, 15f, 5};
    /// <summary>
    /// Six entries, indices 0 to 5.
    /// </summary>
    public static float[] timeSkillHeroAntelope = new float[] { 4, 8, 10, 12, 13, 14 };
    public static float xMauHoi = 40;
    public static float rangerUltiHeroArrow = 1.4f;
    public static float rangerBulletCannon = 1f;
    /// <summary>
    /// Looks up a star count per map in an 81-entry table, so mapIndex must be 0 to 80. Indices 0
    /// to 3 give 0, index 4 gives 14 and index 80 gives 400.
    /// </summary>
    public static int GetStarToPlay(int mapIndex)
    {
        // Values never decrease along the table and mostly rise by 5 after index 21.
        int[] arr = new int[] { 0, 0, 0, 0, 14, 18, 21, 25, 30, 35, 40, 44, 48, 55, 60, 66, 70, 76, 80, 84, 88, 90, 95, 100, 105, 110, 115, 120, 125, 130, 135, 140, 145,
                150, 155, 160, 165, 170, 180, 190, 200, 205, 210, 215, 220, 225, 230, 235, 240, 245, 250, 255, 260, 265, 270, 275, 280, 285, 290, 295, 300, 305, 310, 315, 320, 325, 330
                , 335, 340, 345, 350, 355, 360, 365, 370, 375, 380, 385, 390, 395, 400};
        return arr[mapIndex];
    }  

    /// <summary>
    /// Doubles with each level, starting from 80: level 1 gives 80, level 2 gives 160 and level 4
    /// gives 640. Level 0 gives 40.
    /// </summary>
    public static int GetCostUpgradeExp(int levelExp)
    {
        return (int)(80 * Mathf.Pow(2, levelExp - 1));
    }

    /// <summary>
    /// Computes (skill3 level * 50 + 100) divided by a per-hero divisor of 8, 9, 10 or 12. For
    /// example, skill3 level 2 on heroArrow gives 200 / 10 = 20. Any army type without a case
    /// returns 0.
    /// </summary>
    public static float GetRatioSkill3(ArmyBase.TypeArmy typeArmy)
    {
        switch(typeArmy)
        {
            case ArmyBase.TypeArmy.heroArrow:
                return ((DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill3) * 50) + 100) / 10f;
            case ArmyBase.TypeArmy.heroPig:
                return ((DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill3) * 50) + 100) / 12f;
            case ArmyBase.TypeArmy.heroAntelope:
                return ((DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill3) * 50) + 100) / 9f;
            case ArmyBase.TypeArmy.heroKnight:
                return ((DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill3) * 50) + 100) / 10f;
            case ArmyBase.TypeArmy.heroMagic:
                return ((DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill3) * 50) + 100) / 8f;
            case ArmyBase.TypeArmy.heroPurpleDemon:
                return ((DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill3) * 50) + 100) / 8f;
            case ArmyBase.TypeArmy.heroNecromancer:
                return ((DataHero.GetLevelSkill(typeArmy, DataHero.TypeSkill.skill3) * 50) + 100) / 8f;
        }
        return 0;
    }

    /// <summary>
    /// Looks up a value per map and level type. The table has 69 rows, so mapIndex is one-based,
    /// from 1 to 69. The integer value of typeLevel picks one of three columns, 0 to 2. For
    /// example, mapIndex 2 with a typeLevel of value 0 gives 1100.
    /// </summary>
    public static int GetMoney(int mapIndex, LevelMapManager.TypeLevel typeLevel)
    {
        // Rows are maps in order; from the nineteenth row on, every row is 500, 800, 1000.
        int[,] arr = new int[,] { { 400, 400, 500 }, { 1100,600,800 }, { 1000,600,800 }, { 1000,1000,1000 }, { 800,1000,1200 }, { 600,800,1000 },
        { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 800,1000,1200 }, { 800,1000,1200 }, { 500,800,1000 }, { 600,800,1000 }, { 500,800,1000 },
        { 400,800,1000 }, { 500,800,1000 }, { 800,1000,1200 }, { 600,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 },
        { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 },
        { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 },
        { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 },
        { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 },
        { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 },
        { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 }, { 500,800,1000 } };
        // The column index is the enum's integer value, so a typeLevel value above 2 falls outside
        // the table.
        return arr[mapIndex - 1, (int)typeLevel];
    }

    /// <summary>
    /// Pair of per-hero numbers returned by GetInfoExpHero: a starting value and a ratio.
    /// </summary>
    public class InfoExpHero
    {
        public int expStart;
        public float ratioUpLevel;
        public InfoExpHero(int _expStart, float _ratioUpLevel)
        {
            this.expStart = _expStart ;
            this.ratioUpLevel = _ratioUpLevel;
        }
    }

    /// <summary>
    /// Types without a case keep cost 0. That is also the price listed for heroKnight and heroPig,
    /// so a result of 0 does not tell the two cases apart.
    /// </summary>
    public static int GetCostHero(ArmyBase.TypeArmy typeHero)
    {
        int cost = 0;

        switch(typeHero)
        {
            case ArmyBase.TypeArmy.heroKnight:
                cost = 0;
                break;
            case ArmyBase.TypeArmy.heroMagic:
                cost = 4000;
                break;
            case ArmyBase.TypeArmy.heroArrow:
                cost = 4000;
                break;
            case ArmyBase.TypeArmy.heroAntelope:
                cost = 1500;
                break;
            case ArmyBase.TypeArmy.heroPurpleDemon:
                cost = 6000;
                break;
            case ArmyBase.TypeArmy.heroNecromancer:
                cost = 4000;
                break;
            case ArmyBase.TypeArmy.heroPig:
                cost = 0;
                break;
        }
        return cost;
    }

    /// <summary>
    /// Always returns an object: types without a case get InfoExpHero(0, 0) rather than null, so
    /// callers can read the fields without a null check.
    /// </summary>
    public static InfoExpHero GetInfoExpHero(ArmyBase.TypeArmy typeHero)
    {
        InfoExpHero infoExpHero = new InfoExpHero(0, 0);
        switch (typeHero)
        {
            case ArmyBase.TypeArmy.heroKnight:
                infoExpHero = new InfoExpHero(100, 0.28f);
                break;
            case ArmyBase.TypeArmy.heroMagic:
                infoExpHero = new InfoExpHero(150, 0.29f);
                break;
            case ArmyBase.TypeArmy.heroArrow:
                infoExpHero = new InfoExpHero(220, 0.29f);
                break;
            case ArmyBase.TypeArmy.heroAntelope:
                infoExpHero = new InfoExpHero(120, 0.28f);
                break;
            case ArmyBase.TypeArmy.heroPurpleDemon:
                infoExpHero = new InfoExpHero(240, 0.3f);
                break;
            case ArmyBase.TypeArmy.heroNecromancer:
                infoExpHero = new InfoExpHero(200, 0.29f);
                break;
            case ArmyBase.TypeArmy.heroPig:
                infoExpHero = new InfoExpHero(200, 0.29f);
                break;
        }
        return infoExpHero;
    }

    /// <summary>
    /// Reward bundle of gem and elixir counts plus zero or more item types.
    /// </summary>
    public class BonusEndGame
    {
        public int countGems;
        public int countElixir;
        public ItemBase.TypeItem[] typeItem;

        /// <summary>
        /// The empty constructor still allocates a zero-length array, so typeItem is not left null
        /// by either constructor.
        /// </summary>
        public BonusEndGame()
        {
            this.typeItem = new ItemBase.TypeItem[0];
        }

        /// <summary>
        /// Item codes arrive as plain ints through params. For example, new BonusEndGame(10, 0, 1,
        /// 3) yields 10 gems, 0 elixir and the items type1 and type3.
        /// </summary>
        public BonusEndGame(int _countGems, int _countElixir, params int[] _typeItem)
        {
            this.countGems = _countGems;
            this.countElixir = _countElixir;
            // The array length follows the number of codes, so duplicate codes are kept as
            // separate entries.
            this.typeItem = new ItemBase.TypeItem[_typeItem.Length]; ;

            // A code outside 1 to 9 matches no case. It leaves that element at the enum's default
            // value rather than shrinking the array.
            for (int i=0;i< _typeItem.Length;i++ )
            {
                // Codes 1 to 9 are the item types type1 to type9.
                switch(_typeItem[i])
                {
                    case 1:
                        this.typeItem[i] = ItemBase.TypeItem.type1;
                        break;
                    case 2:
                        this.typeItem[i] = ItemBase.TypeItem.type2;
                        break;
                    case 3:
                        this.typeItem[i] = ItemBase.TypeItem.type3;
                        break;
                    case 4:
                        this.typeItem[i] = ItemBase.TypeItem.type4;
                        break;
                    case 5:
                        this.typeItem[i] = ItemBase.TypeItem.type5;
                        break;
                    case 6:
                        this.typeItem[i] = ItemBase.TypeItem.type6;
                        break;
                    case 7:
                        this.typeItem[i] = ItemBase.TypeItem.type7;
                        break;
                    case 8:
                        this.typeItem[i] = ItemBase.TypeItem.type8;
                        break;
                    case 9:
                        this.typeItem[i] = ItemBase.TypeItem.type9;
                        break;
                }
            }
           
        }
    }

    /// <summary>
    /// Reward for finishing map mapIndex with countStar stars. The table has 40 rows, so mapIndex
    /// is zero-based from 0 to 39, and countStar 1 to 5 selects the column. The 1-star and 2-star
    /// columns hold empty bundles, and the 3-star column has no gems in the first four rows. For
    /// instance, mapIndex 0 with 5 stars gives 10 gems, 0 elixir and one type1 item.
    /// </summary>
    public static BonusEndGame GetInfoBonusEndGame(int mapIndex, int countStar)
    {
        // The table is built anew on each call, so callers get fresh objects they can change
        // without affecting later lookups.
        BonusEndGame[,] arr = new BonusEndGame[,]
        {
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(0,0), new BonusEndGame(0, 0), new BonusEndGame(10, 0, 1) },
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(0,0,2), new BonusEndGame(0, 0, 1), new BonusEndGame(10, 0, 3) },
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(0,0,5), new BonusEndGame(0, 0, 1), new BonusEndGame(10, 0, 9) },
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(0,0,9), new BonusEndGame(0, 0, 2), new BonusEndGame(10, 0, 1,3) },
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 20, 1), new BonusEndGame(20, 40, 9), new BonusEndGame(40, 0, 4) },
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 20, 9), new BonusEndGame(20, 31, 1), new BonusEndGame(40, 0,6) },
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 40, 2), new BonusEndGame(20, 76, 2), new BonusEndGame(40, 0, 2,3) },
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 40, 2), new BonusEndGame(20, 70, 2), new BonusEndGame(40, 0, 3,1) },
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(50, 40, 1), new BonusEndGame(100, 76, 5), new BonusEndGame(200, 0, 4) },
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 40, 9), new BonusEndGame(20, 74, 7), new BonusEndGame(40, 0, 5,7)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 40, 9), new BonusEndGame(20, 72, 1), new BonusEndGame(40, 0, 2,5,7)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 40, 9), new BonusEndGame(20, 75, 1), new BonusEndGame(40, 0, 7,8)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 60, 9), new BonusEndGame(20, 117, 1), new BonusEndGame(40, 0, 1,7)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 60, 5), new BonusEndGame(20, 114, 1), new BonusEndGame(40, 0, 7,6)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 60, 9), new BonusEndGame(20, 96, 1), new BonusEndGame(40, 0, 7,2)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 60, 2), new BonusEndGame(20, 90, 2), new BonusEndGame(40, 0, 5,3)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 60, 1), new BonusEndGame(20, 99, 8), new BonusEndGame(50, 0, 6)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 60, 1), new BonusEndGame(25, 90, 9), new BonusEndGame(50, 0, 1,5,3)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 80, 2), new BonusEndGame(25, 136, 9), new BonusEndGame(50, 0, 8)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 80, 7), new BonusEndGame(25, 128, 9), new BonusEndGame(50, 0, 2,8,4)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 80, 3), new BonusEndGame(25, 124, 1,7), new BonusEndGame(50, 0, 7,5)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 80, 9), new BonusEndGame(25, 152, 5,8), new BonusEndGame(50, 0,1,5)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 80, 5), new BonusEndGame(25, 152,1,6), new BonusEndGame(50, 0, 2,1,7)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 80, 9), new BonusEndGame(25, 156,4), new BonusEndGame(50, 0, 5,8)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 100, 2), new BonusEndGame(25, 155,1), new BonusEndGame(50, 0, 3)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 100, 9), new BonusEndGame(25, 180,2,3), new BonusEndGame(50, 0, 2,6)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 100, 7), new BonusEndGame(25, 155,1), new BonusEndGame(50, 0, 2,5)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 100, 9), new BonusEndGame(25, 190,3), new BonusEndGame(50, 0, 2,8)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 100, 2), new BonusEndGame(25, 175,5), new BonusEndGame(50, 0, 6)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 100, 2), new BonusEndGame(25, 185,3), new BonusEndGame(50, 0, 4)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 120, 9), new BonusEndGame(25, 204,1,8), new BonusEndGame(50, 0,2,7)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 120, 9), new BonusEndGame(25, 198,2), new BonusEndGame(50, 0, 6)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 120, 5), new BonusEndGame(25, 198,2,1), new BonusEndGame(50, 0, 4,7)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 120, 1), new BonusEndGame(25, 228,6), new BonusEndGame(50, 0, 8,3)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 120, 2), new BonusEndGame(25, 222,8), new BonusEndGame(50, 0, 6)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 140, 7), new BonusEndGame(25, 231,3), new BonusEndGame(50, 0, 1,7,8)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 140, 9), new BonusEndGame(25, 273,1,3), new BonusEndGame(50, 0, 2,7)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 140, 5), new BonusEndGame(25, 245,7), new BonusEndGame(50, 0, 8)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 140, 8), new BonusEndGame(25, 252,3), new BonusEndGame(50, 0, 4)},
            { new BonusEndGame(), new BonusEndGame(), new BonusEndGame(10, 140, 2), new BonusEndGame(25, 260,7), new BonusEndGame(50, 0, 4)},
        };
        // countStar is shifted down by one here, so 0 stars falls outside the table.
        return arr[mapIndex, countStar - 1];
    }
}
