/*
 * Sends a projectile to a point after a short random delay, then explodes there and damages rivals
 * within a 0.5 radius. Attack only starts the coroutine that does all of this and finally
 * deactivates the object, so the object must be active when Attack is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletSkillHeroMagic : MonoBehaviour
{
    [SerializeField] GameObject effectExplosionSource;
    GameObject effectExplosion;
    Collider2D[] cols;
    CharacterBase rivalBase;
    public void Attack(Vector3 positionAttack, float damage, LayerMask layerRival){
        StartCoroutine(AttackControl(positionAttack, damage, layerRival));
    }

    IEnumerator AttackControl(Vector3 positionAttack, float damage, LayerMask layerRival){
        // A random start delay between 0 and 0.2 seconds staggers projectiles that are fired
        // together.
        yield return new WaitForSeconds(Random.Range(0,0.2f));
        while (transform.position != positionAttack)
        {
            // MoveTowards lands exactly on the target, so the loop ends. At 7 units per second, a
            // 3.5 unit trip takes about half a second.
            transform.position = Vector3.MoveTowards(transform.position, positionAttack, Time.deltaTime * 7);
            yield return null;
        }
        // Created once and kept in the field, so a reused projectile reuses its explosion.
        if(! effectExplosion) effectExplosion = Instantiate(effectExplosionSource);
        effectExplosion.transform.position = positionAttack + new Vector3(0,0,-0.2f);
        effectExplosion.transform.localScale = Vector3.one *0.3f;
        effectExplosion.SetActive(true);
        effectExplosion.GetComponent<EffectManager>().Off(1);
        cols = Physics2D.OverlapCircleAll(positionAttack, 0.5f,layerRival);
        for (int index = 0; index < cols.Length; index++)
        {
            rivalBase = cols[index].GetComponent<CharacterBase>();
            if(rivalBase)  {
                rivalBase.Hit(damage);
            }
        }
        gameObject.SetActive(false);
    }
}
