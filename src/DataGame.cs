using UnityEngine;

/// <summary>
/// The player's saved progress in PlayerPrefs. Maps are counted from 1 in GetMapCurrent (the first
/// map not yet finished) and from 0 in the per-map values. A new player starts on map 1 with
/// nothing.
/// </summary>
public class DataGame
{
    public static int Gems
    {
        get { return PlayerPrefs.GetInt("Gems"); }
        set { PlayerPrefs.SetInt("Gems", value); }
    }

    public static int Exp
    {
        get { return PlayerPrefs.GetInt("Exp"); }
        set { PlayerPrefs.SetInt("Exp", value); }
    }

    public static int GetMapCurrent()
    {
        return PlayerPrefs.GetInt("MapCurrent", 1);
    }

    public static void SetMapCurrent(int map)
    {
        PlayerPrefs.SetInt("MapCurrent", map);
    }

    public static int GetStar(int map)
    {
        return PlayerPrefs.GetInt("Star" + map);
    }

    public static void SetStar(int map, int star)
    {
        PlayerPrefs.SetInt("Star" + map, star);
    }

    /// <summary>
    /// The stars that can still be spent on towers: the maps' stars less what the tower board took.
    /// </summary>
    public static int GetAllStar()
    {
        return PlayerPrefs.GetInt("AllStar");
    }

    public static void SetAllStar(int star)
    {
        PlayerPrefs.SetInt("AllStar", star);
    }

    /// <summary>
    /// The difficulty (GameManager.TypeLevel) last played on the map.
    /// </summary>
    public static int GetLevelMap(int map)
    {
        return PlayerPrefs.GetInt("LevelMap" + map);
    }

    public static void SetLevelMap(int map, int level)
    {
        PlayerPrefs.SetInt("LevelMap" + map, level);
    }

    public static int GetCountItem(ItemBase.TypeItem typeItem)
    {
        return PlayerPrefs.GetInt("CountItem" + typeItem);
    }

    public static void SetCountItem(ItemBase.TypeItem typeItem, int count)
    {
        PlayerPrefs.SetInt("CountItem" + typeItem, count);
    }

    public static int GetLevelTower(FortressItem.TypeFortress typeFortress)
    {
        return PlayerPrefs.GetInt("LevelTower" + typeFortress);
    }

    public static void SetLevelTower(FortressItem.TypeFortress typeFortress, int level)
    {
        PlayerPrefs.SetInt("LevelTower" + typeFortress, level);
    }

    public static LoadData.Language GetLanguage()
    {
        return (LoadData.Language)PlayerPrefs.GetInt("Language");
    }

    public static void SetLanguage(LoadData.Language language)
    {
        PlayerPrefs.SetInt("Language", (int)language);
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
