/*
 * Walks a polyline by fraction of its length. The constructor computes the cumulative lengths
 * once. GetSeg finds the segment holding a fraction, and GetPosOnTrack interpolates within that
 * segment, returning the point and the segment direction.
 */
using UnityEngine;

// Parcours d'une ligne brisée selon la fraction de sa longueur (0 : début, 1 : fin)
public class TrackUtils
{
    public Vector3[] track;

    public float TotalLength { get; private set; }

    // Longueur parcourue à chaque point
    float[] mLengths;

    public TrackUtils(Vector3[] pTrack)
    {
        track = pTrack;
        mLengths = new float[pTrack.Length];
        for (int i = 1; i < pTrack.Length; i++)
        {
            mLengths[i] = mLengths[i - 1] + Vector3.Distance(pTrack[i - 1], pTrack[i]);
        }
        TotalLength = mLengths[pTrack.Length - 1];
    }

    // Indice du segment où se trouve la fraction
    public int GetSeg(float pFraction)
    {
        float lLength = Mathf.Clamp01(pFraction) * TotalLength;
        int i = 0;
        // Stops at track.Length-2 so that i+1 stays a valid point. For example, with lengths
        // [0,3,7] and fraction 0.5 the target is 3.5; since 3 < 3.5 the loop returns segment 1.
        while (i < track.Length - 2 && mLengths[i + 1] < lLength)
        {
            i++;
        }
        return i;
    }

    public Vector3 GetPosOnTrack(float pFraction, out Vector3 pDirection)
    {
        int i = GetSeg(pFraction);
        if (track.Length < 2)
        {
            pDirection = Vector3.forward;
            return track[0];
        }
        float lSegment = mLengths[i + 1] - mLengths[i];
        pDirection = (track[i + 1] - track[i]).normalized;
        // A zero-length segment from repeated points uses 0 rather than dividing by zero. For
        // example, (3.5-3)/4 gives 0.125 along segment 1.
        return Vector3.Lerp(track[i], track[i + 1], lSegment > 0 ? (Mathf.Clamp01(pFraction) * TotalLength - mLengths[i]) / lSegment : 0);
    }
}
