/*
 * An enemy whose first attack animation also launches skulls: on its attack event it runs the base
 * event handling, then FireSkull sends pooled Skull projectiles outward from positionAttack.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySkull : Enemy
{
    [SerializeField]
    GameObject skullSource;
    [SerializeField]
    Transform positionAttack;

    List<GameObject> listSkull = new List<GameObject>();

    public override void SkeletonAnimation_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        base.SkeletonAnimation_AnimationState_Event(trackEntry, e);

        if(e.Data.Name == eventAttack && trackEntry.Animation.Name == stateAttack1)
        {
            FireSkull();
        }
    }

    void FireSkull()
    {
        float distance = 1;
        // The step is 360 / 2 = 180, so two skulls fly, toward 1 unit right (0 degrees) and 1 unit
        // left (180 degrees) of positionAttack, each with half the damage; the sound plays once
        // per skull.
        for (int angle = 0; angle < 360; angle += 360 / 2)
        {
            AudioManager.PlayStatic("HeroMagicAttack");
            float rad = angle * Mathf.PI / 180;
            Vector3 dir = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * distance;

            GameObject skull = MyLib.PullingObject(listSkull, skullSource, true);
            Vector3 positionTarget = positionAttack.position + dir;
            skull.transform.position = positionAttack.position;
            skull.GetComponent<Skull>().layerArmy = layerRival;
            skull.GetComponent<Skull>().damage = damage / 2f;
            skull.GetComponent<Skull>().Fire(positionTarget);
        }
    }
}
