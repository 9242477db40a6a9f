/*
 * Holds one tower entry for the wiki's tower tab, with a hidden copy of its tower prefab made on
 * Awake and a description loaded by index.
 */
using UnityEngine;

namespace BoardWiki
{
    public class TowerInfoItem : MonoBehaviour
    {
        public FortressItem.TypeFortress typeTower;
        public int index;
        public string nameType;
        [HideInInspector]
        public string description;
        [HideInInspector]
        public GameObject tower;
        [SerializeField]
        private GameObject towerSource;

        private void Awake()
        {
            tower = Instantiate(towerSource);
            tower.SetActive(false);
            // Keeps the source name instead of the clone name.
            tower.name = towerSource.name;

            description = LoadData.textManager.textBoardWiki.textTabTower.descriptionTower[index];

        }
    }
}
