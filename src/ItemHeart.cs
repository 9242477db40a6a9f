/*
 * Applies Enchanted to rival characters near the point where the item was used. Action shows a
 * heart effect there, plays a sound and starts a coroutine. After one second, the coroutine finds
 * active rivals within radius 1 that also pass InRanger with factor 0.7, attaches a stun effect to
 * each and calls Enchanted for timeEnchanted seconds. The item hides itself afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemHeart : Item
{
    [SerializeField] GameObject heartSource;
    List<GameObject> listHeart = new List<GameObject>();
    [SerializeField] GameObject stunSource;
    List<GameObject> listStun = new List<GameObject>();
    [SerializeField] LayerMask layerRival;
    [SerializeField] float timeEnchanted=10;
    public override void Action()
    {
        base.Action();
        Vector3 position = MyLib.ChangePosition(transform.position, ObjectManager.instance.cameraUI, ObjectManager.instance.cameraView);
        position.z = position.y;
        var effect = MyLib.PullingObject(listHeart, heartSource);
        effect.transform.position = position;
        effect.GetComponent<EffectManager>().Off(2);
        AudioManager.PlayStatic("Heart");
        StartCoroutine(Enchanted(position));
    }

    IEnumerator Enchanted(Vector3 position)
    {
        yield return new WaitForSeconds(1);
        AudioManager.PlayStatic("ItemEnchanted");
        // Every collider hit must have CharacterBase, EnemyBase and BoxCollider2D components.
        var cols = Physics2D.OverlapCircleAll(position, 1, layerRival);
        if (cols != null && cols.Length > 0)
        {
            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].GetComponent<CharacterBase>().active && MyLib.InRanger(position, cols[i].transform.position, 1, 0.7f))
                {
                    var effectStun = MyLib.PullingObject(listStun, stunSource);
                    // The effect starts at the enemy's head and is scaled to 3 times the box
                    // collider width. After parenting, local x is zeroed to centre it while the
                    // head's vertical offset is kept, and z -0.1 puts it in front.
                    Vector3 posEff = cols[i].GetComponent<EnemyBase>().head.position;
                    effectStun.transform.position = posEff;
                    effectStun.GetComponent<EffectManager>().Fade(0.5f, timeEnchanted);
                    effectStun.transform.localScale = Vector3.one * 3 * cols[i].GetComponent<BoxCollider2D>().size.x;
                    effectStun.transform.SetParent(cols[i].transform);
                    Vector3 localPos = effectStun.transform.localPosition;
                    localPos.x = 0;
                    localPos.z = -0.1f;
                    effectStun.transform.localPosition = localPos;
                    EnemyBase enemyBase = cols[i].GetComponent<EnemyBase>();
                    // The condition turns true once the enemy goes inactive, not after
                    // timeEnchanted.
                    effectStun.GetComponent<EffectManager>().OffUntil(() =>
                    {
                        return !enemyBase.active;
                    });
                    cols[i].GetComponent<EnemyBase>().Enchanted(timeEnchanted);
                }
            }
        }

        gameObject.SetActive(false);
    }

}
