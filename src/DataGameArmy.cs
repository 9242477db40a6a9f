using UnityEngine;

/// <summary>
/// The saved tower levels and hero team (DataGame.cs), apart while FortressItem and ArmyBase are out of the build.
/// </summary>
public partial class DataGame
{
    public static int GetLevelTower(FortressItem.TypeFortress typeFortress)
    {
        return PlayerPrefs.GetInt("LevelTower" + typeFortress);
    }

    public static void SetLevelTower(FortressItem.TypeFortress typeFortress, int level)
    {
        PlayerPrefs.SetInt("LevelTower" + typeFortress, level);
    }

    /// <summary>
    /// The hero in each slot of the team; the first slot starts with the archer, who is always owned.
    /// </summary>
    public static ArmyBase.TypeArmy GetTypeHeroActive(int slot)
    {
        int defaultHero = (int)(slot == 0 ? ArmyBase.TypeArmy.heroArrow : ArmyBase.TypeArmy.None);
        return (ArmyBase.TypeArmy)PlayerPrefs.GetInt("TypeHeroActive" + slot, defaultHero);
    }

    public static void SetTypeHeroActive(int slot, ArmyBase.TypeArmy typeHero)
    {
        PlayerPrefs.SetInt("TypeHeroActive" + slot, (int)typeHero);
    }
}
