// Stand-in for Unity's Canvas, CanvasGroup, RenderMode and RectTransformUtility (UnityEngine): settings, headless.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : MonoBehaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder;
        public Camera worldCamera;

        /// <summary>
        /// Empty: Unity runs pending canvas and layout updates here, while this stub runs none.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }

        void OnEnable()
        {
            FitScreen();
        }

        void Update()
        {
            FitScreen();
        }

        internal bool IsRoot()
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                if (t.GetComponent<Canvas>() != null)
                {
                    return false;
                }
            }
            return true;
        }

        // A root overlay canvas covers the screen from (0, 0) to (width, height): world units are screen pixels.
        void FitScreen()
        {
            RectTransform rt = transform as RectTransform;
            if (renderMode != RenderMode.ScreenSpaceOverlay || rt == null || !IsRoot())
            {
                return;
            }
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
