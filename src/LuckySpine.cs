/*
 * Spins a wheel transform in three per-frame phases: speed-up, steady spin and slow-down. The
 * steady phase is cut off at a point chosen so the slow-down ends exactly on the requested angle.
 * onRotate reports the z angle after every step, and onComplete fires once the wheel settles.
 * IsRotate blocks a new spin until the current one finishes.
 */
using UnityEngine;
using System.Collections;
using System;
public class LuckySpine : MonoBehaviour {

    [SerializeField]
    private Transform spine;
    [SerializeField]
    private Side side;    
    /// <summary>
    /// Fixed step per frame, not Time.deltaTime, so spin speed depends on frame rate.
    /// </summary>
    private float deltaTime { get { return 0.05f; } }
    [HideInInspector]
    public bool IsRotate;
    public Action onComplete;
    public Action<float> onRotate;
    [SerializeField]
    private float maxJump = 20;
    [SerializeField]
    private float timeDelay = 5.0f;
    public void SetAngle (Transform transTarget) {
        Vector3 posSelf = spine.transform.position;
        Vector3 posTarget = transTarget.position;
        posTarget.z = posSelf.z;
        // Vector3.Angle is unsigned (0–180). It is negated when the target lies to the right,
        // because turning from up toward +x is a negative z rotation.
        float angle = Vector3.Angle (posTarget - posSelf, Vector3.up);
        if (transTarget.position.x > spine.transform.position.x) {
            angle = -angle;
        }
        SetAngle (angle);
    }

    /// <summary>
    /// Calls made while a spin is running are dropped, not queued.
    /// </summary>
    public void SetAngle (float endAngle) {
        if (!IsRotate) {
            IsRotate = true;
            StartCoroutine (RotateControl (endAngle));
        }
    }
    public enum Side { left = 0, right = 1 }
    IEnumerator RotateControl (float endAngle) {
        // Left spins counterclockwise (+z), right spins clockwise.
        int direct = (side == Side.left ? 1 : -1);
        float jump = 0;
        while (jump < maxJump) {
            // Speed grows by 20 / 2 × 0.05 = 0.5 degrees per frame, reaching 20 after 40 frames.
            jump += maxJump / 2 * deltaTime;
            var angle = spine.eulerAngles;
            angle.z += jump * direct;
            spine.eulerAngles = angle;
            if (onRotate != null)
                onRotate (angle.z);
            yield return null;
        }
        jump = maxJump;
        // Degrees covered by the slow-down: speed drops 0.05 per frame from 20, so the sum is (400
        // − 1) / 0.1 = 3990. Stopping that far short of endAngle makes the spin end on it.
        float offSet = (jump * jump - jump * deltaTime) / (2 * deltaTime);
        float time = 0;
        float targetAngle = (endAngle - offSet * direct);
        // Runs at least timeDelay / 0.05 = 100 frames, and then until within one step of
        // targetAngle.
        while (time < timeDelay || (Mathf.Abs (spine.eulerAngles.z - targetAngle)) % 360 > jump) {
            var angle = spine.eulerAngles;
            angle.z += jump * direct;
            spine.eulerAngles = angle;
            time += deltaTime;
            if (onRotate != null)
                onRotate (angle.z);
            yield return null;
        }
        // Snaps to the exact stop point so the slow-down distance lands precisely.
        spine.eulerAngles = new Vector3 (0, 0, targetAngle);
        while (jump > 0) {
            jump -= deltaTime;
            var angle = spine.eulerAngles;
            angle.z += jump * direct;
            spine.eulerAngles = angle;
            if (onRotate != null)
                onRotate (angle.z);
            yield return null;
        }
        // Removes any leftover rounding from the slow-down steps.
        spine.eulerAngles = new Vector3 (0, 0, endAngle);
        IsRotate = false;
        if (onRotate != null)
            onRotate (endAngle);
        if (onComplete != null)
            onComplete ();
    }
}
