/*
 * Drops an ice shard from ten units above a point, then damages enemies around that point and
 * freezes the ones that survive. Fire places the shard and starts MoveControl, which falls with
 * rising speed and calls OnCollision on arrival before deactivating. Damage, radius, layer, speed
 * and freeze time are hidden from the inspector and are set by the firing code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceBullet : MonoBehaviour
{
    [SerializeField] GameObject effectCollision;
    [SerializeField] GameObject effectIceSource;
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public float rangerBullet;

    List<GameObject> listEffect = new List<GameObject>();
    List<GameObject> listEffectIce = new List<GameObject>();
    [HideInInspector]
     public LayerMask layerEnemy;
    [HideInInspector]
    public float speedMove = 10;
    [HideInInspector]
    public float timeFreeze = 5;
    public void Fire(Vector3 positionAttack){
        transform.position = positionAttack + new Vector3(0, 10, 0);
        StartCoroutine(MoveControl(positionAttack));
    }

    IEnumerator MoveControl(Vector3 end){
    float speed = speedMove;
    while (transform.position != end)
    {
        transform.position = Vector3.MoveTowards(transform.position, end, Time.deltaTime * speed);
        // Speed rises by one per frame, not per second, so how quickly the fall speeds up depends
        // on the frame count.
        speed++;
        yield return null;
    }
    OnCollision(end);
    gameObject.SetActive(false);
    }

    void OnCollision(Vector3 pos){
    // This runs after the loop, when the position equals end, so the circle is centred on the
    // impact point.
    Collider2D[] col = Physics2D.OverlapCircleAll(transform.position, rangerBullet, layerEnemy);
    for (int index = 0; index < col.Length; index++)
    {
        if(col[index].GetComponent<CharacterBase>() && col[index].GetComponent<CharacterBase>().Hp > 0){
            col[index].GetComponent<CharacterBase>().Hit(damage);
            // Hp is checked again after Hit, so only survivors are frozen and get an ice overlay
            // sized to their body and scale.
            if(col[index].GetComponent<CharacterBase>().Hp > 0){
                col[index].GetComponent<CharacterBase>().FreezeMove(timeFreeze);
                GameObject effIce = MyLib.PullingObject(listEffectIce, effectIceSource, true);
                effIce.transform.position = col[index].transform.position + new Vector3(0, 0, -0.1f);
                effIce.GetComponent<EffectManager>().Fade(0.5f,timeFreeze);
                Vector3 s = col[index].GetComponent<CharacterBase>().sizeBody * col[index].transform.localScale;
                effIce.transform.localScale = s;
            }
        }
    }
    // The impact effect is spawned on every shot, even when nothing was hit.
    GameObject eff = MyLib.PullingObject(listEffect, effectCollision, true);
    eff.transform.position = pos;
    eff.GetComponent<EffectManager>().Off(2);
    }

}
