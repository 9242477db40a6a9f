using UnityEngine;

namespace MyGame
{
    /// <summary>
    /// The board that offers exp; the menu opens it only with an internet connection.
    /// </summary>
    public class BoardGetExp : MonoBehaviour
    {
        public void Open()
        {
            GetComponent<BoardManager>().TurnOn();
        }
    }
}
