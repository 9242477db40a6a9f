/*
 * Shows the enemy tab of the wiki: a Spine preview of one enemy with its name, description and
 * stats from DataEnemy. Hovering over an unlocked EnemyInfoItem inside sprBound fades the skeleton
 * out, calls ShowInfo with that item and fades it back in. ShowInfo also restarts ActionControl,
 * which plays one of the enemy's attack animations at random intervals over the looping idle. The
 * default item is shown each time the tab is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace BoardWiki
{
    public class EnemiesWiki : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimation skeletonAnimation;
        [SerializeField]
        private TextMeshPro nameText, desciption, title, damage, healthy, speedMove, speedAttack;
        [SerializeField]
        private SpriteRenderer sprBound;
        [SerializeField]
        private EnemyInfoItem enemyInfoItemDefault;
        private Coroutine actionControl;
        private Coroutine changeDelayControl;

        private void Start()
        {
            OnButton onButton = OnButton.CreateButtonControl();
            onButton.onUpOverStay += OnUpOverStay;

            title.text = LoadData.textManager.textBoardWiki.textTabMain.nameTabEnemy;
        }

        private void OnEnable()
        {
            ShowInfo(enemyInfoItemDefault);
        }

        private void OnUpOverStay(GameObject button)
        {
            if (button.GetComponent<EnemyInfoItem>() != null)
            {
                if (button.GetComponent<EnemyInfoItem>().Open)
                {
                    // The preview switches only for items whose Open is true, and only while
                    // MyLib.InBound(sprBound) holds.
                    if (MyLib.InBound(sprBound))
                    {
                        ChangeDelay(() =>
                        {
                            EnemyInfoItem enemyInfoItem = button.GetComponent<EnemyInfoItem>();
                            ShowInfo(enemyInfoItem);
                        });
                    }
                }
            }
        }

        private void ShowInfo(EnemyInfoItem enemyInfoItem)
        {
            // The animation name is cleared before the data asset is swapped and the skeleton
            // reinitialized; then idle loops on track 0.
            skeletonAnimation.AnimationName = string.Empty;
            skeletonAnimation.skeletonDataAsset = enemyInfoItem.skeletonDataAsset;
            skeletonAnimation.Initialize(true);
            skeletonAnimation.AnimationState.SetAnimation(0, enemyInfoItem.stateIdle, true);
            // The previous enemy's action loop is stopped, so only the shown enemy's animations
            // play.
            if (actionControl != null)
            {
                StopCoroutine(actionControl);
            }
            actionControl = StartCoroutine(ActionControl(enemyInfoItem));
            skeletonAnimation.transform.localScale = Vector3.one * enemyInfoItem.size;
            nameText.text = enemyInfoItem.nameType;
            desciption.text = enemyInfoItem.description;

            EnemyBase.TypeEnemy typeEnemy = enemyInfoItem.typeEnemy;
            DataEnemy.Info info = DataEnemy.GetInfo(typeEnemy);
            damage.text = "" + info.damage + " hp/atk";
            healthy.text = "" + info.hp + " hp";
            speedMove.text = "" + info.speedMoveOnRoad + " m/s";
            // The attack rate is truncated to two decimals: a timeAttack of 1.5 gives 100 / 1.5 =
            // 66.67, cast to 66 and shown as 0.66 atk/s.
            speedAttack.text = "" + (int)(100f / info.timeAttack) / 100f + " atk/s";

        }

        private IEnumerator ActionControl(EnemyInfoItem enemyInfoItem)
        {
            while (true)
            {
                // Waits 2 to 5 s in real time, so the timing ignores Time.timeScale.
                yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(2f, 5f));
                string stateAction = enemyInfoItem.stateAction;
                skeletonAnimation.AnimationState.SetAnimation(1, stateAction, false);
                // The action plays once on track 1, and an empty animation with a 0.2 s mix is
                // queued after the action's duration, letting the idle on track 0 show again.
                skeletonAnimation.AnimationState.AddEmptyAnimation(1, 0.2f, skeletonAnimation.Skeleton.Data.FindAnimation(stateAction).duration);

            }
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
            // Starts from the current alpha, so an interrupted fade continues from where it
            // stopped. Steps are 0.05 per frame each way, and the last line sets the alpha to
            // exactly 1.
            float A = skeletonAnimation.Skeleton.A;
            while (A > 0)
            {
                A = A - 0.05f;
                skeletonAnimation.Skeleton.A = A;
                yield return null;
            }
            if (callBack != null)
            {
                callBack();
            }

            while (A < 1)
            {
                A = A + 0.05f;
                skeletonAnimation.Skeleton.A = A;
                yield return null;
            }
            skeletonAnimation.Skeleton.A = 1;
        }


    }
}
