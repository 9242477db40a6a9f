/*
 * Damages rivals near this object every half second for a given time, then fades it out and
 * deactivates it. damage and layerRival must be set before Action is called. Each tick hits every
 * active CharacterBase within 0.3 units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Toxic : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public LayerMask layerRival;

    public void Action(float timeAction)
    {
        StartCoroutine(ActionControl(timeAction));
    }

    IEnumerator ActionControl(float timeAction)
    {
        while(timeAction > 0)
        {
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 0.3f, layerRival);
            if(cols != null && cols.Length > 0)
            {
                for(int i = 0; i < cols.Length; i++)
                {
                    if(cols[i].GetComponent<CharacterBase>().active)
                    cols[i].GetComponent<CharacterBase>().Hit(damage, null);
                }
            }
            // A duration of 2 gives four hits, at 0, 0.5, 1 and 1.5 s.
            timeAction -= 0.5f;
            yield return new WaitForSeconds(0.5f);
        }
        float A = 1;
        while(A > 0)
        {
            MyLib.TintColor(gameObject, new Color(1, 1, 1, A));
            A -= 0.1f;
            yield return null;
        }
        gameObject.SetActive(false);
        // Alpha drops by 0.1 per frame, so the fade lasts about 10 frames. The tint is reset to
        // opaque after deactivation, so the object starts visible when reused.
        MyLib.TintColor(gameObject, new Color(1, 1, 1, 1));
    }

}
