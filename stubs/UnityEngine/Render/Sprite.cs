// Stand-in for Unity's Sprite (UnityEngine): a texture region with its pivot, nothing drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // In pixels from the rect's bottom-left corner, as Unity reports it.
        public Vector2 pivot { get; private set; }

        // Unity has no such constructor: it makes the blank sprite that Resources.Load hands out.
        public Sprite() : this(new Texture2D(), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 100f)
        {
        }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        // pivot is given relative to the rect, (0.5, 0.5) being its centre.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width, rect.height, 0f) / pixelsPerUnit;
                return new Bounds(size * 0.5f - (Vector3)(pivot / pixelsPerUnit), size);
            }
        }
    }
}
