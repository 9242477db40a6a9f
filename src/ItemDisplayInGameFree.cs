/*
 * Shows an item count as the plain number, overriding the base display.
 */
using UnityEngine;

public class ItemDisplayInGameFree : ItemDisplayInGame
{

    public override void SetCount(int count)
    {
        textCount.text = string.Empty + count;
    }
}
