/*
 * Spawns a burst of icon sprites that fly from a start transform to a target and fades each one in
 * on the way. BonusEffect is a scene singleton. ShowStatic hands it a callback and a sprite.
 * ShowControl then releases countSeed seeds, one per frame. It reuses inactive seeds from its pool
 * before it creates new ones. Each seed's EffectMove follows a three-point curve through a random
 * point near the start, then homes in on the target. When a seed arrives it runs the callback and
 * deactivates itself, which returns it to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace BE {
	/// <summary>
	/// Moves its own object along a curve to a target transform, then runs onEnd and switches the
	/// object off.
	/// </summary>
	public class EffectMove : MonoBehaviour {

		public Action onEnd;

		/// <summary>
		/// Starts a coroutine on this component, so several calls on one object would run
		/// interleaved.
		/// </summary>
		public void Move(Vector3 positionMediate, Transform end, float speed) {
			StartCoroutine(MoveControl(positionMediate, end, speed));
		}

		/// <summary>
		/// The curve is sampled once at the start, from the current position, through
		/// positionMediate, to where end is at that moment. If end moves later, the homing loop
		/// below covers the gap.
		/// </summary>
		IEnumerator MoveControl(Vector3 positionMediate, Transform end, float speed) {
			Vector3[] positionFlags = new Vector3[3];
			positionFlags[0] = transform.position;
			positionFlags[1] = positionMediate;
			positionFlags[2] = end.transform.position;

			// The step is speed times this frame's deltaTime, so the number of points depends on
			// both speed and frame rate.
			List<Vector3> listPointMove = Bezier.GetListPositionCurve(positionFlags, speed * Time.deltaTime);

			// Alpha starts at 0.5 and rises by 1/Count each frame, so 10 points give 0.5, 0.6, 0.7
			// and so on.
			float jumpAlpha = (float) 1 / listPointMove.Count;

			SpriteRenderer render = GetComponent<SpriteRenderer>();
			float A = 0.5f;

			for (int i = 0; i < listPointMove.Count; i ++) {
				render.color = new Color(1, 1, 1, A);
				A += jumpAlpha;
				transform.position = listPointMove[i];
				yield return null;
			}

			// MoveTowards lands exactly on the target once the remaining distance is under one
			// step, so this exact comparison does end. It tracks end's live position at five times
			// the curve speed.
			while(transform.position != end.transform.position) {
				transform.position = Vector3.MoveTowards(transform.position, end.transform.position, speed * 5 * Time.deltaTime);
				yield return null;
			}

			if (onEnd != null) {
				onEnd();
			}

			// Turning the object off marks the seed as free for BonusEffect's pool.
			gameObject.SetActive(false);
		}
	}
    public class BonusEffect : MonoBehaviour {

        /// <summary>
        /// Set in Awake, so ShowStatic does nothing until a BonusEffect has woken.
        /// </summary>
        public static BonusEffect Instance = null;
        [System.Serializable]
        public class DualValue {
            public float value1, value2;
        }

        public float radius = 1;
        public DualValue speedSeed, size;
        public int countSeed = 50;

        /// <summary>
        /// Pool of seed objects. An inactive entry is free to reuse.
        /// </summary>
        List<GameObject> listSeed = new List<GameObject>();

        Action onEnd;

        /// <summary>
        /// Parent object that keeps every created seed together in the hierarchy.
        /// </summary>
        GameObject allSeed;

        void Awake() {
            Instance = this;
            allSeed = new GameObject("All Seed");
        }

        public static void ShowStatic(Transform start, Transform target, Sprite iconBonus, Action onEnd) {
            if (Instance != null) {
                // Each run keeps the onEnd it was started with, so a second ShowStatic during a
                // run leaves the first run's icons on their own callback.
                Instance.onEnd = onEnd;
                Instance.Show(start, target, iconBonus);
            }
        }

        public void Show(Transform start, Transform target, Sprite iconBonus) {
            StartCoroutine(ShowControl(start, target, iconBonus));
        }

        IEnumerator ShowControl(Transform start, Transform target, Sprite iconBonus) {
            Action onEnd = this.onEnd;
            int count = 0;
            // Releases one seed per frame, so a run of 50 seeds takes 50 frames to launch.
            while(count < countSeed) {
                // Each seed starts up to 0.5 units off the start position on x and y.
                Vector3 startPosition = start.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0);
                GameObject seed = null;
                for (int i = 0; i < listSeed.Count; i ++) {
                    if (!listSeed[i].activeInHierarchy) {
                        seed = listSeed[i];
                        break;
                    }
                }
                if (seed == null) {
                    // No free seed was found, so a new one is built with the two components the
                    // rest of this loop reads.
                    seed = new GameObject("Seed", new System.Type[] { 
                        typeof(SpriteRenderer),
                        typeof(EffectMove) 

                    });
                    seed.GetComponent<SpriteRenderer>().sortingOrder = 1;

                    seed.transform.SetParent(allSeed.transform);
                    listSeed.Add(seed);

                }
                // Every seed in this run gets the same callback, so it runs once for each seed
                // that finishes.
                seed.GetComponent<EffectMove>().onEnd = onEnd;
                seed.SetActive(true);
                seed.GetComponent<SpriteRenderer>().sprite = iconBonus;
                seed.transform.position = startPosition;
                seed.transform.localScale = Vector3.one * UnityEngine.Random.Range(size.value1, size.value2);
                // The integer overload of Random.Range gives whole degrees from 0 to 359, which
                // are then converted to radians. The bend point lies on a circle of the given
                // radius around the seed's start.
                float angle = UnityEngine.Random.Range(0, 360) * Mathf.PI / 180f;
                Vector3 positionMediate = startPosition + new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), 0);
                seed.GetComponent<EffectMove>().Move(positionMediate, target, UnityEngine.Random.Range(speedSeed.value1, speedSeed.value2));
                count ++;
                yield return null;
            }
        }
    }
}
