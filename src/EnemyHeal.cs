/*
 * An attack that heals: EnemyAttack adds damage to the Hp of each living, injured character on
 * layerRival within ranger and shows a pooled heal effect on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyHeal : Enemy
{
    [SerializeField]
    GameObject effectHealSource;

    List<GameObject> listEffectHeal = new List<GameObject>();

    public override void EnemyAttack()
    {

        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, ranger, layerRival);
        for (int i = 0; i < cols.Length; i++)
        {
            CharacterBase script = cols[i].GetComponent<CharacterBase>();
            if (script.Hp > 0 && script.Hp < script.MaxHp)
            {
                GameObject effect = MyLib.PullingObject(listEffectHeal, effectHealSource, true);
                Vector3 offSet = script.GetComponent<Collider2D>().offset;
                effect.transform.position = script.transform.position + new Vector3(0, 0, -0.1f) + offSet;
                // Parented to the healed character so the effect follows it, sized to twice its
                // sizeBody, then handed Off(2).
                effect.transform.SetParent(script.transform);
                effect.transform.localScale = Vector3.one * script.sizeBody * 2;

                effect.GetComponent<EffectManager>().Off(2);
                script.Hp += damage;
            }

        }
    }
}
