using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Base of the player's fighters: the heroes and the soldiers of the soldier tower. It fights from
/// a stand position: takes the nearest rival on layerRival within distanceCheckAttack of it, walks
/// up to it, strikes on the attack event every timeAttack, and goes back when the rival is down or
/// gone. (Hero keeps its own loop round its flag, with the same members.)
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

    /// <summary>
    /// The rival being fought: CharacterBase.rival, which the enemies read to take on one fighter
    /// at a time.
    /// </summary>
    public GameObject Rival { get { return rival; } set { rival = value; } }

    protected Vector3 positionStand;
    private Coroutine checkAttackControl;

    public override void OnEnable()
    {
        base.OnEnable();
        InitCharacter();
    }

    /// <summary>
    /// Resets the fight of a pooled or revived fighter; derived classes add their stats.
    /// </summary>
    public virtual void InitCharacter()
    {
        Rival = null;
    }

    public void ArmyAction()
    {
        CheckAttack();
    }

    public void CheckAttack()
    {
        StopCheckAttack();
        checkAttackControl = StartCoroutine(CheckAttackControl());
    }

    public void StopCheckAttack()
    {
        if (checkAttackControl != null)
        {
            StopCoroutine(checkAttackControl);
        }
        Rival = null;
    }

    /// <summary>
    /// Drops the rival and walks back to the stand position.
    /// </summary>
    public virtual void ReturnDefault()
    {
        Rival = null;
        if (active)
        {
            Move(positionStand, speedMove);
        }
    }

    private IEnumerator CheckAttackControl()
    {
        while (active)
        {
            yield return null;
            yield return new WaitUntil(() => CanMove);
            if (!CanAttack(Rival))
            {
                GameObject lastRival = Rival;
                Rival = FindRival();
                if (Rival == null)
                {
                    if (lastRival != null)
                    {
                        ReturnDefault();
                    }
                    yield return new WaitForSeconds(0.5f);
                    continue;
                }
            }
            // Walks up beside the rival, on its own side, at arm's length (ranger) plus the
            // rival's body size.
            Vector3 posRival = Rival.transform.position;
            float reach = ranger + Rival.GetComponent<CharacterBase>().sizeBody;
            if (Vector2.Distance(transform.position, posRival) > reach)
            {
                bool arrived = false;
                posRival.x += transform.position.x < posRival.x ? -reach : reach;
                Move(posRival, speedMove, () => arrived = true);
                yield return new WaitUntil(() => arrived || !CanAttack(Rival));
                if (!arrived)
                {
                    continue;
                }
            }
            Rotation(transform.position.x > Rival.transform.position.x ? 180 : 0);
            skeletonAnimation.AnimationState.SetAnimation(AnimationLayer.one, stateAttack1, false);
            skeletonAnimation.AnimationState.AddEmptyAnimation(AnimationLayer.one, 0.2f, skeletonAnimation.Skeleton.Data.FindAnimation(stateAttack1).duration);
            yield return new WaitForSeconds(timeAttack);
        }
    }

    private bool CanAttack(GameObject rival)
    {
        return rival != null && rival.activeSelf && rival.GetComponent<CharacterBase>().active
            && MyLib.InRanger(positionStand, rival.transform.position, distanceCheckAttack + rival.GetComponent<CharacterBase>().sizeBody, 0.7f);
    }

    private GameObject FindRival()
    {
        GameObject nearest = null;
        float distance = float.MaxValue;
        Collider2D[] cols = Physics2D.OverlapCircleAll(positionStand, distanceCheckAttack, layerRival);
        for (int i = 0; i < cols.Length; i++)
        {
            GameObject col = cols[i].gameObject;
            if (col != gameObject && col.GetComponent<CharacterBase>() && CanAttack(col) && Vector2.Distance(col.transform.position, positionStand) < distance)
            {
                nearest = col;
                distance = Vector2.Distance(col.transform.position, positionStand);
            }
        }
        return nearest;
    }

    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        base.SkeletonAnimation_AnimationState_Event(trackEntry, e);
        if (e.Data.Name == eventAttack && Rival != null)
        {
            CharacterBase target = Rival.GetComponent<CharacterBase>();
            ArmyAttackNormal(damage, () => target.Hit(damage, gameObject));
        }
    }

    /// <summary>
    /// Faces the rival and lands the blow that callBack carries; a fighter without a rival does
    /// nothing.
    /// </summary>
    public virtual void ArmyAttackNormal(float damageAttack, Action callBack)
    {
        if (Rival == null || !active)
        {
            return;
        }
        Rotation(transform.position.x > Rival.transform.position.x ? 180 : 0);
        if (callBack != null)
        {
            callBack();
        }
    }
}
