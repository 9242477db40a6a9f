/*
 * Moves an object along a ballistic arc to a target in a view where ground depth is drawn as an
 * upward screen offset. Move starts ControlMove, which solves the launch speed for the fixed
 * angle, steps the arc each frame and can turn the object along its path. OnMoveSuccess is called
 * once when the flight time runs out, and controlMove lets callers stop the flight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class ParabolMove : MonoBehaviour
{
    [SerializeField] float angle = 70;
    [SerializeField] float gravityScale = 1;
    [SerializeField] float scalePlane = 0.7f;
    [SerializeField] float timeScale = 1;
    [SerializeField] bool isRotate;

    public Action OnMoveSuccess;
    public Coroutine controlMove;
    float g{
        get {
            return gravityScale * 9.8f;
        }  
    }

    public void Move(Vector3 positionTarget){
        controlMove = StartCoroutine(ControlMove(positionTarget));
    }

    IEnumerator ControlMove(Vector3 position){
    Vector3 pos0 = transform.position;
    float t =0;
    Vector3 positionPlane = position;
    positionPlane.z = transform.position.z;
    // This is the ground-plane direction to the target. Vector2.Angle returns 0 to 180 degrees, so
    // sinP is never negative.
    float anglePlane = Vector2.Angle(positionPlane - transform.position, Vector3.right);
    float sinA = Mathf.Sin(angle * Mathf.PI/180);
    float cosA = Mathf.Cos(angle * Mathf.PI/180);
    float sinP = Mathf.Sin(anglePlane * Mathf.PI/180);
    float cosP = Mathf.Cos(anglePlane * Mathf.PI/180);
    // For angle 70 and a target 2 units to the right at the same height: v0t ≈ 5.85, tPow2 ≈ 1.12,
    // tEnd ≈ 1.06 seconds and v0 ≈ 5.52.
    float v0t = ((position.x - pos0.x)/ (cosA * cosP));
    float tPow2 =  (pos0.y + v0t * sinA + scalePlane* v0t * cosA * sinP - position.y) * 2f / g;
    float tEnd = Mathf.Sqrt(tPow2);
    float v0 = v0t/tEnd;
    while(t<tEnd)
    {
        float y = pos0.y + v0*t*sinA - g*t*t/2 ;
        float x =  v0 * t * cosA;
        float xx = pos0.x + x* cosP;
        float zz = x * sinP;
        // Screen y adds scalePlane times the depth offset. z is the start height plus that offset,
        // so draw order follows depth.
        Vector3 newPosition = new Vector3(xx,y + scalePlane*zz,scalePlane*zz + pos0.y);
        if(isRotate)MyLib.LookAt(gameObject, newPosition, 0);
        transform.position = newPosition;
        t += Time.deltaTime*timeScale;
        yield return null;
        }
    if(OnMoveSuccess != null) OnMoveSuccess();
    }
}
