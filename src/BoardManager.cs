using UnityEngine;

/// <summary>
/// A board that opens with a small bounce and closes.
/// </summary>
public class BoardManager : MonoBehaviour
{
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
