/*
 * Loads every TextManager asset from the "DataText" Resources folder on first access. It then
 * picks the asset whose language matches the setting persisted through DataGame. Assigning
 * language persists the choice and re-selects the active asset.
 */
using UnityEngine;

public class LoadData : MonoBehaviour
{
    public enum Language
    {
        English,
        Vietnamese,
        Espanol
    }

    private static TextManager[] AllTextManager = null;

    private static TextManager textMng;
    public static TextManager textManager
    {
        get
        {
            // If no asset matches, textMng stays null and every access reloads.
            if (textMng == null)
            {
                AllTextManager = Resources.LoadAll<TextManager>("DataText");
                language = DataGame.GetLanguage();
            }
            return textMng;
        }
        set
        {
            textMng = value;
        }
    }
    public static Language language
    {
        get
        {
            return DataGame.GetLanguage();
        }
        set
        {
            DataGame.SetLanguage(value);
            // If several assets share a language, the last one in load order wins.
            foreach (TextManager textManager in AllTextManager)
            {
                if (textManager.language == value)
                    textMng = textManager;
            }
        }
    }
    
}
