/*
 * Shows an in-game item's count as a number, or a green plus sign when the count is zero or below.
 */
using UnityEngine;

public class ItemDisplayInGame : ItemDisplay
{

    [HideInInspector]
    public GameObject source;

    public override void SetCount(int count)
    {
        if (count > 0)
        {
            textCount.text = string.Empty + count;

        }
        else
        {
            textCount.text = "<color=green><size=5>+</size></color>";

        }

    }
}
