/*
 * Sets rival characters on fire inside a zone at the point where the item was used. Action turns
 * the item's UI position into a world point, fades in a range indicator for timeBurn seconds and
 * starts a coroutine that rescans the zone every half second. Targets already burning are skipped,
 * and each new one gets a flame effect attached until its enemy goes inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemBurn : Item
{
    [SerializeField] GameObject rangerSource;
    [SerializeField] GameObject effectSource;
    List<GameObject> listRanger = new List<GameObject>();
    List<GameObject> listEffect = new List<GameObject>();
    public float timeBurn=10;
    [SerializeField] float ranger = 10;
    public float damage=50;
    [SerializeField] LayerMask layerRival;
    public override void Action()
    {
        base.Action();
        AudioManager.PlayStatic("RainBurn");
        Vector3 position = MyLib.ChangePosition(transform.position, ObjectManager.instance.cameraUI, ObjectManager.instance.cameraView);
        position.z = position.y;
        var ranger = MyLib.PullingObject(listRanger, rangerSource);
        ranger.transform.position = position;
        ranger.GetComponent<EffectManager>().Fade(0.5f, timeBurn);
        GameObject objectRanger = ranger.GetComponent<FreezeEffect>().rangerObject;
        Sprite sprite = objectRanger.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
        // this.ranger is the radius field, while the local ranger is the indicator. The width
        // spans 2 × ranger and the height 0.7 of it: with ranger 10, 100 pixels per unit and a
        // 200-pixel-tall texture, the factor is 10 × 2 × 100 / 200 = 10.
        objectRanger.transform.localScale = new Vector3(1,0.7f,1) * this.ranger * 2 * sprite.pixelsPerUnit / sprite.texture.height;
        StartCoroutine(BurnAction(position));
    }

    IEnumerator BurnAction(Vector3 position)
    {
        float t = 0;
        // t grows 0.5 per wait, so timeBurn 10 gives 20 scans.
        while (t < timeBurn)
        {
            var cols = Physics2D.OverlapCircleAll(position, ranger, layerRival);
            if (cols!=null && cols.Length>0)
            {
                for (int i = 0; i < cols.Length; i++)
                {
                    // Each collider on layerRival must have CharacterBase, BoxCollider2D and
                    // EnemyBase. InRanger reuses the indicator's 0.7 factor.
                    if (cols[i].GetComponent<CharacterBase>().active && MyLib.InRanger(position, cols[i].transform.position, ranger , 0.7f)
                        && cols[i].GetComponent<CharacterBase>().isBurn == false)
                    {
                        cols[i].GetComponent<CharacterBase>().Burn(timeBurn, damage);
                        var effect = MyLib.PullingObject(listEffect, effectSource);
                        Vector3 posEff = cols[i].transform.position;
                        effect.transform.position = posEff;
                        effect.GetComponent<EffectManager>().Fade(0.5f, timeBurn);
                        effect.transform.localScale = Vector3.one * cols[i].GetComponent<BoxCollider2D>().size.x * 4;
                        // Parenting keeps the flame on the target; local x 0 centres it and z -0.1
                        // puts it in front.
                        effect.transform.SetParent(cols[i].transform);
                        Vector3 localPos = effect.transform.localPosition;
                        localPos.x = 0;
                        localPos.z = -0.1f;
                        effect.transform.localPosition = localPos;
                        EnemyBase enemyBase = cols[i].GetComponent<EnemyBase>();
                        effect.GetComponent<EffectManager>().OffUntil(() =>
                        {
                            return !enemyBase.active;
                        });
                    }
                }
            }
            t += 0.5f;
            yield return new WaitForSeconds(0.5f);
        }
        gameObject.SetActive(false);
    }
}
