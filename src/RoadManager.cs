/*
 * In Awake, collects the routes the enemies use from this object's children. Each child is a route
 * and its own children are the flags on it, in hierarchy order. A child without a Road component,
 * or with hasFly false, is a ground route. A flying Road is a flying route. A first pass counts
 * each kind to size the arrays, and a second pass fills them. Awake also gives the background a
 * BoxCollider2D and the Background tag, and copies y into z on the hero spawn points. In the
 * editor, a red rectangle is drawn around the background.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoadManager : MonoBehaviour
{
    public static RoadManager instance = null;

    public GameObject allFortress;
    public SpriteRenderer background;

    public Transform[] positionSpawnHero;
    [HideInInspector]
    public int indexPos;

    [HideInInspector]
    public List<Transform>[] allFlag;
    [HideInInspector]
    public List<Transform>[] allFlagFly;

    void Awake() {
        instance = this;

        if (background != null) {
            background.gameObject.AddComponent<BoxCollider2D>();
        }
			
		#region Get think

		// số lượng đường
		int countFlyRoad = 0;
		int countGroundRoad = 0;
		// This count and the fill loop below must classify children the same way, or the indexes
		// would run past the array sizes.
		for (int i = 0; i < transform.childCount; i ++) {
			if (transform.GetChild(i).GetComponent<Road>()) {
				bool hasFly = transform.GetChild(i).GetComponent<Road>().hasFly;
				if (hasFly) {
					countFlyRoad ++;
				} else {
					countGroundRoad ++;
				}
			} else {
				countGroundRoad ++;
			}
		}

		allFlag = new List<Transform>[countGroundRoad];
		allFlagFly = new List<Transform>[countFlyRoad];

		int countFlyRoad2 = 0;
		int countGroundRoad2 = 0;

		// Register flag of road
		for (int i = 0; i < transform.childCount; i ++) {
			if (transform.GetChild(i).GetComponent<Road>()) {
				bool hasFly = transform.GetChild(i).GetComponent<Road>().hasFly;
				if (!hasFly) {
					allFlag[countGroundRoad2] = new List<Transform>();
					for (int j = 0; j < transform.GetChild(i).childCount; j ++) {
						allFlag[countGroundRoad2].Add(transform.GetChild(i).GetChild(j));
					}
					countGroundRoad2 ++;
				} else {
					allFlagFly[countFlyRoad2] = new List<Transform>();
					for (int j = 0; j < transform.GetChild(i).childCount; j ++) {
						allFlagFly[countFlyRoad2].Add(transform.GetChild(i).GetChild(j));
					}
					countFlyRoad2 ++;
				}
			} else {
				allFlag[countGroundRoad2] = new List<Transform>();
				for (int j = 0; j < transform.GetChild(i).childCount; j ++) {
					allFlag[countGroundRoad2].Add(transform.GetChild(i).GetChild(j));
				}
				countGroundRoad2 ++;
			}
		}
		#endregion

		// Hạ độ của positionSpawnHero
		for (int i = 0; i < positionSpawnHero.Length; i ++) {
			// Each spawn point's z is set to its y.
			Vector3 v = positionSpawnHero[i].position;
			v.z = v.y;
			positionSpawnHero[i].position = v;
		}

		if (background != null) {
			background.tag = "Background";
		}

    }
	
	void OnDrawGizmos() {
		if (background != null) {
			Bounds b = new Bounds();
			// The rectangle is 8 by 6 units, centred 0.5 below the background.
			b.center = background.transform.position - new Vector3(0, 0.5f, 0);
			b.extents = new Vector3(4.0f, 3f, 0.0f);
			Gizmos.color = Color.red;

			Vector3 cameraLeftBottom = b.center + new Vector3(-b.extents.x, -b.extents.y, 0f);
			Vector3 cameraLeftTop = b.center + new Vector3(-b.extents.x, b.extents.y, 0f);
			Vector3 cameraRightTop = b.center + new Vector3(b.extents.x, b.extents.y, 0f);
			Vector3 cameraRightBottom = b.center + new Vector3(b.extents.x, -b.extents.y, 0f);

			Gizmos.DrawLine(cameraLeftBottom, cameraLeftTop);
			Gizmos.DrawLine(cameraLeftTop, cameraRightTop);
			Gizmos.DrawLine(cameraRightTop, cameraRightBottom);
			Gizmos.DrawLine(cameraRightBottom, cameraLeftBottom);
		}

	}
}
