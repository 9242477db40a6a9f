/*
 * In the editor, draws the spline through this object's children, in hierarchy order, as gizmo
 * lines in the chosen colour. Nothing is drawn when there are fewer than two children.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawCurve : MonoBehaviour
{
    [Range(0.01f, 1)]
    [SerializeField] private float jump = 1;
    [SerializeField] private Color color = Color.black;
    void OnDrawGizmos()
    {
        if (transform.childCount > 1)
        {
            Transform[] arrTranform = new Transform[transform.childCount];
            for (int i = 0; i < transform.childCount; i++)
            {
                arrTranform[i] = transform.GetChild(i);
            }

            Gizmos.color = color;
            List<Vector3> listPoint = Bezier.GetListPointCurve(arrTranform, jump);
            for (int i = 0; i < listPoint.Count - 1; i++)
            {
                Vector3 v1 = listPoint[i];
                v1.z = v1.y;
                Vector3 v2 = listPoint[i + 1];
                v2.z = v2.y;
                Gizmos.DrawLine(v1, v2);
            }
        }
    }
}
