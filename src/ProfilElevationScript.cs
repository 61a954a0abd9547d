/*
 * Builds an elevation profile chart for a track. SetProfile hands the work to a coroutine on the
 * shared CoroutineObject. That coroutine reads the terrain altitude under each track point and
 * sums the GPS distance in km. It also widens the altitude extremes into an axis range made of
 * multiples of 50. It then fills the ShaderChart with normalized points and has it build a
 * texture. Setup must run first: it creates the chart child, gives it a private copy of the curve
 * material, colours it from the "ProfilElevation" style and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Kalkin;

public class ProfilElevationScript : ProfilElevationBase
{
    public int m_Max_X_Divisions = 6;
    public int m_Max_Y_Divisions = 4;

    ShaderChart m_Chart;
    public Material m_CurveMaterial;
    Image m_Image;


    float[] mAltitudes;

    /// <summary>
    /// Reads the altitudes stored by the last profile run, so a profile must have been set first.
    /// </summary>
    public override float GetAltitude(int mIndex)
    {
        // Out-of-range indices stick to the ends: with 200 samples, -3 gives sample 0 and 1000
        // gives sample 199.
        mIndex = Mathf.Clamp(mIndex, 0, mAltitudes.Length - 1);

        return mAltitudes[mIndex];
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void SetProfile(Vector3[] track)
    {
        // Fewer than two points leave no distance to plot, so the previous chart stays as it was.
        if (track == null || track.Length < 2)
        {
            return;
        }

        // The coroutine runs on the CoroutineObject instance, so it does not depend on this
        // panel's GameObject, which Hide deactivates.
        CoroutineObject.GetInstance().StartCoroutine(SettingProfile(track));
    }

    private IEnumerator SettingProfile(Vector3[] track)
    {
        /**
         * PROCESS
         * - Find min and max altitude
         * - Find markup for it
         * - Find distance
         * */

        mAltitudes = BaseApplication.GetInstance().WorldMng.GetTerrainAltitudeUnder(track);
        // The yields spread the altitude lookup, GPS conversion and scan over separate frames.
        yield return null;
        GPSCoords[] lGPSCoord = BaseApplication.GetInstance().CoordSystem.WorldToGPS(track);
        yield return null;

        float lDist = 0;
        float lMin = mAltitudes[0];
        float lMax = mAltitudes[0];
        int lStep = Mathf.Max(1, lGPSCoord.Length / 500);

        // The loop indexes mAltitudes with GPS indices, so there must be at least one altitude per
        // track point.
        for (int i = 1; i < lGPSCoord.Length; i++)
        {
            // Dividing by 1000 matches the "km" caption drawn on the X axis.
            lDist += Vector3.Distance(lGPSCoord[i - 1].ToVector3(), lGPSCoord[i].ToVector3()) / 1000;

            if (mAltitudes[i] > lMax)
            {
                lMax = mAltitudes[i];
            }

            if (mAltitudes[i] < lMin)
            {
                lMin = mAltitudes[i];
            }
        }
        yield return null;

        // Example: lMin 230 and lMax 480 give a margin of 50, so min starts at 180 and max at 530.
        float margin = (lMax - lMin) * 0.2f;
        float min = Mathf.Max(0, lMin - margin);
        float max = lMax + margin;

        // These steps round min down to a multiple of 50, never below 0: 180 becomes 18, then 15,
        // then 150.
        min = Mathf.Max(0, Mathf.Floor(min / 10));
        min = Mathf.Max(0, Mathf.Floor(min / 5)) * 5;
        min *= 10;

        if (min > lMin)
        {
            min = Mathf.Max(0, min - 50);
        }

        // Ceil is followed by a floor to a multiple of 5, so max can drop below lMax: 530 becomes
        // 53, then 50, then 500. The check below adds 50 when that happens.
        max = Mathf.Ceil(max / 10);
        max = Mathf.Floor(max / 5) * 5;
        max *= 10;

        if (max < lMax)
        {
            max += 50;
        }

        // A flat track lands here. All points at 300 round both bounds to 300, so the range
        // becomes 300 to 350.
        if (max - min <= 0)
        {
            min = Mathf.Max(0, lMin - margin);
            max = Mathf.Max(lMax + margin, min + 50);
        }
        //I want divide altitude scale in 5 zones
        else if ((max - min) / 2 % 10 != 0)
        {
            if (min + 50 < lMin)
            {
                min -= 50;
            }
            else if (max - 50 > lMax)
            {
                max -= 50;
            }
            else
            {
                max += 50;
            }
        }

        if (m_Chart)
        {
            // The container Image draws with the chart's material, which is set only when it
            // differs.
            if (m_Image.material != m_Chart.m_Material)
            {
                m_Image.material = m_Chart.m_Material;
            }

            // Cleared so each profile replaces the previous curve instead of extending it.
            m_Chart.m_Positions.Clear();

            float currentDist = 0;
            float deltaY = max - min;
            // Y is the altitude's fraction of the axis range: 300 m on a 100 to 500 axis gives
            // 0.5.
            m_Chart.m_Positions.Add(new Vector2(0, (mAltitudes[0] - min) / deltaY));

            for (int i = 1; i < lGPSCoord.Length; i++)
            {
                // Each step is divided by the total distance, so X grows from 0 to about 1 at the
                // last point.
                currentDist += Vector3.Distance(lGPSCoord[i - 1].ToVector3(), lGPSCoord[i].ToVector3()) / 1000 / lDist;
                m_Chart.m_Positions.Add(new Vector2(currentDist, (mAltitudes[i] - min) / deltaY));
            }

            // The axis labels span 0 to lDist km and min to max m, with division counts from the
            // public fields.
            m_Chart.SetAmplitud(0, lDist, min, max, m_Max_X_Divisions, m_Max_Y_Divisions);
            m_Chart.DrawCaptions("km", "m");
        }

        // CreateTexture runs a frame later, after the positions and captions above are set.
        yield return null;

        // Checked again after the yield; a destroyed Unity object tests false.
        if (m_Chart)
        {
            m_Chart.CreateTexture();
            if (m_Image)
            {
                // SetAllDirty marks the Image's layout, vertices and material for a rebuild, so it
                // shows the new texture.
                m_Image.SetAllDirty();
            }
        }
    }

    public override void Setup() {
        SetStyles();
        // The scale follows a 1920 px reference width: a 1280 px screen gives about 0.667.
        float lZoomLine = Screen.width / 1920f;
        // Cloning the material keeps the colour and vector changes below off the shared asset.
        m_CurveMaterial = new Material(m_CurveMaterial);
        Transform lChartContainer = transform.Find("BackgroundSmartChart");
        GameObject lRect = new GameObject("ShaderChart");
        RectTransform lRectT = lRect.AddComponent<RectTransform>();
        lRectT.SetParent(lChartContainer);
        // Anchors and pivot at the lower-left corner make (90, 38) an offset from the container's
        // corner. The 1240 × 123 size applies before scaling.
        lRectT.anchorMin = Vector2.zero;
        lRectT.anchorMax = Vector2.zero;
        lRectT.pivot = Vector2.zero;
        lRectT.anchoredPosition3D = new Vector3(90, 38, 0);
        lRectT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1240);
        lRectT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 123);
        lRectT.localScale = Vector3.one * lZoomLine;

        m_Chart = lRect.AddComponent<ShaderChart>();
        m_Chart.m_Material = m_CurveMaterial;
        m_Chart.m_LineType = ShaderChart.LineType.Segments;
        m_Chart.m_UseTransparency = true;
        m_Chart.m_XRes = 4096;
        m_Chart.m_YRes = 4096;
        m_Chart.m_TextDeltaX = 0.1f;
        m_Chart.m_TextDeltaY = 0.045f;
        m_Chart.m_RotX = 0;

        m_Chart.m_RenderingZone = lChartContainer.GetComponent<RectTransform>();
        m_Image = lChartContainer.GetComponent<Image>();

        Style lStyle = Style.GetStyle("ProfilElevation");
        m_CurveMaterial.SetColor("_CurveColor", lStyle.GetColor(ProfilElevationStyle.mainColor));
        m_CurveMaterial.SetColor("_BottomColorA", lStyle.GetColor(ProfilElevationStyle.bottomColorA));
        m_CurveMaterial.SetColor("_BottomColorB", lStyle.GetColor(ProfilElevationStyle.bottomColorB));

        Rect lRect1 = m_Image.GetPixelAdjustedRect();
        // Packs 1/width, 1/height, width and height of the container's pixel-adjusted rect into
        // the shader vector.
        m_CurveMaterial.SetVector("_ImageTexelSize", new Vector4(1.0f / lRect1.width, 1.0f / lRect1.height, lRect1.width, lRect1.height));
        // The panel starts hidden until Show is called.
        Hide();
    }

    /// <summary>
    /// Each path must exist under this transform, or Find returns null and the GetComponent call
    /// throws. Reprendre and Demarrer both get the demarrer sprite.
    /// </summary>
    private void SetStyles()
    {
        Style lStyle = Style.GetStyle("ProfilElevation");

        transform.transform.Find("Speed").GetComponent<Image>().color = lStyle.GetColor(ProfilElevationStyle.bgColor);
        transform.transform.Find("Speed/SpeedButton/Image 1").GetComponent<Image>().sprite = lStyle.GetSprite(ProfilElevationStyle.speed);
        transform.transform.Find("SimuMenu/Buttons/Pause/Image").GetComponent<Image>().sprite = lStyle.GetSprite(ProfilElevationStyle.pause);
        transform.transform.Find("SimuMenu/Buttons/Reprendre/Image").GetComponent<Image>().sprite = lStyle.GetSprite(ProfilElevationStyle.demarrer);
        transform.transform.Find("SimuMenu/Buttons/Arreter/Image 1").GetComponent<Image>().sprite = lStyle.GetSprite(ProfilElevationStyle.stop);
        transform.transform.Find("SimuMenu/Buttons/Demarrer/Image 1").GetComponent<Image>().sprite = lStyle.GetSprite(ProfilElevationStyle.demarrer);
    }

    /// <summary>
    /// Sets the four button labels from LanguageManager keys; call again after the language
    /// changes.
    /// </summary>
    public override void UpdateLanguage()
    {
        Transform lButtonContainer = transform.Find("SimuMenu/Buttons");
        lButtonContainer.Find("Pause/Text").GetComponent<Text>().text = LanguageManager.GetValue("Profil_Pause");
        lButtonContainer.Find("Reprendre/Text").GetComponent<Text>().text = LanguageManager.GetValue("Profil_Restart");
        lButtonContainer.Find("Demarrer/Text").GetComponent<Text>().text = LanguageManager.GetValue("Profil_Start");
        lButtonContainer.Find("Arreter/Text").GetComponent<Text>().text = LanguageManager.GetValue("Profil_Stop");
    }
}
