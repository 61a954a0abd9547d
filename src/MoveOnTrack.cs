using UnityEngine;

// Fait avancer un objet décoratif le long d'une trace (sièges d'une remontée...), en boucle ; le second brin
// passe de l'autre côté de la ligne
public class MoveOnTrack : MonoBehaviour
{
    TrackUtils mTrack;
    TrackBuilder.Track_Object mObject;
    float mFraction;
    float mSide;

    public void Init(Vector3[] pPoints, TrackBuilder.Track_Object pObject, bool pIsSecond, float pStartFraction)
    {
        mTrack = new TrackUtils(pPoints);
        mObject = pObject;
        mFraction = pStartFraction;
        mSide = (pIsSecond ? 0.5f : -0.5f) * pObject.deltaWidth;
    }

    void Update()
    {
        if (mTrack == null || mTrack.TotalLength <= 0)
        {
            return;
        }
        float lScale = BaseApplication.GetInstance().CoordSystem.Scale;
        mFraction = Mathf.Repeat(mFraction + mObject.speed * lScale * Time.deltaTime / mTrack.TotalLength, 1);
        Vector3 lPosition = mTrack.GetPosOnTrack(mFraction, out Vector3 lDirection);
        lPosition += (Vector3.up * mObject.deltaHeight + Vector3.Cross(Vector3.up, lDirection) * mSide) * lScale;
        transform.position = lPosition;
        transform.LookAt(lPosition + lDirection);
    }
}
