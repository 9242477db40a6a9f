/*
 * On use, converts the mouse position to a world point and applies hell fire to the fortress
 * there, then raises onHellFire. The item hides itself immediately when enabled, or after a
 * one-second animation when not.
 */
using System;
using UnityEngine;

public class ItemHellFire : Item
{
    [HideInInspector] public Action onHellFire;
    [SerializeField] SpriteRenderer avatar;
    [SerializeField] Sprite iconActive;
    [SerializeField] Sprite iconDisActive;
    bool enable;

    public override void Action()
    {
        base.Action();
        Vector3 pos = ObjectManager.instance.cameraView.ScreenToWorldPoint(Input.mousePosition);
        FortressManager fort = MyLib.GetTypeOnPosition<FortressManager>(pos);

        // Skips fortresses with no items, and ones whose first item is already burning; only that
        // first item is checked.
        if (fort != null && fort.listFortressItem.Count > 0 && !fort.listFortressItem[0].isHellFire)
        {
            fort.HellFire(DataBalance.timeHellFire);
            if (onHellFire != null)
            {
                onHellFire();
            }
        } 
        if (enable)
            DisActive();
        else
        {
            GetComponent<Animator>().Play("ItemHellFire");
            // Invoke looks the method up by its name string, so renaming DisActive silently stops
            // the delayed hide.
            Invoke("DisActive", 1);
        }
    }
    void DisActive()
    {
        gameObject.SetActive(false);
    }
    public void Enable(bool enable)
    {
        this.enable = enable;
        if (enable)
            avatar.sprite = iconActive;
        else
            avatar.sprite = iconDisActive;
    }
}
