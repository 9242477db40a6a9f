/*
 * Keeps one persistent language service that loads tab-separated text tables and serves entries
 * for the saved language. The first instance becomes Instance and survives scene loads, and later
 * ones destroy their object. Tables are parsed lazily on first access through DictionaryTexts.
 * GetText indexes them by the Language value, so textLanguages must follow the enum order:
 * vietnamese first, then english.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;

public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// Raised by the language setter. LanguageText and LanguageSprite subscribe to it to refresh
    /// themselves.
    /// </summary>
    public Action OnChangeLanguage;
    public enum Language { vietnamese, english}
    static LanguageManager instance = null;
    public static LanguageManager Instance{
    	get{return instance;}
    	set{instance = value;}
    }
    [SerializeField]
    TextAsset[] textLanguages;
    Dictionary<string, string>[] dictionaryTexts;
    Dictionary<string, string>[] DictionaryTexts {
        get {
            if(dictionaryTexts == null) LoadDataText();
            return dictionaryTexts;
        }
    }
    void Awake ()
	{
		if(Instance) Destroy(gameObject);
		else {
			Instance = this;
			DontDestroyOnLoad(this);
		}
	}

    public Language language{
        // The saved index under "language", english when none is saved. The setter saves before
        // notifying, so listeners read the new language.
        get {
            return (Language)PlayerPrefs.GetInt("language",(int)Language.english);
        }
        set {
            PlayerPrefs.SetInt("language",(int)value);
            if(OnChangeLanguage != null) OnChangeLanguage();
        }
    }

    void LoadDataText(){
        dictionaryTexts = new Dictionary<string, string>[textLanguages.Length];
        for (int i = 0; i < textLanguages.Length; i++)
        {
            TextAsset data = textLanguages[i];
            string newData = data.text;
            string[] lines = newData.Split('\n');
            dictionaryTexts[i] = new Dictionary<string, string>();
            // Each line is split on tabs. The first cell is the key and the first non-empty cell
            // after it is the value, so "k\t\tv" maps k to v. Lines with no such cell are skipped,
            // and a repeated key makes Add throw.
            for(int j = 0;j<lines.Length;j++) {
                if(lines[j]!=string.Empty && lines[j]!=null) {
                    string[] lineArray = lines[j].Split('\t');
                    int k =1;
                    while(k < lineArray.Length && lineArray[k] == string.Empty) k++;
                    if(k < lineArray.Length) dictionaryTexts[i].Add(lineArray[0],lineArray[k]);
                }
            }
        }
    }

    public static StructLanguage GetText(string key){
        // A missing key yields a StructLanguage holding "Text Default", so the result is never
        // null.
        if(Instance.DictionaryTexts[(int)Instance.language].ContainsKey(key)) return new StructLanguage(){ text = Instance.DictionaryTexts[(int)Instance.language][key]};
        return new StructLanguage();
    }
    public class StructLanguage{
        public string text = "Text Default";
    }
}
