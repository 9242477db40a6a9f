/*
 * Wraps one enemy prefab for the wiki's enemy list and reads its type, name, idle and attack
 * states, icon, scale and Spine data from components on that prefab. The Open flag decides whether
 * the slot shows the enemy's icon or a lock, and EnemiesWiki previews only open items.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace BoardWiki
{
    public class EnemyInfoItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject enemy;
        [SerializeField]
        private GameObject avatarLock;
        [SerializeField]
        private GameObject avatar;
        [SerializeField]
        private bool OpenInfo = true;

        /// <summary>
        /// Looks up the component on each access rather than caching it.
        /// </summary>
        private EnemyBase enemySource => enemy.GetComponent<EnemyBase>();

        public EnemyBase.TypeEnemy typeEnemy
        {
            get
            {
                return enemySource.typeEnemy;
            }
        }

        public string nameType
        {
            get
            {
                return enemy.GetComponent<InfoDisplayEnemy>().nameEnemy;
            }
        }

        public string stateIdle
        {
            get
            {
                return enemy.GetComponent<EnemyBase>().stateIdle;
            }
        }

        public string stateAction
        {
            get
            {
                // Range with int bounds excludes 4, so random is 1, 2 or 3, picking attack state
                // 1, 2 or 3 with equal chance.
                int random = UnityEngine.Random.Range(1, 4);
                return random == 1 ? enemy.GetComponent<EnemyBase>().stateAttack1 : random == 2 ? enemy.GetComponent<EnemyBase>().stateAttack2 : enemy.GetComponent<EnemyBase>().stateAttack3;
            }
        }

        /// <summary>
        /// The text of this enemy's type, read by position from descriptionEnemies.
        /// </summary>
        public string description
        {
            get
            {
                return LoadData.textManager.textBoardWiki.textTabEnemies.descriptionEnemies[(int)typeEnemy];
            }
        }

        public SkeletonDataAsset skeletonDataAsset
        {
            get
            {
                return enemySource.skeletonAnimation.SkeletonDataAsset;
            }
        }

        public float size
        {
            get
            {
                return enemy.GetComponent<InfoDisplayEnemy>().scaleSkeleton;
            }
        }

        public bool Open
        {
            get
            {
                return OpenInfo;
            }
            set
            {
                OpenInfo = value;
                // Exactly one of avatarLock and avatar is active. The icon sprite is copied from
                // the prefab only when the item opens.
                avatarLock.SetActive(OpenInfo ? false : true);
                avatar.SetActive(OpenInfo ? true : false);
                if (OpenInfo)
                {
                    avatar.GetComponent<SpriteRenderer>().sprite = enemy.GetComponent<InfoDisplayEnemy>().iconEnemy;
                }
            }
        }

        private void OnEnable()
        {
            // Reapplies the serialized flag so that the lock and avatar match it whenever the item
            // is enabled.
            Open = OpenInfo;
        }
    }
}
