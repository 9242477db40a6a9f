/*
 * Marks a road under RoadManager. hasFly sorts it among the flying routes.
 */
using UnityEngine;

public class Road : MonoBehaviour
{
	public bool hasFly;

}
