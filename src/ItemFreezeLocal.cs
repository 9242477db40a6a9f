/*
 * Freezes rival characters inside a zone at the point where the item was used. Action turns the
 * item's UI position into a world point, fades in a range indicator for timeFreeze seconds and
 * starts a coroutine. The coroutine rescans the zone every half second until timeFreeze has been
 * counted, then hides the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemFreezeLocal : Item
{
    [SerializeField] GameObject effectSource;
    List<GameObject> listEffect = new List<GameObject>();
    [SerializeField] GameObject rangerSource;
    [SerializeField] float ranger = 1;
    List<GameObject> listRanger = new List<GameObject>();
    public float timeFreeze = 5;
    public LayerMask layerRival;

    public override void Action()
    {
        base.Action();
        Vector3 position = MyLib.ChangePosition(transform.position, ObjectManager.instance.cameraUI,ObjectManager.instance.cameraView);
        // z copies y, so depth follows the vertical position.
        position.z = position.y;
        var ranger = MyLib.PullingObject(listRanger, rangerSource);
        ranger.transform.position = position;
        ranger.GetComponent<EffectManager>().Fade(0.5f, timeFreeze);
        GameObject objectRanger = ranger.GetComponent<FreezeEffect>().rangerObject;
        Sprite sprite = objectRanger.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
        // this.ranger is the radius field, while the local ranger is the indicator. The factor
        // makes the sprite's width span 2 × ranger: with ranger 1, 100 pixels per unit and a
        // 100-pixel-tall texture, x scale is 2 and y scale is 1.4.
        objectRanger.transform.localScale = new Vector3(1,0.7f,1) * this.ranger * 2 * sprite.pixelsPerUnit / sprite.texture.height;
        StartCoroutine(FreezeAction(position));
    }

    IEnumerator FreezeAction(Vector3 position)
    {
        float t = 0;
        AudioManager.PlayStatic("Rain");
        while (t < timeFreeze)
        {
            var cols = Physics2D.OverlapCircleAll(position, ranger, layerRival);
            if (cols!=null && cols.Length>0)
            {
                for (int i = 0; i < cols.Length; i++)
                {
                    // Skipping targets already flagged isFreezeMove keeps a later scan from
                    // restarting their freeze. The sound plays once per newly frozen target.
                    if(cols[i].GetComponent<CharacterBase>().active && cols[i].GetComponent<CharacterBase>().affected 
                        && MyLib.InRanger(position,cols[i].transform.position,ranger,0.7f) && cols[i].GetComponent<CharacterBase>().isFreezeMove==false)
                    {
                        cols[i].GetComponent<CharacterBase>().FreezeMove(timeFreeze);
                        var effect = MyLib.PullingObject(listEffect, effectSource);
                        effect.transform.position = cols[i].transform.position + new Vector3(0, 0, -0.1f);
                        Vector3 scale = cols[i].GetComponent<CharacterBase>().sizeBody * cols[i].transform.localScale;
                        effect.transform.localScale = scale;
                        effect.GetComponent<EffectManager>().Fade(0.5f, timeFreeze);
                        AudioManager.PlayStatic(soundAttack);
                    }
                }
            }
            t += 0.5f;
            yield return new WaitForSeconds(0.5f);
        }
        gameObject.SetActive(false);
    }
}
