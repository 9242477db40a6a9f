using UnityEngine;

namespace BoardQuest
{
    /// <summary>
    /// The daily-quest board: Setup refreshes its rows; a claimed quest leaves the board.
    /// </summary>
    public class BoardQuest : MonoBehaviour
    {
        [SerializeField]
        private ItemQuest[] itemQuests;

        public void Setup()
        {
            for (int i = 0; i < itemQuests.Length; i++)
            {
                itemQuests[i].gameObject.SetActive(!itemQuests[i].dataItemQuest.Hide);
            }
        }
    }
}
