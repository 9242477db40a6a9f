/*
 * Gives buttons a pressed animation and click sound by subscribing to the input events of the
 * control from OnButton.CreateButtonControl. Only objects whose name contains "Button" react.
 */
using UnityEngine;
public class ButtonEffect : MonoBehaviour
{
    [SerializeField]
    RuntimeAnimatorController animatorEffectButton;
    // Start is called before the first frame update
    void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onDown += OnDown;
        onButton.onExit += OnExit;
        // Releasing, leaving or moving off a press all clear the pressed state through OnExit.
        onButton.onUp += OnExit;
        onButton.onMove += OnExit;
        onButton.onUpOverStay += OnUpOverStay;
    }
    void OnDown(GameObject button)
    {
        if (button.name.Contains("Button"))
        {
            // The Animator is added on the first press, once, with unscaled time so the effect
            // plays while the game is paused.
            if (button.GetComponent<Animator>() == null && button.activeInHierarchy)
            {
                button.AddComponent<Animator>().runtimeAnimatorController = animatorEffectButton;
                button.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
            }
            button.GetComponent<Animator>().SetBool("On", true);
        }
    }
    void OnExit(GameObject button)
    {
        if (button.name.Contains("Button") && button.activeInHierarchy)
        {
            button.GetComponent<Animator>().SetBool("On", false);
        }
    }
    void OnUpOverStay(GameObject button)
    {
        if (button.name.Contains("Button") && button.activeInHierarchy)
        {
            AudioManager.PlayStatic("ClickButton");
        }
    }
}
