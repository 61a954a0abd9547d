// Stand-in for Unity's UI Graphic, Image and RawImage (UnityEngine.UI): settings only, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;
        // On MaskableGraphic in Unity: false keeps a parent Mask from clipping it.
        public bool maskable = true;

        public RectTransform rectTransform => transform as RectTransform;

        // Unity fades the CanvasRenderer, not the colour; the stand-in renders nothing, so there is nothing to fade.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }

        public void SetAllDirty()
        {
        }

        public Rect GetPixelAdjustedRect()
        {
            return rectTransform.rect;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
        [SerializeField] float m_FillAmount = 1;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);

        public void SetNativeSize()
        {
            if (texture == null)
            {
                return;
            }
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(Mathf.RoundToInt(texture.width * uvRect.width), Mathf.RoundToInt(texture.height * uvRect.height));
        }
    }
}
