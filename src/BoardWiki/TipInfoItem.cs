/*
 * Loads one gameplay tip's name and description by index and makes a hidden copy of its tower
 * prefab for TipWiki to show.
 */
using TMPro;
using UnityEngine;

namespace BoardWiki
{
    public class TipInfoItem : MonoBehaviour
    {
        [HideInInspector]
        public string nameType;
        [HideInInspector]
        public string description;
        [HideInInspector]
        public GameObject tower;
        [SerializeField]
        private GameObject towerSource;
        public int index;

        private void Awake()
        {
            tower = Instantiate(towerSource);
            tower.SetActive(false);
            // Keeps the source name instead of the "(Clone)" name Instantiate gives; the tip name
            // is written to the TextMeshPro on child 1.
            tower.name = towerSource.name;
            nameType = LoadData.textManager.textBoardWiki.textTabGamePlayTips.textInfoTips[index].nameType;
            description = LoadData.textManager.textBoardWiki.textTabGamePlayTips.textInfoTips[index].description;
            transform.GetChild(1).GetComponent<TextMeshPro>().text = nameType;
        }


    }
}
