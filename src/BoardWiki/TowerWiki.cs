/*
 * Runs the tower page of the wiki board. When the button control reports a release over a
 * GameObject that carries a TowerInfoItem, a white mask fades in, the page switches to that entry,
 * and the mask fades out. ShowInfo fills the name, description, damage and attack-speed texts from
 * the entry and from DataFortress. It also moves the entry's tower object under towerTransform and
 * hides the one shown before. Only one fade runs at a time, since each new request stops the
 * running coroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace BoardWiki
{
    public class TowerWiki : MonoBehaviour
    {
        [SerializeField]
        private Transform towerTransform;
        [SerializeField]
        private TextMeshPro nameText, desciption, title, damage, speedAttack;

        [SerializeField]
        private TowerInfoItem towerInfoItemDefault;

        [SerializeField]
        private SpriteRenderer mask;

        private GameObject tower;

        /// <summary>
        /// Handle of the running fade, kept so that a newer hover can stop it before its callback
        /// fires.
        /// </summary>
        private Coroutine changeDelayControl;

        private void Start()
        {
            OnButton onButton = OnButton.CreateButtonControl();
            onButton.onUpOverStay += OnUpOverStay;
            title.text = LoadData.textManager.textBoardWiki.textTabMain.nameTabTower;
        }

        private void OnEnable()
        {
            // Each time the panel is enabled it starts from the default entry, so reopening never
            // shows the entry hovered last, with the mask clear of a fade cut off at closing.
            mask.color = new Color(1, 1, 1, 0);
            ShowInfo(towerInfoItemDefault);
        }

        private void OnUpOverStay(GameObject button)
        {
            if (button.GetComponent<TowerInfoItem>())
            {
                ChangeDelay(() =>
                {
                    var towerInfoItem = button.GetComponent<TowerInfoItem>();
                    ShowInfo(towerInfoItem);
                });
            }
        }

        private void ShowInfo(TowerInfoItem towerInfoItem)
        {
            nameText.text = towerInfoItem.nameType;
            desciption.text = towerInfoItem.description;

            // Only one tower object is visible at a time. The previous one is hidden, not
            // destroyed, and stays parented under towerTransform.
            if (tower != null)
            {
                tower.SetActive(false);
            }

            tower = towerInfoItem.tower;
            tower.transform.SetParent(towerTransform);
            tower.transform.localPosition = new Vector3(0, 0, -1);
            tower.SetActive(true);

            var info = DataFortress.GetInfo(towerInfoItem.typeTower);
            damage.text = "" + info.damage + " hp/atk";

            var timeAttackTower = info.timeAttack;
            if (towerInfoItem.typeTower == FortressItem.TypeFortress.fortressSoldier)
            {
                // The soldier tower attacks through its soldiers, so it shows the attack time of army1.
                timeAttackTower = DataArmy.GetInfo(ArmyBase.TypeArmy.army1).timeAttack;
            }
            // Truncates to two decimals: a time of 2.68 gives 100 / 2.68 = 37.31, which is cast to
            // 37 and shown as 0.37 atk/s.
            speedAttack.text = "" + (int)(100 / timeAttackTower) / 100f + " atk/s";
        }

        private void ChangeDelay(System.Action callBack)
        {
            // An inactive object cannot start coroutines, so a hover that arrives while the panel
            // is hidden is dropped.
            if (gameObject.activeInHierarchy)
            {
                if(changeDelayControl != null)
                {
                    StopCoroutine(changeDelayControl);
                }
                changeDelayControl = StartCoroutine(ChangeDelayControl(callBack));
            }
        }

        private IEnumerator ChangeDelayControl(System.Action callBack)
        {
            float countA = 0;
            while (countA < 1)
            {
                countA += 0.1f;
                mask.color = new Color(1,1,1, countA);
                yield return null;
            }
            // The swap happens at full mask opacity, so the change of texts and tower is covered.
            if(callBack != null)
            {
                callBack();
            }

            while (countA > 0)
            {
                countA -= 0.1f;
                mask.color = new Color(1, 1, 1, countA);
                yield return null;
            }
        }
    }
}
