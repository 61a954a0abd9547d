using System.Collections.Generic;
using UnityEngine;

// Géométrie horizontale (plan x/z) des formes de la carte
public static class Geometry
{
    // Centre des points et rayon horizontal maximal autour de lui : { centre, (rayon, rayon, rayon) }
    public static Vector3[] GetCentroidAndMaxRadius(List<Vector3> pPoints)
    {
        Vector3 lCentroid = Vector3.zero;
        foreach (Vector3 p in pPoints)
        {
            lCentroid += p / pPoints.Count;
        }
        float lRadius = 0;
        foreach (Vector3 p in pPoints)
        {
            lRadius = Mathf.Max(lRadius, new Vector2(p.x - lCentroid.x, p.z - lCentroid.z).magnitude);
        }
        return new Vector3[] { lCentroid, Vector3.one * lRadius };
    }

    // Le point est-il dans la forme (premier anneau : contour, suivants : trous) ? Pair-impair sur tous les anneaux.
    public static bool InsideShape(Vector3 pPoint, List<List<Vector3>> pShape, bool pIncludeBorder = true)
    {
        bool lInside = false;
        foreach (List<Vector3> lRing in pShape)
        {
            for (int i = 0, j = lRing.Count - 1; i < lRing.Count; j = i++)
            {
                Vector3 a = lRing[i], b = lRing[j];
                if (pIncludeBorder)
                {
                    Mathfx.GetNearestPoint(new Vector3(pPoint.x, 0, pPoint.z), new[] { new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z) }, out float lDistance);
                    if (lDistance < 1e-3f)
                    {
                        return true;
                    }
                }
                if ((a.z > pPoint.z) != (b.z > pPoint.z) && pPoint.x < (b.x - a.x) * (pPoint.z - a.z) / (b.z - a.z) + a.x)
                {
                    lInside = !lInside;
                }
            }
        }
        return lInside;
    }
}
