using UnityEngine;

/// <summary>
/// The board of the selected hero in a level: avatar, name, damage, hit points, move speed and
/// attacks per second; the avatar is greyed while the hero cannot be selected.
/// </summary>
public class BoardInfoHeroInGame : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer avatar;
    [SerializeField]
    private TextMesh textName;
    [SerializeField]
    private TextMesh textDamage;
    [SerializeField]
    private TextMesh textHp;
    [SerializeField]
    private TextMesh textSpeed;
    [SerializeField]
    private TextMesh textSpeedAttack;

    public void ShowInfo(Sprite avatar, string nameHero, int damage, int hp, float speed, float speedAttack, bool canSelect)
    {
        gameObject.SetActive(true);
        this.avatar.sprite = avatar;
        this.avatar.color = canSelect ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
        textName.text = nameHero;
        textDamage.text = string.Empty + damage;
        textHp.text = string.Empty + hp;
        textSpeed.text = string.Empty + speed;
        textSpeedAttack.text = string.Empty + speedAttack;
    }

    public void TurnOffBoard()
    {
        gameObject.SetActive(false);
    }
}
