/*
 * An item that, when used, turns active rivals near its spot into chickens for timeAction seconds.
 * Action plays a sound, converts the UI position to view space, shows a pooled effect, hides the
 * RangerItem indicator and calls Enchanted. Enchanted applies the transformation and deactivates
 * the item immediately.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class ItemTransformToChicken : Item
{
    [SerializeField] GameObject effectSource;
     [SerializeField]
    LayerMask layerRival;

    List<GameObject> listEffect = new List<GameObject>();
    [SerializeField]
    float timeAction = 10;
    public override void Action()
    {
        base.Action();
        AudioManager.PlayStatic(AudioList.ItemChicken);
        Vector3 positionAction = MyLib.ChangePosition(transform.position, ObjectManager.instance.cameraUI, ObjectManager.instance.cameraView);
        positionAction.z = positionAction.y;
        GameObject sourceEffect = MyLib.PoolingObject(listEffect, effectSource, true);
        sourceEffect.transform.position = positionAction;
        sourceEffect.GetComponent<EffectManager>().Off(2);
        GetComponent<RangerItem>().ActiveRanger(false);
        Enchanted(positionAction);
    }

    void Enchanted(Vector3 position){
        AudioManager.PlayStatic("ItemEnchanted");
        Collider2D[] cols = Physics2D.OverlapCircleAll(position,1,layerRival);
        if(cols != null && cols.Length >0){
            for (int i = 0; i < cols.Length; i++)
            {
                CharacterBase rival = cols[i].GetComponent<CharacterBase>();
                // A rival must pass both the radius 1 overlap and the MyLib.InRanger check with 1
                // and 0.7.
                if(rival.active && MyLib.InRanger(position, cols[i].transform.position,1,0.7f)){
                    rival.TransformToChicken(timeAction);
                }
            }
        }
        gameObject.SetActive(false);
    }
}
