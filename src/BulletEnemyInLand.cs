/*
 * Homes a bullet onto a rival. Each frame it steps speed units per second toward the rival's
 * collider centre, which is recomputed after every step. On arrival it deals damage only if the
 * rival is still active, then disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletEnemyInLand : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public float speed = 1f;

    public void Fire(CharacterBase rival)
    {
        StartCoroutine(FireControl(rival));
    }

    private IEnumerator FireControl(CharacterBase rival)
    {
        Transform transformRiral = rival.transform;

        Vector3 end = transformRiral.position + (Vector3)rival.GetComponent<Collider2D>().offset;
        // A rival that turns inactive ends the chase early, with no damage dealt.
        while (transform.position != end && rival.active)
        {
            Vector3 mediate = Vector3.MoveTowards(transform.position, end, Time.deltaTime * speed);
            MyLib.LookAt(gameObject, mediate);
            transform.position = mediate;

            end = transformRiral.position + (Vector3)rival.GetComponent<Collider2D>().offset;
            yield return null;
        }

        if(rival.active)
        {
            rival.Hit(damage);
        }        
        gameObject.SetActive(false);
    }
}
