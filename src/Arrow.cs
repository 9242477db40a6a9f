using System;
using UnityEngine;

/// <summary>
/// An arrow or thrown knife: it flies the cannon ball's arc (BulletBasicCannon.Fire) to where its
/// rival stood and, if the rival is still up, hits it alone; the attacker gets the credit and
/// onCollisionEnemy runs.
/// </summary>
public class Arrow : BulletBasicCannon
{
    [HideInInspector]
    public Action onCollisionEnemy;
    [HideInInspector]
    public GameObject attacker;

    public override void OnCollisionRival(Vector3 position)
    {
        if (controlMove != null)
        {
            StopCoroutine(controlMove);
        }
        if (rival != null && rival.active)
        {
            rival.Hit(damage, attacker);
            if (onCollisionEnemy != null)
            {
                onCollisionEnemy();
            }
        }
        gameObject.SetActive(false);
    }
}
