/*
 * Adds bonus to the money and pops a "+bonus" text at the item, only while a GameManager exists;
 * the item hides itself either way.
 */
using UnityEngine;

public class ItemBonusMoney : Item
{
    public int bonus=300;
    public override void Action()
    {
        if (GameManager.instance != null)
        {
            base.Action();
            GameManager.instance.Money += bonus;
            AudioManager.PlayStatic(soundAttack);
            // Turning it off then on restarts the popup even if it is still showing.
            ObjectManager.instance.textPop.gameObject.SetActive(false);
            ObjectManager.instance.textPop.gameObject.SetActive(true);
            ObjectManager.instance.textPop.transform.position = transform.position + new Vector3(0, 0, -1);
            ObjectManager.instance.textPop.Pop("+" + bonus.ToString(), 20,ObjectManager.instance.spriteBonusMoney);
        }
        gameObject.SetActive(false);
    }

}
