/*
 * Heals allies around the point where the item was used after a short delay. The coroutine places
 * a cast effect at the converted world point, waits 1.3 seconds and fades the effect. It then adds
 * damageHeal to the Hp of each active ally within 1.5 units, attaches a heal effect to it and
 * hides the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemHeal : Item
{
    [SerializeField] GameObject effectSource;
    List<GameObject> listEffect = new List<GameObject>();
    [SerializeField] GameObject healEffectSource;
    List<GameObject> listHealEffect = new List<GameObject>();
    [SerializeField] float damageHeal = 50;
    [SerializeField] LayerMask layerAly;
    public override void Action()
    {
        base.Action();
        StartCoroutine(ControlAction());
    }

    IEnumerator ControlAction()
    {
        var effect = MyLib.PullingObject(listEffect, effectSource);
        Vector3 position = MyLib.ChangePosition(transform.position, ObjectManager.instance.cameraUI, ObjectManager.instance.cameraView);
        position.z = position.y;
        effect.transform.position = position;
        AudioManager.PlayStatic(soundAttack);
        yield return new WaitForSeconds(1.3f);
        effect.GetComponent<EffectManager>().Fade(0.5f, 0);
        // This is a plain circle with no InRanger follow-up, and the point is the one captured
        // before the wait.
        var cols = Physics2D.OverlapCircleAll(position, 1.5f, layerAly);
        if (cols != null && cols.Length > 0)
        {
            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].GetComponent<CharacterBase>().active)
                {
                    var healEffect = MyLib.PullingObject(listHealEffect, healEffectSource);
                    healEffect.transform.position = cols[i].transform.position + new Vector3(0, 0, -0.1f);
                    // Parented so it follows the ally.
                    healEffect.transform.SetParent(cols[i].transform);
                    healEffect.GetComponent<EffectManager>().Off(2);
                    cols[i].GetComponent<CharacterBase>().Hp += damageHeal;

                }
            }
        }
        gameObject.SetActive(false);
    }
}
