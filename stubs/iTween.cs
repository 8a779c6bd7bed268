// Stand-in for the iTween asset's path helpers: a Catmull-Rom spline through control points.
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>Adds an end control point before the first and after the last point, mirroring their neighbours.</summary>
    public static Vector3[] PathControlPointGenerator(Vector3[] path)
    {
        var points = new Vector3[path.Length + 2];
        System.Array.Copy(path, 0, points, 1, path.Length);
        points[0] = points[1] + (points[1] - points[2]);
        points[points.Length - 1] = points[points.Length - 2] + (points[points.Length - 2] - points[points.Length - 3]);
        return points;
    }

    /// <summary>The point at t (0..1) along the spline through pts[1]..pts[n-2]; pts[0] and pts[n-1] only steer.</summary>
    public static Vector3 Interp(Vector3[] pts, float t)
    {
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        if (currPt < 0) currPt = 0;
        float u = t * numSections - currPt;
        Vector3 a = pts[currPt], b = pts[currPt + 1], c = pts[currPt + 2], d = pts[currPt + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    /// <summary>No renderer: nothing is drawn.</summary>
    public static void DrawPath(Vector3[] path, Color color) { }
}
