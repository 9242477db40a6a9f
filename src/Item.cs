using System;
using UnityEngine;

/// <summary>
/// An item of the item bar. Action() is what it does, where it was dropped or at once; the base
/// hands the use on through onAction, which takes one from the saved count.
/// </summary>
public class Item : ItemBase
{
    [HideInInspector]
    public Action onAction;
    public string soundAttack;

    public virtual void Action()
    {
        if (onAction != null)
            onAction();
    }
}
