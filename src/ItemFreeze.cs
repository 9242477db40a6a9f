/*
 * Freezes every active, affected rival within 20 units of the view camera for timeFreeze seconds
 * and marks each with an effect sized 1.5 times its box collider width. A full-screen freeze
 * overlay fades in for the same time. The sound and overlay play even when nothing is hit, and the
 * item hides itself at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemFreeze : Item
{
    [SerializeField] GameObject effectSource;
    List<GameObject> listEffect = new List<GameObject>();
    [SerializeField] float timeFreeze=5;
    [SerializeField] LayerMask layerRival;
    public override void Action()
    {
        base.Action();
        // A radius of 20 around the camera's position sweeps the whole view instead of a zone at
        // the item's position.
        var cols = Physics2D.OverlapCircleAll(ObjectManager.instance.cameraView.transform.position,20, layerRival);
        if(cols!=null && cols.Length>0)
        {
            for (int i = 0; i < cols.Length; i++)
            {
                if(cols[i].GetComponent<CharacterBase>().active && cols[i].GetComponent<CharacterBase>().affected)
                {
                    cols[i].GetComponent<CharacterBase>().FreezeMove(timeFreeze);
                    var effect = MyLib.PullingObject(listEffect, effectSource);
                    effect.transform.position = cols[i].transform.position + new Vector3(0, 0, -0.1f);
                    float scale = cols[i].GetComponent<BoxCollider2D>().size.x * 1.5f;
                    effect.transform.localScale = new Vector3(scale,scale,1);
                    effect.GetComponent<EffectManager>().Fade(0.5f, timeFreeze);
                }
            }
        }
        ObjectManager.instance.freezeScreen.SetActive(true);
        ObjectManager.instance.freezeScreen.GetComponent<EffectManager>().Fade(0.2f, timeFreeze);
        AudioManager.PlayStatic(soundAttack);
        gameObject.SetActive(false);
    }
}
