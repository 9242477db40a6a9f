/*
 * A bat enemy that either strikes in melee or throws bats. PlayAttack picks the animation by
 * distance to its rival, and Spine events from those animations call NearAttack or ThrowBat. After
 * a throw, reach drops from 2 to 0.5 and AOE is switched off for timeAttackFar seconds, then both
 * return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
public class EnemyBat : Enemy
{
    [SerializeField]
    Transform positionAttack;
    [SerializeField]
    GameObject batSource;

    private List<GameObject> listBat = new List<GameObject>();

    [SpineEvent]
    public string eventThrowBat;

    private float timeAttackFar = 10;

    public override void OnEnable()
    {
        base.OnEnable();

        distanceCheckAttack = 2;
        ranger = 2;
        canAttackAOE = true;
    }

    protected override void PlayAttack()
    {
        float rotate = 0;

        if (transform.position.x > rival.transform.position.x)
        {
            rotate = 180;
        }

        Rotation(rotate);



        if (IsNearAttack())
        {

            // Random.Range with ints excludes the upper bound, so check is 1 or 2 and the two
            // close attacks are equally likely.
            int check = Random.Range(1, 3);
            string state = check == 1 ? (stateAttack2) : (stateAttack3);
            skeletonAnimation.AnimationState.SetAnimation(1, state, false);

        }
        else
        {
            skeletonAnimation.AnimationState.SetAnimation(1, stateAttack1, false);
        }
    }

    bool IsNearAttack()
    {
        // Close means within 0.7 horizontally and 0.1 vertically, so a rival above or below falls
        // through to the throwing attack.
        return Mathf.Abs(transform.position.x - rival.transform.position.x) < 0.7f && Mathf.Abs(transform.position.y - rival.transform.position.y) < 0.1f;
    }


    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == eventAttack)
        {
            NearAttack();
        }

        if(e.Data.Name == eventThrowBat)
        {
            ThrowBat();
        }
    }

    private void ThrowBat()
    {
        if (rival != null && this.active)
        {
            float rotate = 0;

            if (transform.position.x > rival.transform.position.x)
            {
                rotate = 180;
            }

            Rotation(rotate);

            int countBat = 3;
            StartCoroutine(CreateBat(countBat, 0.2f));
        }
    }

    IEnumerator CreateBat(int countBat, float timeDelay)
    {
        // The target is captured once so all bats fly at the same rival even if rival changes
        // during the delays.
        GameObject target = rival;
        for (int i = 0; i < countBat; i++)
        {
            GameObject bat = MyLib.PullingObject(listBat, batSource, true);
            bat.transform.position = positionAttack.position;
            // Damage is split across the bats: with damage 30 and three bats, each carries 10.
            bat.GetComponent<Bat>().damage = damage / countBat;
            bat.GetComponent<Bat>().AttackRival(target, layerRival);
            yield return new WaitForSeconds(timeDelay);
        }

        // Runs only after the last bat has been sent; the defaults of 2 and AOE on come back after
        // timeAttackFar (10) seconds.
        distanceCheckAttack = 0.5f;
        ranger = 0.5f;
        canAttackAOE = false;
        yield return new WaitForSeconds(timeAttackFar);
        distanceCheckAttack = 2;
        ranger = 2;
        canAttackAOE = true;
    }

    void NearAttack()
    {
        if (rival != null && this.active)
        {
            AudioManager.PlayStatic(soundAttack);
            rival.GetComponent<CharacterBase>().Hit(damage, this.gameObject);
        }
    }
}
