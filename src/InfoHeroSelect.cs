using UnityEngine;

/// <summary>
/// One saved slot of the hero team as the select-hero boards show it; unlock is true when the slot
/// holds a hero that the player can field.
/// </summary>
public class InfoHeroSelect
{
    public ArmyBase.TypeArmy typeHero;
    public bool unlock;
    public Sprite avatar;
    public string nameHero;
}
