using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The hero board of the menu: it shows the player's gems and tells when it closes. Each hero on it
/// is a HeroItem.
/// </summary>
public class BoardUpgradeHero : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro textGem;

    public event Action onDisable;

    public int Gem
    {
        set { textGem.text = "" + value; }
    }

    public void TurnOn()
    {
        Gem = DataGame.Gems;
    }

    private void OnDisable()
    {
        if (onDisable != null)
        {
            onDisable();
        }
    }

    /// <summary>
    /// A hero of the board; index is its place in the board's list.
    /// </summary>
    public class HeroItem : MonoBehaviour
    {
        public int index;
    }
}
