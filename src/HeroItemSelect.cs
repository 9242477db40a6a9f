using TMPro;
using UnityEngine;

/// <summary>
/// A hero in the pop-up's list or in one of its team slots. Open means it holds a hero that can be
/// picked; Hide greys out a list item whose hero is already in a slot.
/// </summary>
public class HeroItemSelect : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer avatar;
    [SerializeField]
    private TextMeshPro textName;
    [SerializeField]
    private GameObject maskHide;

    [HideInInspector]
    public ArmyBase.TypeArmy typeHero = ArmyBase.TypeArmy.None;
    private bool open;
    private bool hide;

    public bool Open
    {
        get { return open; }
        set
        {
            open = value;
            avatar.gameObject.SetActive(value);
            textName.gameObject.SetActive(value);
        }
    }

    public bool Hide
    {
        get { return hide; }
        set
        {
            hide = value;
            maskHide.SetActive(value);
        }
    }

    public void Setup(InfoHeroUpgrade info)
    {
        Show(info.typeArmy, info.avatar, info.nameHero);
        Hide = false;
    }

    public void Setup(HeroItemSelect heroItem)
    {
        Show(heroItem.typeHero, heroItem.avatar.sprite, heroItem.textName.text);
        Open = true;
    }

    public void Setup(InfoHeroSelect info)
    {
        Show(info.typeHero, info.avatar, info.nameHero);
        Open = info.unlock;
        if (!info.unlock)
        {
            typeHero = ArmyBase.TypeArmy.None;
        }
    }

    private void Show(ArmyBase.TypeArmy typeHero, Sprite sprite, string nameHero)
    {
        this.typeHero = typeHero;
        avatar.sprite = sprite;
        textName.text = nameHero;
    }
}
