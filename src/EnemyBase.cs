/*
 * Sets up an enemy's per-type stats and shared reactions. On each enable it reloads road speed,
 * HP, damage and attack time from DataEnemy by typeEnemy, then scales HP by difficulty. Enchanted
 * runs a coroutine that sends the enemy backwards at half speed and half animation speed, and Hit
 * pays hero experience on a killing blow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class EnemyBase : CharacterMove
{
    public enum TypeEnemy
    {
        enemy1, enemy2, enemy3, enemy4, enemy5, enemy6, enemy7, enemy8, enemy9, enemy10, enemy11, enemy12, enemy13, enemy14, enemy15,
        enemy16, enemy17, enemy18, enemy19, enemy20, enemy21, worm, snake, enemy22, enemy23, enemy24, enemy25,wormBoss, icyBird,
    }

    public enum TypeAttack
    {
        single, multi,
    }

    public TypeEnemy typeEnemy;
    public TypeAttack typeAttack;

    [SpineAnimation]
    public string stateMove;
    [SpineAnimation]
    public string stateIdle;
    [SpineAnimation]
    public string stateAttack1;
    [SpineAnimation]
    public string stateAttack2;
    [SpineAnimation]
    public string stateAttack3;
    [SpineAnimation]
    public string stateDie;
    public int cost
    {
        get
        {
            return DataEnemy.GetInfo(typeEnemy).money;
        }
    }

    [SpineEvent]
    public string eventAttack;

    public float distanceCheckAttack;

    public int damageEndRoad = 1;

    [HideInInspector]
    public bool isEnchanted;

    Coroutine enchantedControl;

    public string soundAttack;
    public string soundDie;

    public override void OnEnable()
    {
        DataEnemy.Info info = DataEnemy.GetInfo(typeEnemy);
        // Assigned before base.OnEnable so the base call already sees this type's road speed.
        speedMoveFollowRoadDefault = info.speedMoveOnRoad;
        // A pooled enemy disabled while enchanted comes back with its speed undone (its animation's
        // time scale is reset with the skeleton's initialisation).
        if (isEnchanted)
        {
            isEnchanted = false;
            speedMove = speedMoveDefault;
        }
        base.OnEnable();
        
        StartHp = info.hp;

        damage = info.damage;
        timeAttack = info.timeAttack;

        // Example: a table hp of 100 becomes 180 on Normal and 250 on Hard; any other level type,
        // or no GameManager instance, keeps 100.
        if (GameManager.instance != null)
        {
            if (GameManager.gameSetup.typeLevel == LevelMapManager.TypeLevel.Normal)
            {
                StartHp *= 1.8f;
            }
            else if (GameManager.gameSetup.typeLevel == LevelMapManager.TypeLevel.Hard)
            {
                StartHp *= 2.5f;
            }
        }
    }

    public virtual void Enchanted(float timeEnchanted)
    {
        // A stopped coroutine never reaches its restore step, so isEnchanted stays true and speeds
        // stay reversed; the new coroutine sees the flag and skips halving again, so the time
        // scale is not halved twice.
        if (enchantedControl != null)
        {
            StopCoroutine(enchantedControl);
        }
        enchantedControl = StartCoroutine(EnchantedControl(timeEnchanted));
    }

    IEnumerator EnchantedControl(float timeEnchanted)
    {
        float timeStart = Time.time;

        // Time spent frozen still counts against the enchant duration, since timeStart is taken
        // before this wait.
        yield return new WaitUntil(() => !isFreezeMove);
        if (isEnchanted == false)
        {
            isEnchanted = true;
            
            // Reverses direction at half speed: a default of 4 becomes -2.
            speedMoveFollowRoad = -speedMoveFollowRoadDefault / 2;
            speedMove = -speedMoveDefault / 2f;
            skeletonAnimation.AnimationState.TimeScale *= 0.5f;
        }

        // Example: a 3 second enchant after 1.2 seconds frozen waits 1.8 seconds; if the freeze
        // outlasted the enchant, the wait is clamped to 0.
        float timeLeft = timeEnchanted - (Time.time - timeStart);
        timeLeft = Mathf.Max(timeLeft, 0);
        yield return new WaitForSeconds(timeLeft);


        speedMoveFollowRoad = speedMoveFollowRoadDefault;
        speedMove = speedMoveDefault;
        // Doubling undoes the earlier halving, and the cap keeps the restored scale from going
        // above 1.
        skeletonAnimation.AnimationState.TimeScale /= 0.5f;
        skeletonAnimation.AnimationState.TimeScale = Mathf.Min(skeletonAnimation.AnimationState.TimeScale, 1f);

        isEnchanted = false;
    }

    public override void Hit(float loss, GameObject assailant = null)
    {
        base.Hit(loss, assailant);

        // Checked after base.Hit so Hp includes this hit. Experience is MaxHp / 2000 truncated, at
        // least 1: MaxHp 4500 gives 2, MaxHp 1500 gives 0, raised to 1.
        if (Hp <= 0 && assailant != null&& assailant.GetComponent<Hero>())
        {
            int value = (int)(GetComponent<CharacterBase>().MaxHp / 2000f);
            value = Mathf.Max(value, 1);

            if (assailant.GetComponent<Hero>().heroManager != null)
                assailant.GetComponent<Hero>().heroManager.expHeroAcc += value;
        }
    }
}
