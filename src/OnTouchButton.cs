/*
 * Each frame, casts a ray from cameraControl for every touch into 2D colliders on layerMask and
 * raises onDown, onUp and OnHold per touch. It then compares the set of touched objects with the
 * previous frame's set to raise onEnter and onExit. cameraControl must be set before Update runs,
 * as CreateTouchControl does.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnTouchButton : MonoBehaviour {
    [HideInInspector]
    public LayerMask layerMask;
    [HideInInspector]
    public Camera cameraControl;

    public EventTouchButton onExit;
	public EventTouchButton onEnter;
	public EventTouchButton onDown;
	public EventTouchButton onUp;
	public EventTouchButton OnHold;


	/// <summary>
	/// Objects under at least one touch this frame, with no duplicates.
	/// </summary>
	List<GameObject> listButton = new List<GameObject>();
	/// <summary>
	/// Previous frame's set, used for the enter and exit comparison.
	/// </summary>
	List<GameObject> listOld = new List<GameObject> ();

	public static OnTouchButton CreateTouchControl(Camera camerControl,LayerMask	layerMask)
	{
		GameObject me = new GameObject ();
		me.name = "TouchControl";
		OnTouchButton onTouchButton = me.AddComponent<OnTouchButton> ();
		onTouchButton.layerMask = layerMask;
		onTouchButton.cameraControl = camerControl;
		return onTouchButton;
	}
	void Update () {
		if (Input.touchCount > 0) {
			for(int j=0;j<Input.touchCount ;j++){
				Touch touch = Input.GetTouch (j);
    
				Ray ray = cameraControl.ScreenPointToRay (touch.position);
				var hit = Physics2D.Raycast (ray.origin, ray.direction, Mathf.Infinity, layerMask);
				if (hit.collider != null) {

					GameObject collider = hit.collider.gameObject;

					if (!listButton.Contains (collider)) {
						listButton.Add (collider);
					}

					if (touch.phase == TouchPhase.Began) {
						if (onDown != null) {
							onDown (collider);
						}
					}

					// onUp fires only if the ending touch is still over an object on the mask.
					if (touch.phase == TouchPhase.Ended) {

						if (onUp != null) {
							onUp (collider);
						}
					}

					// Raised once per touch each frame, so two fingers on one object raise it
					// twice.
					if (OnHold != null) {
						OnHold (collider);
					}
				}

			}
		}

		foreach (var item in listButton) {
			if (!listOld.Contains (item)) {
				if (onEnter != null) {
					onEnter (item);
				}
			}
		}

		foreach (var item in listOld) {
			if (!listButton.Contains (item)) {
				if (onExit != null) {
					onExit (item);
				}
			}
		}

		// Copy this frame's set and then clear it, so the next frame compares against it.
		listOld.Clear ();
		foreach (var item in listButton) {
			listOld.Add (item);
		}

		listButton.Clear ();

	}

	public delegate void EventTouchButton(GameObject button);
}
