using UnityEngine;

// Fonctions mathématiques d'interpolation et de proximité
public static class Mathfx
{
    // Interpolation qui accélère puis ralentit
    public static float Hermite(float pStart, float pEnd, float pValue)
    {
        return Mathf.Lerp(pStart, pEnd, pValue * pValue * (3.0f - 2.0f * pValue));
    }

    // Point de la ligne brisée le plus proche de pPoint, et sa distance
    public static Vector3 GetNearestPoint(Vector3 pPoint, Vector3[] pLine, out float pDistance)
    {
        Vector3 lNearest = pLine[0];
        for (int i = 0; i + 1 < pLine.Length; i++)
        {
            Vector3 lSegment = pLine[i + 1] - pLine[i];
            float lT = lSegment.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(pPoint - pLine[i], lSegment) / lSegment.sqrMagnitude) : 0;
            Vector3 lCandidate = pLine[i] + lSegment * lT;
            if ((lCandidate - pPoint).sqrMagnitude < (lNearest - pPoint).sqrMagnitude)
            {
                lNearest = lCandidate;
            }
        }
        pDistance = Vector3.Distance(lNearest, pPoint);
        return lNearest;
    }
}
