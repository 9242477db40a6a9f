/*
 * Takes over one enemy's road movement for a set time while the tornado follows it. Update keeps
 * the tornado on rival and clears rival once its Hp is zero. The coroutine waits for the time to
 * run out or for rival to be cleared. It restores movement only for a surviving enemy, then plays
 * the end animation and hides the tornado a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tornado : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    private Transform rival;
    public void TeleportEnemy(GameObject enemy, float timeAction)
    {
        // If the affected flag is false, no coroutine starts and the tornado stays active.
        if(enemy.GetComponent<CharacterBase>().affected)
        StartCoroutine(Teleport(enemy, timeAction));
    }

    private void Update()
    {
        if (rival != null)
        {
            if(rival.GetComponent<CharacterBase>().Hp > 0)
            {
                transform.position = rival.position + new Vector3(0, 0, -0.1f);
            }
            else
            {
                // Clearing rival here ends the coroutine's wait early and skips restoring the dead
                // enemy's movement.
                rival = null;
            }
        }
    }

    IEnumerator Teleport(GameObject enemy, float timeAction)
    {
        rival = enemy.transform;
        enemy.GetComponent<CharacterMove>().skeletonAnimation.AnimationState.ClearTracks();
        enemy.GetComponent<CharacterMove>().speedMoveFollowRoad = -20;
        enemy.GetComponent<CharacterMove>().active = false;
        enemy.GetComponent<CharacterMove>().teleport = true;
        enemy.GetComponent<CharacterMove>().OnMove();
        while (timeAction > 0 && rival != null)
        {
            timeAction -= Time.deltaTime;
            yield return null;
        }
        if(rival != null)
        {
            enemy.GetComponent<CharacterMove>().teleport = false;
            enemy.GetComponent<CharacterMove>().active = true;
            enemy.GetComponent<CharacterMove>().speedMoveFollowRoad = enemy.GetComponent<CharacterMove>().speedMoveFollowRoadDefault;
            enemy.GetComponent<CharacterMove>().OnMove();
            rival = null;
        }
        animator.Play("TornadoEnd");
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }

}
