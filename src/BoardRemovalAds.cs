using UnityEngine;

namespace MyGame
{
    /// <summary>
    /// The remove-ads board. countOpenBoard counts its openings in this run; the menu hides the
    /// button that opens it from the second one on.
    /// </summary>
    public class BoardRemovalAds : MonoBehaviour
    {
        public static int countOpenBoard = 0;
        [SerializeField]
        private GameObject buttonOpenBoard;

        public void TurnOffButtonOpenBoard()
        {
            buttonOpenBoard.SetActive(false);
        }
    }
}
