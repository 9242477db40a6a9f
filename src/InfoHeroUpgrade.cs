using UnityEngine;

/// <summary>
/// A hero as the game lists it (Resources/InfoHeroUpgrade): its type, the prefab that fights, its
/// avatar and name, and whether it is still locked.
/// </summary>
public class InfoHeroUpgrade : ScriptableObject
{
    public ArmyBase.TypeArmy typeArmy;
    public GameObject heroSource;
    public Sprite avatar;
    public string nameHero;
    public bool lockHero;
}
