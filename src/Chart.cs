using Kalkin;
using UnityEngine;

// Profil altimétrique d'une trace : la courbe de l'altitude selon la distance parcourue, dessinée par un ShaderChart
// sur la zone du graphe, et la position d'un point de la courbe pour le pointeur de la simulation
public class Chart : MonoBehaviour
{
    const int cXDivisions = 6;
    const int cYDivisions = 4;

    #region Profil
    // Distance parcourue (km) et altitude (m) à chaque point de la trace
    float[] mDistances;
    float[] mAltitudes;
    // Altitudes du bas et du haut du graphe
    float mMin;
    float mMax;
    ShaderChart mChart;

    public void SetProfile(Style pStyle, Vector3[] pTrack)
    {
        if (pTrack == null || pTrack.Length < 2)
        {
            mDistances = null;
            return;
        }
        float lScale = BaseApplication.GetInstance().CoordSystem.Scale;
        mDistances = new float[pTrack.Length];
        mAltitudes = new float[pTrack.Length];
        mAltitudes[0] = pTrack[0].y / lScale;
        float lMin = mAltitudes[0];
        float lMax = mAltitudes[0];
        for (int i = 1; i < pTrack.Length; i++)
        {
            mDistances[i] = mDistances[i - 1] + Vector3.Distance(pTrack[i - 1], pTrack[i]) / lScale / 1000;
            mAltitudes[i] = pTrack[i].y / lScale;
            lMin = Mathf.Min(lMin, mAltitudes[i]);
            lMax = Mathf.Max(lMax, mAltitudes[i]);
        }
        // Une marge au-dessus et au-dessous de la courbe, de 10 m au moins pour une trace plate
        float lMargin = Mathf.Max((lMax - lMin) * 0.2f, 10);
        mMin = lMin - lMargin;
        mMax = lMax + lMargin;
        DrawCurve(pStyle);
    }

    void DrawCurve(Style pStyle)
    {
        if (mChart == null)
        {
            mChart = gameObject.AddComponent<ShaderChart>();
            mChart.m_Material = new Material(Shader.Find("Unlit/ShaderChart"));
            mChart.m_LineType = ShaderChart.LineType.Segments;
            mChart.m_UseTransparency = true;
            mChart.m_RenderingZone = GetComponent<RectTransform>();
        }
        mChart.m_Material.SetColor("_CurveColor", pStyle.GetColor(ProfilElevationStyle.mainColor));
        mChart.m_Material.SetColor("_BottomColorA", pStyle.GetColor(ProfilElevationStyle.bottomColorA));
        mChart.m_Material.SetColor("_BottomColorB", pStyle.GetColor(ProfilElevationStyle.bottomColorB));

        float lTotal = mDistances[mDistances.Length - 1];
        mChart.m_Positions.Clear();
        for (int i = 0; i < mDistances.Length; i++)
        {
            mChart.m_Positions.Add(new Vector2(lTotal > 0 ? mDistances[i] / lTotal : 0, (mAltitudes[i] - mMin) / (mMax - mMin)));
        }
        mChart.SetAmplitud(0, lTotal, mMin, mMax, cXDivisions, cYDivisions);
        mChart.DrawCaptions("km", "m");
        mChart.CreateTexture();
    }
    #endregion

    #region Pointeur
    // Position, depuis le coin bas gauche du graphe, du point de la courbe à la fraction pFraction du parcours
    // (zéro sans profil)
    public Vector2 GetPointPositionOnCurve(float pFraction)
    {
        if (mDistances == null)
        {
            return Vector2.zero;
        }
        pFraction = Mathf.Clamp01(pFraction);
        float lDistance = pFraction * mDistances[mDistances.Length - 1];
        int i = 0;
        while (i < mDistances.Length - 2 && mDistances[i + 1] < lDistance)
        {
            i++;
        }
        float lSegment = mDistances[i + 1] - mDistances[i];
        float lAltitude = Mathf.Lerp(mAltitudes[i], mAltitudes[i + 1], lSegment > 0 ? (lDistance - mDistances[i]) / lSegment : 0);
        Rect lRect = GetComponent<RectTransform>().rect;
        return new Vector2(pFraction * lRect.width, (lAltitude - mMin) / (mMax - mMin) * lRect.height);
    }
    #endregion
}
