/*
 * A defended tower with 20000 max HP. On start it hides the health board, disables every
 * HeroManager's hero and skill, and clears GameManager.offEnemyOnEndRoad. Each hit on it, or a
 * press on it, pulses the shield's alpha; when it dies, GameManager.Healthy is set to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerProtect : CharacterBase
{
    [SerializeField]SpriteRenderer shield;
    Coroutine effectHit;
    public override void Start()
    {
        base.Start();
        ObjectManager.instance.boardHealthy.SetActive(false);
        HeroManager[] allHeroManager = FindObjectsOfType<HeroManager>();
        for (int i = 0; i < allHeroManager.Length; i++)
        {
            allHeroManager[i].activeHero = false;
            allHeroManager[i].ActiveSkill = false;
        }
        // Set after base.Start, so this value replaces whatever the base set.
        MaxHp = 20000;
        SetActiveBlood(true);
        GameManager.instance.offEnemyOnEndRoad = false;
        OnButton button = OnButton.CreateButtonControl();
        button.onDown += OnDown;
    }
    public override void OnDie()
    {
        base.OnDie();
        GameManager.instance.Healthy = 0;
    }
    public override void Hit(float loss, GameObject assailant)
    {
        base.Hit(loss, assailant);
        CallEffectHit();
    }
    void CallEffectHit()
    {
        if(effectHit != null)
        {
            StopCoroutine(effectHit);
        }
        effectHit = StartCoroutine(EffectHit());
    }
    /// <summary>
    /// Alpha goes from 100/255 to 200/255 and back at 5 per second, about 0.08 s each way. A
    /// restart begins again from 100/255.
    /// </summary>
    IEnumerator EffectHit()
    {
        float alpha = 100 / 255f;
        float speed = 5f;
        while(alpha < 200 / 255f)
        {
            alpha += speed * Time.deltaTime;
            shield.color = new Color(1, 1, 1, alpha);
            yield return null;
        }
        while(alpha > 100 / 255f)
        {
            alpha -= speed * Time.deltaTime;
            shield.color = new Color(1, 1, 1, alpha);
            yield return null;
        }
    }
    void OnDown(GameObject button)
    {
        if(button == gameObject)
        {
            CallEffectHit();
        }
    }
}
