/*
 * Flies a hero's magic bullet along a curve after a delay, then homes onto the rival and strikes
 * it. MoveControl follows most of the precomputed curve, then chases the rival's collider centre
 * at 5 units per second. It runs the optional callback and hits the rival, crediting the attacker.
 * Finally it plays a sound, moves the object 1000 units back on z and disables it one second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletHeroMagic : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public CharacterBase rival = null;

    [HideInInspector]
    public GameObject attacker = null;

    [SerializeField]
    private TrailRenderer trail = null;

    [HideInInspector]
    public LayerMask layerRival = 0;

    public void Fire(Vector3 positionAttack, Vector3 positionMediate, System.Action callBack, float timeDelay)
    {
        // The curve is sampled once here from the current position, so later movement of the rival
        // only matters in the homing phase.
        List<Vector3> list = Bezier.GetListPositionCurve(new Vector3[] { transform.position, positionMediate, positionAttack }, 0.05f);
        trail.Clear();
        StartCoroutine(MoveControl(list, callBack, timeDelay));
    }

    private IEnumerator MoveControl(List<Vector3> listPoint, System.Action callBack, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        // Only the first four fifths of the curve are followed. The index advances by the time
        // scale, so at timeScale 2 every other point is skipped.
        for (float i = 0; i < listPoint.Count * 4f / 5f; i += Time.timeScale)
        {
            // Deactivating the object stops this coroutine, so a bullet whose rival is gone never
            // reaches the homing or hit steps.
            if(!rival.active)
            {
                gameObject.transform.position += new Vector3(0,0,-1000);
                yield return new WaitForSeconds(1f);
                gameObject.SetActive(false);
            }
            transform.position = listPoint[(int)i];
            yield return null;
        }

        Vector3 positionAttack = rival.transform.position + (Vector3)rival.GetComponent<Collider2D>().offset;
        while (transform.position != positionAttack && rival.active)
        {
            positionAttack = rival.transform.position + (Vector3)rival.GetComponent<Collider2D>().offset;
            transform.position = Vector3.MoveTowards(transform.position, positionAttack, Time.deltaTime * 5f);
            yield return null;
        }
        
        // The callback runs even when the rival went inactive during the chase.
        if(callBack != null)
        {
            callBack();
        }

        if(rival != null && rival.active)
        {
            rival.Hit(damage, attacker);
            // The bullet that kills the rival earns the hero 50 experience.
            if (!rival.active)
            {
                // The attacker must carry a Hero component here.
                ArmyBase.TypeArmy typeArmy = attacker.GetComponent<Hero>().typeArmy;
                int exAcc = DataHero.GetExpAcc(typeArmy);
                exAcc += 50;
                DataHero.SetExpAcc(typeArmy, exAcc);
            }
        }
        
        AudioManager.PlayStatic("BulletHeroMagic");
        gameObject.transform.position += new Vector3(0, 0, -1000);
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}
