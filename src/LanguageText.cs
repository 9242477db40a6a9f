/*
 * Fills a TextMesh, a TextMeshPro, or both on the same object with the localized text for key, and
 * refreshes it when the language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class LanguageText : MonoBehaviour {
    public string key;
    TextMesh textMesh;
    TextMeshPro textMeshPro;
     void Awake(){
        textMesh = GetComponent<TextMesh>();
        textMeshPro = GetComponent<TextMeshPro>();
    }

	void Start(){
        if(LanguageManager.Instance) LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
        SetText();
    }
    void OnDestroy(){
        if(LanguageManager.Instance) LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
    }
	void OnChangeLanguage(){
        SetText();
    }

    void SetText(){
        // A null or empty key leaves the current text untouched.
        if(key != null && key != string.Empty) {
        LanguageManager.StructLanguage stLan = LanguageManager.GetText(key);
        if(stLan!=null)
        {
            string t = stLan.text;
            // The marker <down> in table text stands for a line break.
            t = t.Replace("<down>","\n");
            if(textMesh) textMesh.text = t; 
            if(textMeshPro) textMeshPro.text = t;
            
        }
        }
    }

    /// <summary>
    /// Without a LanguageManager the key is not stored, so a later refresh would not use it.
    /// </summary>
    public void SetKey(string key){
        if(LanguageManager.Instance) {
            this.key = key;
            SetText();
        }
    }
}
