/*
 * An item that, once used, places a lightning field at its spot and strikes rivals inside it at
 * intervals. Action converts the item's UI position into the view camera's world space, shows the
 * field effect and starts AttackAction. In each round, AttackRivak sends a bolt from the effect's
 * sky point, and AttackDelay lands the damage shortly after. When timeAction runs out, the field
 * effect is turned off and the item deactivates, which also stops its coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ItemLightningFree : Item
{
    [SerializeField] GameObject effectSource;
    GameObject effect;
    EffectItemLightningFree itemAction;
    [SerializeField] GameObject lightningSource;
    [SerializeField] float damage = 100;
    [SerializeField] int countAttackMax = 4;
    [SerializeField] float timeAttack = 1;
    [SerializeField] float timeAction = 10;
    [SerializeField] float ranger =1;
    [SerializeField] LayerMask layerRival;
    List<GameObject> listLightning = new List<GameObject>();
    void Awake()
    {
        effect = Instantiate(effectSource);
        itemAction = effect.GetComponent<EffectItemLightningFree>();
        effect.SetActive(false);
    }

    public override void Action()
    {
        base.Action();
        Vector3 positionAction = MyLib.ChangePosition(transform.position, ObjectManager.instance.cameraUI, ObjectManager.instance.cameraView);
        // Copying y into z ties depth to height on screen, the same convention
        // ItemTransformToChicken uses.
        positionAction.z = positionAction.y;
        effect.transform.position = positionAction;
        effect.SetActive(true);
        AudioManager.PlayStatic(AudioList.ItemLightning);
        itemAction.Count(timeAction);
        StartCoroutine(AttackAction(positionAction));
    }
    IEnumerator AttackAction(Vector3 position){
        float time = 0;
        // With the defaults there are 10 rounds one second apart, each striking up to 4 active
        // rivals within radius 1. A rival that is still inside is struck again in the next round.
        while(time < timeAction){
            Collider2D[] cols = Physics2D.OverlapCircleAll(position,ranger, layerRival);
            if(cols != null){
                int countAttack = 0;
                for (int i = 0; i < cols.Length; i++)
                {
                    if(cols[i].GetComponent<CharacterBase>() && cols[i].GetComponent<CharacterBase>().active){
                        AttackRivak(cols[i].GetComponent<CharacterBase>());
                        countAttack++;
                    } 
                    // At most countAttackMax rivals are struck per round.
                    if(countAttack >= countAttackMax) break;
                }
                time+= timeAttack;
                yield return new WaitForSeconds(timeAttack);
            } else {
                time+= 0.5f;
                yield return new WaitForSeconds(0.5f);
            }
        }
        itemAction.Off();
        gameObject.SetActive(false);
    }

    void AttackRivak(CharacterBase rival){
        Transform positionSky = itemAction.positionAttack;
        GameObject lightning = MyLib.PullingObject(listLightning, lightningSource, false);
        lightning.transform.position = positionSky.position;
        lightning.GetComponent<Lightning>().target = rival.transform;
        // The bolt keeps tracking its target only while this item is active. Lightning turns
        // itself off once this condition fails.
        lightning.GetComponent<Lightning>().condition = () => gameObject.activeSelf;
        // Target and condition are set before activation, so the bolt's first Update already has
        // them.
        lightning.SetActive(true);
        lightning.GetComponent<EffectManager>().Off(0.5f);
        AudioManager.PlayStatic(AudioList.Lightning);
        StartCoroutine(AttackDelay(rival));    
    }

    IEnumerator AttackDelay(CharacterBase rival){
        // Damage lands 0.1 seconds after the bolt appears. This coroutine runs on the item, so the
        // hit only happens while the item stays active.
        yield return new WaitForSeconds(0.1f);
        rival.Hit(damage);
    }
}
