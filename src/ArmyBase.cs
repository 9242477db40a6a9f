using System;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Base of the player's fighters: the heroes and the soldiers of the soldier tower.
/// </summary>
public class ArmyBase : CharacterMove
{
    /// <summary>
    /// The heroes a player can own come first; a slot of the team that holds a value below archer
    /// holds a hero.
    /// </summary>
    public enum TypeArmy
    {
        heroArrow,
        heroKnight,
        heroMagic,
        heroAntelope,
        heroPig,
        heroPurpleDemon,
        heroNecromancer,
        army1,
        archer,
        None
    }

    public enum TypeAttack
    {
        melee,
        ranged
    }

    public TypeArmy typeArmy;
    public TypeAttack typeAttack;
    [SpineAnimation] public string stateIdle;
    [SpineAnimation] public string stateMove;
    [SpineAnimation] public string stateDie;
    [SpineAnimation] public string stateAttack1;
    [SpineAnimation] public string stateAttack2;
    [SpineAnimation] public string stateAttack3;
    [SpineEvent] public string eventAttack;
    public float distanceCheckAttack = 1f;
    [HideInInspector] public GameObject Rival;

    public virtual void InitCharacter()
    {
    }

    public virtual void ArmyAttackNormal(float damageAttack, Action onAttack)
    {
    }
}
