using UnityEngine;

/// <summary>
/// A board that opens with a small bounce and closes, also by its exit button when it has one.
/// </summary>
public class BoardManager : MonoBehaviour
{
    [SerializeField]
    private GameObject buttonExit;

    private void Start()
    {
        OnButton onButton = OnButton.CreateButtonControl();
        onButton.onUpOver += OnUpOver;
    }

    private void OnUpOver(GameObject button)
    {
        if (button == buttonExit)
        {
            TurnOff();
        }
    }

    public void TurnOn()
    {
        gameObject.SetActive(true);
        MyLib.Bouncing(gameObject, 4, null);
    }

    public void TurnOff()
    {
        gameObject.SetActive(false);
    }
}
