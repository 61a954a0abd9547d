// Stand-in for the Kalkin ShaderChart chart renderer (Kalkin.ShaderChart): it keeps the curve's points and settings as
// values and draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Kalkin
{
    public class ShaderChart : MonoBehaviour
    {
        public enum LineType { Segments }

        public Material m_Material;
        // Points of the curve, x and y from 0 to 1 in the rendering zone
        public List<Vector2> m_Positions = new List<Vector2>();
        public LineType m_LineType;
        public bool m_UseTransparency;
        public int m_XRes;
        public int m_YRes;
        public float m_TextDeltaX;
        public float m_TextDeltaY;
        public float m_RotX;
        public RectTransform m_RenderingZone;

        // The axes would go from these values at the zone's edges, with these divisions: nothing is drawn
        public void SetAmplitud(float pXMin, float pXMax, float pYMin, float pYMax, int pXDivisions, int pYDivisions)
        {
        }

        // The captions of the divisions would be drawn with these units: nothing is drawn
        public void DrawCaptions(string pXUnit, string pYUnit)
        {
        }

        // The curve's texture would be drawn from the points: nothing is drawn
        public void CreateTexture()
        {
        }
    }
}
