/*
 * Shows a speech bubble with text; setting IsTalk also activates or hides the object.
 */
using TMPro;
using UnityEngine;

public class HeroTalk : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro textTalk;
    public bool IsTalk
    {
        get
        {
            return isTalk;
        }
        set
        {
            isTalk = value;
            gameObject.SetActive(value);
        }
    }
    private bool isTalk;
    public void Talk(string text)
    {
        // Turning it off first restarts the object's enable cycle.
        IsTalk = false;
        IsTalk = true;
        textTalk.text = text;
    }
}
