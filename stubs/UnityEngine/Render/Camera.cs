// Stand-in for Unity's Camera (UnityEngine): projection from field of view, aspect, rect and transform; draws nothing.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask = -1;
        public float depth;
        public RenderTexture targetTexture;
        public bool allowMSAA = true;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        float fixedAspect;

        // The first enabled camera tagged "MainCamera", else the first enabled one.
        public static Camera main
        {
            get
            {
                // Unity returns only an enabled camera tagged MainCamera, or null when there is
                // none; falling back to any enabled camera happens only in this stub.
                Camera[] all = allCameras;
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        public static Camera[] allCameras
        {
            get { return FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray(); }
        }

        Vector2 TargetSize
        {
            get { return targetTexture != null ? new Vector2(targetTexture.width, targetTexture.height) : new Vector2(Screen.width, Screen.height); }
        }

        public Rect pixelRect
        {
            get
            {
                Vector2 s = TargetSize;
                return new Rect(rect.x * s.x, rect.y * s.y, rect.width * s.x, rect.height * s.y);
            }
            set
            {
                Vector2 s = TargetSize;
                rect = new Rect(value.x / s.x, value.y / s.y, value.width / s.x, value.height / s.y);
            }
        }

        public int pixelWidth
        {
            get { return Mathf.RoundToInt(pixelRect.width); }
        }

        public int pixelHeight
        {
            get { return Mathf.RoundToInt(pixelRect.height); }
        }

        // Width over height of the pixel rect until set explicitly.
        public float aspect
        {
            get { return fixedAspect > 0f ? fixedAspect : pixelRect.width / pixelRect.height; }
            set { fixedAspect = value; }
        }

        /// <summary>
        /// Renders nothing, and RenderWithShader below likewise; Unity draws the camera's view into
        /// its target at once.
        /// </summary>
        public void Render()
        {
        }

        public void RenderWithShader(Shader shader, string replacementTag)
        {
        }

        // Half the view height at distance z along the camera's forward.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // Screen origin bottom-left; z is the distance along the camera's +Z.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(c.z);
            Rect r = pixelRect;
            return new Vector3(r.x + (0.5f + c.x / (2f * h * aspect)) * r.width, r.y + (0.5f + c.y / (2f * h)) * r.height, c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float h = HalfHeight(position.z);
            Vector3 c = new Vector3(((position.x - r.x) / r.width - 0.5f) * 2f * h * aspect, ((position.y - r.y) / r.height - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * c;
        }

        // Starts on the near plane; position.z is ignored.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }
}
