// Stand-in for Evlarel's Weather_ShaderChart (Evlarel): the chart renderer of the weather curves. It holds the curves
// it is given; nothing is drawn.
using System.Collections.Generic;

namespace Evlarel
{
    public class Weather_ShaderChart : UnityEngine.MonoBehaviour
    {
        public enum LineType
        {
            CubicSpline
        }

        public enum DrawLineType
        {
            DrawLine1
        }

        public UnityEngine.Material m_Material;
        public LineType m_LineType;
        public DrawLineType m_DrawLineType;
        public bool m_UseTransparency;
        public int m_XRes;
        public int m_YRes;
        public float m_TextDeltaX;
        public float m_TextDeltaY;
        public int markersLabelsFontSize;
        public float m_RotX;
        public UnityEngine.RectTransform m_RenderingZone;
        public bool m_UseCurveReduction;

        public List<UnityEngine.Vector2> m_Positions = new List<UnityEngine.Vector2>();
        public List<UnityEngine.Vector2> m_PositionsMax = new List<UnityEngine.Vector2>();
        public List<UnityEngine.Vector2> m_PositionsMin = new List<UnityEngine.Vector2>();
        public List<float> m_Pos = new List<float>();

        public void SetAmplitud(float pMinX, float pMaxX, float pMinY, float pMaxY, float pDivisionsX, float pDivisionsY)
        {
        }

        public void DrawCaptions(string pUnitX, string pUnitY)
        {
        }

        public void CreateTexture(UnityEngine.Sprite pMarkup, UnityEngine.Color pMarkupColor, float pMarkupSize)
        {
        }
    }
}
