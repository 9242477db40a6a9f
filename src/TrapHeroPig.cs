/*
 * A thrown trap. Throw detaches it and flies it with ParabolMove, and on landing OnPut plays "Pop"
 * and starts polling every 0.5 seconds. If the collider found is an affected, living rival with
 * typeMove value 0, OnAction runs, the rival is weakened and hit with master as the source, and
 * the trap snaps onto it and closes. Close stops the polling, plays "Close" and deactivates the
 * object one second later. It can also be called from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class TrapHeroPig : MonoBehaviour
{
    ParabolMove parabolMove;
    bool active;
    float damage
    {
        get {
            return BalanceHeroPig.damageTrap;
        }
    }
    [HideInInspector] public float timeWeaken;
    [HideInInspector] public LayerMask layerRival;
    [HideInInspector] public GameObject master;
    [HideInInspector] public Action OnAction;

    void Awake(){
        parabolMove = GetComponent<ParabolMove>();
    }

    public void Throw(Vector3 position){
        active = true;
        transform.SetParent(null);
        // Assignment replaces any earlier landing callback.
        parabolMove.OnMoveSuccess = OnPut;
        parabolMove.Move(position);
    }

    void OnPut(){
        GetComponent<Animator>().Play("Pop");
        StartCoroutine(AttackControl());
    }

    IEnumerator AttackControl(){
        while(active){
            yield return new WaitForSeconds(0.5f);
            Collider2D col = Physics2D.OverlapCircle(transform.position, 0.2f, layerRival);
            // OverlapCircle returns a single collider, so at most one rival is caught per check.
            if(col && col.GetComponent<CharacterBase>() && col.GetComponent<CharacterBase>().affected && (int) col.GetComponent<CharacterBase>().typeMove ==0 &&  col.GetComponent<CharacterBase>().Hp > 0){
                if(OnAction != null) OnAction();
                col.GetComponent<CharacterBase>().Weaken(timeWeaken);
                col.GetComponent<CharacterBase>().Hit(damage,master);
                transform.position =col.transform.position + new Vector3(0,0,-0.1f); 
                transform.SetParent(col.transform);
                Close();
                AudioManager.PlayStatic("SnapTrap");
            }
        }
    }

    public void Close(){
        active = false;
        GetComponent<Animator>().Play("Close");
        Invoke("OffInvoke",1);
    }

    void OffInvoke(){
        gameObject.SetActive(false);
    }
}
