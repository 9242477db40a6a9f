/*
 * Shows the sprite for the current language and swaps it when the language changes. Sprites must
 * be ordered like the Language enum, and LanguageManager.Instance must exist by Start.
 */
using UnityEngine;
[RequireComponent(typeof(SpriteRenderer))]
public class LanguageSprite : MonoBehaviour
{
    [SerializeField]
    Sprite[] sprites;
    void Start(){
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
        SetText(LanguageManager.Instance.language);
    }
    void OnDestroy(){
        if(LanguageManager.Instance) LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
    }
	void OnChangeLanguage(){
        SetText(LanguageManager.Instance.language);
    }

    void SetText(LanguageManager.Language language){
        SpriteRenderer spriteR = GetComponent<SpriteRenderer>();
        spriteR.sprite = sprites[(int)language];
    }
}
