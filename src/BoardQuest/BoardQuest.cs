using System;
using UnityEngine;

namespace BoardQuest
{
    /// <summary>
    /// The daily-quest board: Setup fills each row from its quest's progress (DataQuest); Claim pays
    /// the row's gems once and the claimed quest leaves the board; Go starts the quest and points at
    /// the maps it asks for.
    /// </summary>
    public class BoardQuest : MonoBehaviour
    {
        [SerializeField]
        private ItemQuest[] itemQuests;
        [SerializeField]
        private int[] bonusGems;

        private void Start()
        {
            OnButton onButton = OnButton.CreateButtonControl();
            onButton.onUpOver += OnUpOver;
        }

        public void Setup()
        {
            for (int i = 0; i < itemQuests.Length; i++)
            {
                ItemQuest itemQuest = itemQuests[i];
                itemQuest.gameObject.SetActive(!itemQuest.dataItemQuest.Hide);
                int gems = bonusGems[i], count = 0, maxCount = 1, map = 0;
                InfoQuest.Action onGo = null;
                switch (itemQuest.dataItemQuest.indexQuest)
                {
                    case 2:
                        // One pass for each map of a group of five (GameManager sets passMap{Map % 5});
                        // map 1 is the tutorial, which counts no quest.
                        count = DataQuest.Quest2.Count;
                        maxCount = 5;
                        onGo = () => { DataQuest.Quest2.isActionQuest = true; Go(m => m > 1 && !DataQuest.Quest2.GetPassQuestMap(m - 1)); };
                        break;
                    case 4:
                        count = DataQuest.Quest4.CountQuest;
                        map = DataQuest.Quest4.MapAction;
                        onGo = () => { DataQuest.Quest4.isActionQuest = true; Go(m => m == DataQuest.Quest4.MapAction); };
                        break;
                    case 5:
                        count = DataQuest.Quest5.CountQuest;
                        map = DataQuest.Quest5.MapAction;
                        onGo = () => { DataQuest.Quest5.isActionQuest = true; Go(m => m == DataQuest.Quest5.MapAction); };
                        break;
                }
                string nameQuest = LoadData.textManager.textNameQuest.quests[i].Replace("@", "" + map);
                itemQuest.SetUp(count, maxCount, nameQuest, gems, () => Claim(itemQuest, gems), onGo);
            }
        }

        private void Claim(ItemQuest itemQuest, int gems)
        {
            itemQuest.dataItemQuest.Hide = true;
            itemQuest.gameObject.SetActive(false);
            DataGame.Gems += gems;
            UIMenuManager.instance.Gems = DataGame.Gems;
        }

        /// <summary>
        /// Closes the board and shows the target on each playable map the quest asks for.
        /// </summary>
        private void Go(Func<int, bool> mapQuest)
        {
            GetComponent<BoardManager>().TurnOff();
            foreach (TargetChooseMap map in FindObjectsOfType<TargetChooseMap>())
            {
                map.ActiveTarget(map.canPlay && mapQuest(map.countMap));
            }
        }

        private void OnUpOver(GameObject button)
        {
            if (button.name == "ButtonGo")
            {
                button.GetComponentInParent<ItemQuest>().onGo();
            }
            if (button.name == "ButtonClaim")
            {
                button.GetComponentInParent<ItemQuest>().onCompleteQuest();
            }
        }
    }
}
