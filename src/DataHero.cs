/*
 * Stores per-hero purchase flags, skill levels and accumulated experience in PlayerPrefs. Each key
 * is a fixed prefix joined to the enum names, so every value is kept per hero (and per skill). The
 * experience still needed for the next level combines a geometric series built from DataBalance
 * values with the stored accumulated experience. The methods share no fields; their only shared
 * state is PlayerPrefs.
 */
using UnityEngine;

public class DataHero : DataArmy {

    public DataHero()
    {

    }

    #region MANAGER BUY

    public static void BuyHero(ArmyBase.TypeArmy typeHero)
    {
        // The key is "BuyHero" plus the enum name, for example "BuyHeroheroPig". Nothing in this
        // class ever resets it to 0.
        PlayerPrefs.SetInt("BuyHero" + typeHero, 1);
    }

    public static bool IsBought(ArmyBase.TypeArmy typeHero)
    {
        // heroArrow counts as owned without a stored flag.
        if (typeHero == ArmyBase.TypeArmy.heroArrow)
            return true;
        // A key that was never set reads 0, so the hero counts as not bought.
        return PlayerPrefs.GetInt("BuyHero" + typeHero) == 1;
    }

    #endregion

    #region MANAGER SKILL

    public enum TypeSkill
    {
        skill1,
        skill2,
        skill3,
        skill4
    }

    public static void SetLevelSkill(ArmyBase.TypeArmy typeHero, TypeSkill typeSkill, int level)
    {
        // The key is, for example, "LevelheroPigskill2". A skill that was never set reads back as
        // level 0.
        PlayerPrefs.SetInt("Level" + typeHero + typeSkill, level);
    }

    public static int GetLevelSkill(ArmyBase.TypeArmy typeHero, TypeSkill typeSkill)
    {
        return PlayerPrefs.GetInt("Level" + typeHero + typeSkill);
    }

    #endregion

    #region MANAGER LEVEL
    public static void SetExpAcc(ArmyBase.TypeArmy typeHero, int expAcc)
    {
        // Stores one less, the inverse of GetExpAcc, so SetExpAcc(GetExpAcc() + n) adds n.
        PlayerPrefs.SetInt("ExpAcc" + typeHero, expAcc - 1);
    }
    public static int GetExpAcc(ArmyBase.TypeArmy typeHero)
    {
        // A hero with no stored value reports 1.
        return PlayerPrefs.GetInt("ExpAcc" + typeHero) + 1;
    }

    public static int GetExpForLevel(ArmyBase.TypeArmy typeHero)
    {
        DataBalance.InfoExpHero infoExpHero = DataBalance.GetInfoExpHero(typeHero);
        // One is added to the stored level, so the total computed below is the threshold for the
        // next level.
        int currentLevel = DataArmy.GetLevel(typeHero) + 1;
        int expStart = infoExpHero.expStart;
        float ratioUpLevel = infoExpHero.ratioUpLevel;

        // This is the geometric sum expStart*((1+r)^n-1)/r plus 1. For example, expStart 100, r
        // 0.5 and n 2 give 200*1.25+1 = 251.
        int totalExpForLevel = Mathf.RoundToInt(expStart / ratioUpLevel * (Mathf.Pow(1 + ratioUpLevel, currentLevel) - 1) + 1);
        int expAcc = GetExpAcc(typeHero);

        // The result is zero or negative once the accumulated experience reaches the threshold.
        return totalExpForLevel - expAcc;
    }
    #endregion

    #region MANAGER COST

    public static int GetCostHero(ArmyBase.TypeArmy typeHero)
    {
        return DataBalance.GetCostHero(typeHero);
    }

    #endregion
}
