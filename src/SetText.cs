/*
 * Turns its key into text for the current language and passes it to OnGetText. This happens on
 * enable and whenever ReadDataText changes language. An unknown key or an unloaded table gives "No
 * Name".
 */
using UnityEngine;

public class SetText : MonoBehaviour
{
    public string key = string.Empty;
    private void OnEnable()
    {
        ReloadKey();
    }

    public void ReloadKey()
    {
        Key = key;
    }

    /// <summary>
    /// The setter looks up the given value without storing it; ReloadKey always resolves the key
    /// field.
    /// </summary>
    public string Key
    {
        get
        {
            return key;
        }
        set
        {
            SetupText(value);
        }
    }

    /// <summary>
    /// Must be subscribed before OnEnable to receive the first text.
    /// </summary>
    public System.Action<string> OnGetText;

    public void SetupText(string key)
    {
        if (ReadText.ReadDataText.Instance != null && ReadText.ReadDataText.Instance.DataText != null && ReadText.ReadDataText.Instance.DataText.ContainsKey(key))
        {
            if (OnGetText != null)
            {
                OnGetText(ReadText.ReadDataText.Instance.DataText[key]);
            }
        }
        else
        {
            if (OnGetText != null)
            {
                OnGetText("No Name");
            }
        }
    }
}
