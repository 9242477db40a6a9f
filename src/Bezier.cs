/*
 * Turns an ordered set of control points into sampled curve points. GetListPositionCurve pads the
 * points with PathControlPointGenerator and samples a Catmull-Rom spline through them with Interp.
 * GetListPointCurve2 instead weights all the points in one polynomial. The three Get...PointCurve
 * methods copy each point's y into its z.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class Bezier : MonoBehaviour
{
    public static List<Vector3> GetListPointCurve(Transform[] flags, float jump)
    {
        List<Vector3> listPoint = new List<Vector3>();

        Vector3[] arrVector = new Vector3[flags.Length];
        for (int i = 0; i < flags.Length; i++)
        {
            arrVector[i] = flags[i].position;
        }

        listPoint = GetListPositionCurve(arrVector, jump);

        for (int i = 0; i < listPoint.Count; i++)
        {
            Vector3 newVec = listPoint[i];
            newVec.z = newVec.y;
            listPoint[i] = newVec;
        }
        return listPoint;
    }
    /// <summary>
    /// Point i is weighted by (1-t)^(n-i) * t^i * MyLib.Combination(i, n). Because t steps by jump
    /// and stops before 1, the end sample is left out.
    /// </summary>
    public static List<Vector3> GetListPointCurve2(List<Vector3> flags, float jump)
    {
        List<Vector3> listPoint = new List<Vector3>();

        int n = flags.Count - 1;
        for (float t = 0; t < 1; t += jump)
        {
            Vector3 pt = Vector3.zero;
            for (int i = 0; i <= n; i++)
            {
                float t1 = Mathf.Pow(1 - t, n - i);
                float t2 = Mathf.Pow(t, i);

                pt += t1 * t2 * flags[i] * MyLib.Combination(i, n);
            }
            pt.z = pt.y;
            listPoint.Add(pt);
        }
        return listPoint;
    }

    /// <summary>
    /// Each of the countRoad paths moves every control point by random x and y offsets in
    /// [-density, density].
    /// </summary>
    public static List<Vector3>[] GetArrayListPointCurve(Transform[] flags, float jump, int countRoad ,float density)
    {
        List<Vector3>[] arrayListPath = new List<Vector3>[countRoad];
        for (int k = 0; k < countRoad; k++)
        {
            arrayListPath[k] = new List<Vector3>();
            Vector3[] arrVector = new Vector3[flags.Length];
            for (int i = 0; i < flags.Length; i++)
            {
                arrVector[i] = flags[i].position + new Vector3(Random.Range(-density,density), Random.Range(-density, density),0f);
            }

            arrayListPath[k] = GetListPositionCurve(arrVector, jump);

            for (int i = 0; i < arrayListPath[k].Count; i++)
            {
                Vector3 newVec = arrayListPath[k][i];
                newVec.z = newVec.y;
                arrayListPath[k][i] = newVec;
            }
        }
        return arrayListPath;
    }

    public static List<Vector3> GetListPositionCurve(Vector3[] _arrPathToDraw, float jump)
    {
        List<Vector3> listPoint = new List<Vector3>();

        Vector3[] path = PathControlPointGenerator(_arrPathToDraw);

        listPoint.Add(Interp(path, 0));

        // Example: 5 points with jump 0.25 give 20 steps and 21 points. A jump above 1 gives 0
        // steps, which leaves only the start point.
        int SmoothAmount = _arrPathToDraw.Length * (int)(1 / jump);
        for (int loop = 1; loop <= SmoothAmount; loop++)
        {
            float pm = (float)loop / SmoothAmount;
            listPoint.Add(Interp(path, pm));
        }
        return listPoint;
    }

    /// <summary>
    /// Adds a guide point at each end by mirroring the second point through the first (2*p1 - p2),
    /// and likewise at the tail, so the first and last sections have a neighbour to take their
    /// slope from.
    /// </summary>
    private static Vector3[] PathControlPointGenerator(Vector3[] path)
    {
        Vector3[] vector3s = path;

        Vector3[] arrayResult;
        int offset = 2;
        arrayResult = new Vector3[vector3s.Length + offset];
        System.Array.Copy(vector3s, 0, arrayResult, 1, vector3s.Length);
        arrayResult[0] = arrayResult[1] + (arrayResult[1] - arrayResult[2]);
        arrayResult[arrayResult.Length - 1] = arrayResult[arrayResult.Length - 2] + (arrayResult[arrayResult.Length - 2] - arrayResult[arrayResult.Length - 3]);

        // Equal first and last points mean a closed path, so the guides come from across the join
        // instead and the curve stays smooth where it wraps.
        if (arrayResult[1] == arrayResult[arrayResult.Length - 2])
        {
            Vector3[] arrayOffset = new Vector3[arrayResult.Length];
            System.Array.Copy(arrayResult, arrayOffset, arrayResult.Length);
            arrayOffset[0] = arrayOffset[arrayOffset.Length - 3];
            arrayOffset[arrayOffset.Length - 1] = arrayOffset[2];
            arrayResult = new Vector3[arrayOffset.Length];
            System.Array.Copy(arrayOffset, arrayResult, arrayOffset.Length);
        }

        return arrayResult;
    }

    private static Vector3 Interp(Vector3[] pts, float t)
    {
        int numSections = pts.Length - 3;
        // Clamping keeps t = 1 in the last section with u = 1. Example: 6 padded points give 3
        // sections, and t = 0.5 gives section 1 with u = 0.5.
        int currPt = Mathf.Min(Mathf.FloorToInt(t * (float)numSections), numSections - 1);
        float u = t * (float)numSections - (float)currPt;

        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];
        // A section yields b at u = 0 and c at u = 1, so neighbouring sections meet at the
        // original points.
        return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}
