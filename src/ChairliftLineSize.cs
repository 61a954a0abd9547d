using UnityEngine;

// Épaissit le câble d'une remontée avec la distance à la caméra, pour qu'il reste visible de loin
public class ChairliftLineSize : MonoBehaviour
{
    const float cWidthByDistance = 0.002f;

    public Transform cam;
    public Vector3[] Points;

    LineRenderer mLine;

    void Update()
    {
        if (mLine == null)
        {
            mLine = GetComponent<LineRenderer>();
        }
        Mathfx.GetNearestPoint(cam.position, Points, out float lDistance);
        mLine.widthMultiplier = Mathf.Max(1, lDistance * cWidthByDistance);
    }
}
