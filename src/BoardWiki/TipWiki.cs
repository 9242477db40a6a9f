/*
 * Shows the gameplay tips tab. Hovering a TipInfoItem fades a mask up, swaps in that tip's name,
 * dash-listed text and tower preview, then fades the mask down. The tower shown is the hidden copy
 * each TipInfoItem made; it is moved under towerTransform and switched on while the previous one
 * is switched off. The default tip is shown once in Start, with no fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace BoardWiki
{
    public class TipWiki : MonoBehaviour
    {
        [SerializeField]
        private Transform towerTransform;
        [SerializeField]
        private TextMeshPro nameText, desciption, title;
        [SerializeField]
        private TipInfoItem tipInfoItemDefault;
        [SerializeField]
        private SpriteRenderer mask;
        private GameObject tower;

        private Coroutine changeDelayControl;

        private void Start()
        {
            OnButton onButton = OnButton.CreateButtonControl();
            onButton.onUpOverStay += OnUpOverStay;
            ShowInfo(tipInfoItemDefault);
            title.text = LoadData.textManager.textBoardWiki.textTabMain.nameTabGamePlayTips;
        }

        private void OnEnable()
        {
            // A fade cut off when the tab closed leaves the mask part opaque; reopening clears it.
            mask.color = new Color(1, 1, 1, 0);
        }

        private void OnUpOverStay(GameObject button)
        {
            // Unlike the enemy tab, any tip item triggers the swap, with no lock or bounds check.
            if (button.GetComponent<TipInfoItem>() != null)
            {
                ChangeDelay(() =>
                {
                    TipInfoItem tipInfoItem = button.GetComponent<TipInfoItem>();
                    ShowInfo(tipInfoItem);
                });
            }
        }

        private void ShowInfo(TipInfoItem tipInfoItem)
        {
            // Text before the first dash is dropped, and each later part becomes its own line with
            // a leading dash: "Intro-a-b" becomes "-a\n-b\n". A description with no dash gives an
            // empty string.
            string[] singleInfo = tipInfoItem.description.Split('-');
            string showInfo = string.Empty;
            for (int i = 1; i < singleInfo.Length; i++)
            {
                showInfo = showInfo + "-";
                showInfo = showInfo + singleInfo[i];
                showInfo = showInfo + "\n";
            }
            nameText.text = tipInfoItem.nameType;
            desciption.text = tipInfoItem.description;
            desciption.text = showInfo;

            // Only the previous tower is hidden; each item keeps its own copy, so switching back
            // reuses it.
            if (tower != null)
            {
                tower.SetActive(false);
            }
            tower = tipInfoItem.tower;
            tower.transform.SetParent(towerTransform);
            tower.transform.localPosition = Vector3.zero;
            tower.SetActive(true);

        }

        private void ChangeDelay(Action callBack)
        {
            if (changeDelayControl != null)
            {
                StopCoroutine(changeDelayControl);
            }
            changeDelayControl = StartCoroutine(ChangeDelayControl(callBack));
        }

        private IEnumerator ChangeDelayControl(Action callBack)
        {
            // Same fade as the wiki board: up by 0.1 per frame to 1, swap while covered, then
            // down. A restart begins again from 0 and drops any callback not yet run.
            float A = 0;
            while (A < 1)
            {
                A = A + 0.1f;
                mask.color = new Color(1, 1, 1, A);
                yield return null;
            }
            if (callBack != null)
            {
                callBack();
            }

            while (A > 0)
            {
                A = A - 0.1f;
                mask.color = new Color(1, 1, 1, A);
                yield return null;
            }
        }
    }
}
