/*
 * Stretches a bolt from its own position to a target every frame. It aims at the target's collider
 * offset, so the target needs a Collider2D, moves z 0.1 toward the target's side, rotates with
 * MyLib.LookAt and sets the x scale to the distance. When condition returns false the object
 * deactivates itself, and a null condition keeps it running.
 */
using UnityEngine;
using System;
public class Lightning : MonoBehaviour
{
    public Transform target;
    public Func<bool> condition;
    private void Update() {
        if(condition == null || condition()){
            if(target){
                Vector3 positionTarget = target.position +  (Vector3) target.GetComponent<Collider2D>().offset;
                float offsetZ = 0;
                if(positionTarget.z < transform.position.z) offsetZ = -0.1f;
                else offsetZ = 0.1f;
                positionTarget.z = transform.position.z +offsetZ;
                 MyLib.LookAt(gameObject,positionTarget, 0);
                Vector3 s = transform.localScale;
                s.x = Vector3.Distance(transform.position, positionTarget);
                transform.localScale = s;
            }
        } else gameObject.SetActive(false);
        
    }
}
