/*
 * Runs a repeating heal cycle: four countdown markers appear one by one, then the "Start"
 * animation plays, and after timeHeal the "End" trigger fires and the markers are hidden again.
 * Heal restores living, damaged characters on layerHeal within radius 4 and attaches a heal effect
 * to each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ItemHellEnemy : MonoBehaviour
{
    Animator anim;
    [SerializeField] GameObject[] textCount;
    [SerializeField] GameObject effectHealSource;
    GameObject effectHeal;
    [SerializeField] LayerMask layerHeal;
    /// <summary>
    /// Read only at the top of each cycle. Clearing it lets a running cycle finish, then pauses
    /// before the next one starts.
    /// </summary>
    [HideInInspector] public bool Active = true;
    List<GameObject> listEffectHeal = new List<GameObject>();
    float damageHeal = 10000;
    float timeCount = 48;
    float timeHeal = 5;
    private void Awake()
    {
        anim = GetComponent<Animator>();
    }
    void ActionHeal()
    {
        anim.Play("Start");
    }
    void End()
    {
        anim.SetTrigger("End");
    }
    void Heal()
    {
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 4, layerHeal);
        for (int index = 0; index < cols.Length; index++)
        {
            CharacterBase hero = cols[index].GetComponent<CharacterBase>();
            // Only characters that are alive and below MaxHp are healed. The 10000 is added to Hp
            // directly.
            if (hero && hero.Hp > 0 && hero.Hp < hero.MaxHp)
            {
                effectHeal = MyLib.PullingObject(listEffectHeal, effectHealSource, true);
                effectHeal.transform.position = hero.transform.position + new Vector3(0,0, -0.1f) + (Vector3)hero.GetComponent<Collider2D>().offset;
                // Parented to the hero so the effect follows it. A scale of sizeBody / 0.5 gives 1
                // for a body size of 0.5.
                effectHeal.transform.SetParent(hero.transform);
                effectHeal.transform.localScale = Vector3.one * hero.sizeBody / 0.5f;
                effectHeal.GetComponent<EffectManager>().Off(2);
                hero.Hp += damageHeal;
            }
        }
    }

    void Start(){
        StartCoroutine(HealControl());
    }

    IEnumerator HealControl(){
        // With timeCount 48, each of the five waits lasts 9.6 seconds. A cycle therefore takes 48
        // seconds to reach the heal, plus timeHeal of 5 seconds before it resets.
        float timeDelay = timeCount/5;
        for (int index = 0; index < 4; index++)
        {
            textCount[index].SetActive(false);
        }
        while(true){
            yield return new WaitUntil(()=>Active);
            for (int index = 0; index < 4; index++)
            {
                yield return new WaitForSeconds(timeDelay);
                textCount[index].SetActive(true);
            }
            yield return new WaitForSeconds(timeDelay);
            ActionHeal();
            yield return new WaitForSeconds(timeHeal);
            End();
            for (int index = 0; index < 4; index++)
            {
                textCount[index].SetActive(false);
            }
        }
    }
}
