/*
 * Switches the wiki board between its main, tips, enemy and tower tabs behind a fading mask.
 * Button presses set typeWiki. The setter stores the value at once but defers activating the tabs
 * to the midpoint of a mask fade run by ChangeDelayControl. Each new switch stops the running
 * fade, so only the most recent tab change is applied. The board returns to the main tab every
 * time it is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace BoardWiki
{
    public class BoardWiki : MonoBehaviour
    {
        [SerializeField]
        private ButtonTotal buttonTotal;
        [SerializeField]
        private AllTab allTab;
        [SerializeField]
        private SpriteRenderer mask;
        /// <summary>
        /// Backing field read by the typeWiki getter; it changes before the tabs visibly do.
        /// </summary>
        private TypeWiki typeWikiSave;
        private Coroutine changeDelayControl;

        [SerializeField, Header("Set Name")]
        private TextMeshPro textNameTabTips, textNameEnemy, textNameTower;

        [HideInInspector]
        public TypeWiki typeWiki
        {
            get
            {
                return typeWikiSave;
            }
            set
            {
                typeWikiSave = value;
                // Exactly one tab is active after the callback runs, and the button back to the
                // main tab is hidden only while the main tab shows.
                ChangeDelay(() =>
                {
                    allTab.tabMain.SetActive(value == TypeWiki.tabMain);
                    allTab.tabGameTip.SetActive(value == TypeWiki.tabGamePlayTip);
                    allTab.tabEnemy.SetActive(value == TypeWiki.tabEnemy);
                    allTab.tabTower.SetActive(value == TypeWiki.tabTower);

                    buttonTotal.buttonShowMain.SetActive(value != TypeWiki.tabMain);
                });
            }
        }

        private void ChangeDelay(Action callBack)
        {
            if (changeDelayControl != null)
            {
                StopCoroutine(changeDelayControl);
            }
            // Stopping the old coroutine also drops its callback if that callback had not run yet.
            changeDelayControl = StartCoroutine(ChangeDelayControl(callBack));
        }

        private IEnumerator ChangeDelayControl(Action callBack)
        {
            // The mask alpha climbs by 0.1 per frame until it reaches 1, about ten frames, and the
            // tabs swap while the mask fully covers them; then it falls the same way. A restarted
            // fade begins again from 0, so the mask jumps to clear before rising.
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

        private void OnEnable()
        {
            // Runs the fade each time the board is enabled, so it opens on the main tab.
            typeWiki = TypeWiki.tabMain;
        }

        private void Start()
        {
            OnButton onButton = OnButton.CreateButtonControl();
            onButton.onUpOver += OnUpOver;
            SetName();
        }

        private void OnUpOver(GameObject button)
        {
            if (button == buttonTotal.buttonExit)
            {
                // Exit hands closing to the BoardManager on the same object.
                GetComponent<BoardManager>().TurnOff();
            }
            if (button == buttonTotal.buttonShowEnemy)
            {
                typeWiki = TypeWiki.tabEnemy;
            }
            if (button == buttonTotal.buttonShowPlayTips)
            {
                typeWiki = TypeWiki.tabGamePlayTip;
            }
            if (button == buttonTotal.buttonShowTower)
            {
                typeWiki = TypeWiki.tabTower;
            }
            if (button == buttonTotal.buttonShowMain)
            {
                typeWiki = TypeWiki.tabMain;
            }
        }

        private void SetName()
        {
            textNameTabTips.text = LoadData.textManager.textBoardWiki.textTabMain.nameTabGamePlayTips;
            textNameEnemy.text = LoadData.textManager.textBoardWiki.textTabMain.nameTabEnemy;
            textNameTower.text = LoadData.textManager.textBoardWiki.textTabMain.nameTabTower;
        }

        /// <summary>
        /// The typeWiki setter compares against these values to pick which tab is active.
        /// </summary>
        public enum TypeWiki
        {
            tabMain,
            tabGamePlayTip,
            tabEnemy,
            tabTower,
        }

        [Serializable]
        class ButtonTotal
        {
            public GameObject buttonExit;
            public GameObject buttonShowPlayTips;
            public GameObject buttonShowEnemy;
            public GameObject buttonShowTower;
            public GameObject buttonShowMain;
        }
        [Serializable]
        class AllTab
        {
            public GameObject tabMain;
            public GameObject tabGameTip;
            public GameObject tabEnemy;
            public GameObject tabTower;
        }
    }
}
