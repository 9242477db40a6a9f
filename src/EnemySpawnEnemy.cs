/*
 * An enemy that periodically stops to release three smaller enemies further along its road.
 * ControlSpawnEnemy waits DataBalance.timeEnemySpawnEnemy, sets onAttackOnRoad, turns twice, then
 * plays the spawn animation on track 2; its Spine event calls SpawnEnemy, and its completion
 * clears track 2 and resets onAttackOnRoad. The loop ends the first time it finds the enemy not
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;


public class EnemySpawnEnemy : Enemy
{
    [SpineAnimation]
    public string stateSpawnEnemy;

    [SpineEvent]
    public string eventSpawnEnemy;

    [SerializeField]
    Transform positionThrow;
    [SerializeField]
    GameObject enemyChildSource;

    List<GameObject> listEnemyChild = new List<GameObject>();

    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        base.SkeletonAnimation_AnimationState_Event(trackEntry, e);

        if(e.Data.name == eventSpawnEnemy)
        {
            SpawnEnemy();
        }
    }

    public override void SkeletonAnimation_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        base.SkeletonAnimation_AnimationState_Complete(trackEntry);
        if(trackEntry.Animation.Name == stateSpawnEnemy)
        {
            skeletonAnimation.AnimationState.AddEmptyAnimation(2, 0.2f, 0);
            onAttackOnRoad = false;
        }
    }

    void SpawnEnemy()
    {
        for(int i = 0; i < 3; i ++)
        {
            GameObject child = MyLib.PullingObject(listEnemyChild, enemyChildSource, true);
            child.transform.position = positionThrow.position;

            // Children start a third of the remaining points ahead: with listPoint.Count 30 and
            // this.i 6, index is 24 / 3 + 6 = 14.
            int index = (listPoint.Count - this.i) / 3 + this.i;
            index = Mathf.Max(index, 0);
            // Each child has a fiftieth of this enemy's MaxHp and two thirds of its damage; the
            // last SpawnAt argument grows with the loop counter, giving 2, about 2.67 and about
            // 3.33.
            child.GetComponent<ChildEnemySpawn>().StartHp = MaxHp / 50f;
            child.GetComponent<ChildEnemySpawn>().damage = damage / 1.5f;
            child.GetComponent<ChildEnemySpawn>().SpawnAt(index, listPoint, OnEndRoad,2 * (1 + i/3f));

            if(GameManager.instance)
            {
                GameManager.instance.countEnemy++;
            }
        }
    }

    public override void CharacterAction()
    {
        base.CharacterAction();
        StartCoroutine(ControlSpawnEnemy());
    }

    IEnumerator ControlSpawnEnemy()
    {
        while (true)
        {
            yield return new WaitForSeconds(DataBalance.timeEnemySpawnEnemy);      
            if (this.active)
            {
                onAttackOnRoad = true;
                skeletonAnimation.AnimationState.SetAnimation(2, stateIdle, true);
                yield return new WaitForSeconds(1);
                // Each turn waits until the enemy can move and is not enchanted, so the sequence
                // pauses rather than turning mid-freeze or mid-enchant.
                yield return new WaitUntil(() => CanMove && isEnchanted == false);
                Rotation(180 - angleRotate);
                yield return new WaitForSeconds(2f);

                yield return new WaitUntil(() => CanMove && isEnchanted == false);
                Rotation(180 - angleRotate);
                yield return new WaitForSeconds(1f);

                yield return new WaitUntil(() => CanMove && isEnchanted == false);
                if (this.active)
                {
                    skeletonAnimation.AnimationState.SetAnimation(2, stateSpawnEnemy, false);
                    yield return new WaitForSeconds(0.2f);
                    int index = (listPoint.Count - this.i) / 3 + this.i;
                    // Faces the same point the children are sent to, using the same index formula.
                    Rotation(transform.position.x > listPoint[index].x ? (180) : (0));
                }
            }
            else
            {
                yield break;
            }

        }
    }
}
