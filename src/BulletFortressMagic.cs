/*
 * Sweeps a magic beam outward from a fortress, scaling a laser sprite to the beam length and
 * dragging a pooled ash object along behind it. Fire aligns depth and starts Action, which each
 * frame extends the reach by 4 units per second until it passes the attack distance. While it
 * sweeps, it damages every enemy inside the circle of radius ranger at the current beam point.
 * After the sweep, the ash is turned off after 6 seconds and the bullet is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletFortressMagic : MonoBehaviour
{
    [HideInInspector]
    public float ranger;

    [SerializeField]
    private GameObject laser = null;

    [SerializeField]
    private GameObject asheSource = null;

    [HideInInspector]
    public FortressMagic fortressMagic;

    [HideInInspector]
    public GameObject parent;

    [HideInInspector]
    public float damage;

    private List<GameObject> listAshes = new List<GameObject>();

    [HideInInspector]
    public LayerMask layerEnemy = 0;

    public void Fire(Vector3 position)
    {
        // The target's z takes its y value, and the bullet is given the same z.
        position.z = position.y;
        Vector3 pos = transform.position;
        pos.z = position.y;
        transform.position = pos;

        StartCoroutine(Action(position));
    }

    private IEnumerator Action(Vector3 position)
    {
        float distance = 0;
        Vector3 positionTarget = position;
        Vector3 positionAshe = position;

        GameObject ashe = MyLib.PullingObject(listAshes, asheSource);
        ashe.transform.position = positionAshe;

        // Levels above 1 multiply the base distance by the upgrade factor. For a distance of 2,
        // the loop runs about half a second.
        float distanceAttack = fortressMagic.countLevelFortress > 1 ? DataBalance.distanceAttackTowerMagic * InfoUpgradeTowerMagic.xDistanceBulletAttack : DataBalance.distanceAttackTowerMagic;
        while (distance < distanceAttack)
        {
            position = MyLib.GetOutSide(parent.transform.position, positionTarget, distance);
            MyLib.LookAt(gameObject, position, 0);
            
            float scale = Vector3.Distance(transform.position, position) * laser.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit / 489;
            laser.transform.localScale = new Vector3(scale, 1f, 1f);
            distance += Time.deltaTime * 4;
            // Damage repeats on every frame an enemy stays inside the circle, and every collider
            // found on layerEnemy must carry a CharacterBase.
            Collider2D[] cols = Physics2D.OverlapCircleAll(position, ranger, layerEnemy);
            for (int i = 0; i < cols.Length; i++)
            {
                Vector3 colPosition = cols[i].transform.position;
                colPosition.z = transform.position.z;

                if (fortressMagic.countLevelFortress > 2)
                {
                    cols[i].GetComponent<CharacterBase>().Burn(5f, InfoUpgradeTowerMagic.damageBurnEnemy);
                }
                cols[i].GetComponent<CharacterBase>().Hit(damage);
            }

            MyLib.ConnectGameObject(ashe, positionAshe, position, 0, false, true);
            Vector3 pos = ashe.transform.position;
            pos.z = 5;
            ashe.transform.position = pos;
            yield return null;
        }
        ashe.GetComponent<EffectManager>().Off(6f);
        gameObject.SetActive(false);
    }
}
