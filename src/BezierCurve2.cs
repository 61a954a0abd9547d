using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a smooth path from control points by joining Bézier segments that meet at midpoints
/// between neighbouring controls.
/// </summary>
public class BezierCurve2 : MonoBehaviour {
    public static List<Vector2> getCurvePoints(List<Vector2> controls, float detail) {
        if (detail > 1 || detail <= 0) { Debug.LogError("la valeur de «detail» doit être comprise entre ]0, 1]"); }
        // A zero or negative step would never advance t, so an empty list is returned; a step
        // above 1 still runs but samples only t = 0 per segment.
        if (detail <= 0) { return new List<Vector2>(); }
        List<Vector2> curvesP = new List<Vector2>(); List<Vector2> c = new List<Vector2>();
        // Each pass emits midpoint(i-1, i), controls i and i+1, and midpoint(i+1, i+2) when one
        // follows. The path starts at the first midpoint, never at controls[0]. With an even count
        // the last control is not used, and fewer than three controls give an empty list.
        for (int i = 1; i < (controls.Count - 1); i += 2) { //boucle qui crée les points a passer pour la courbe
            c.Add(center(controls[i - 1], controls[i]));
            c.Add(controls[i]);
            c.Add(controls[i + 1]);
            if ((i + 2) < (controls.Count - 1)) { c.Add(center(controls[i + 1], controls[i + 2])); }
        }
        // Groups of four (or a final three) share endpoints. Example: 5 controls give 7 points, so
        // one cubic on 0..3 and one quadratic on 4..6.
        for (int j = 0; j < (c.Count - 2); j += 4) { //boucle qui crée les courbes entre les points précédent
            Vector2 p1 = c[j];
            Vector2 p2 = c[j + 1];
            Vector2 p3 = c[j + 2];
            if ((j + 3) > (c.Count - 1)) { //si il reste que trois points, faire une courbe de bazier a trois points (quadratique)
                // t stays below 1, so a segment's end point only appears as the next segment's
                // start; the final end point is not added.
                for (float i = 0; i < 1; i += detail) { curvesP.Add(quadBezier(p1, p2, p3, i)); }
            } else { //sinon, faire une courbe avec quatres points
                Vector2 p4 = c[j + 3];
                for (float i = 0; i < 1; i += detail) { curvesP.Add(cubicBezier(p1, p2, p3, p4, i)); }
            }
        }
        return curvesP;
    }


    public static Vector2 cubicBezier(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, float t) { return new Vector2(cubicBezierPoint(p1.x, p2.x, p3.x, p4.x, t), cubicBezierPoint(p1.y, p2.y, p3.y, p4.y, t)); }
    public static Vector2 quadBezier(Vector2 p1, Vector2 p2, Vector2 p3, float t) { return new Vector2(quadBezierPoint(p1.x, p2.x, p3.x, t), quadBezierPoint(p1.y, p2.y, p3.y, t)); }

    //formule des courbes de Bézier
    private static float cubicBezierPoint(float a0, float a1, float a2, float a3, float t) { return Mathf.Pow(1 - t, 3) * a0 + 3 * Mathf.Pow(1 - t, 2) * t * a1 + 3 * (1 - t) * Mathf.Pow(t, 2) * a2 + Mathf.Pow(t, 3) * a3; }
    private static float quadBezierPoint(float a0, float a1, float a2, float t) { return (Mathf.Pow(1 - t, 2) * a0) + (2 * (1 - t) * t * a1) + (Mathf.Pow(t, 2) * a2); }

    public static Vector2 center(Vector2 p1, Vector2 p2) { return new Vector2((p1.x + p2.x) / 2, (p1.y + p2.y) / 2); }
}
