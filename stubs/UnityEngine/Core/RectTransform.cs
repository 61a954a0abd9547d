// Stand-in for Unity's RectTransform (UnityEngine): anchors, pivot, size and the rect from the parent's rect, headless.
namespace UnityEngine
{
    // The stored state is anchoredPosition; localPosition follows from it and the parent's rect.
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition { get; set; }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, m_LocalPosition.z); }
            set { anchoredPosition = value; m_LocalPosition.z = value.z; }
        }

        public override Vector3 localPosition
        {
            get { Vector2 p = AnchorReference() + anchoredPosition; return new Vector3(p.x, p.y, m_LocalPosition.z); }
            set { anchoredPosition = (Vector2)value - AnchorReference(); m_LocalPosition.z = value.z; }
        }

        // With no RectTransform parent the rect is the screen's size.
        public Rect rect
        {
            get
            {
                // Unity instead sizes a root RectTransform by sizeDelta alone, and only a
                // screen-space Canvas resizes it to the screen; here sizeDelta and the anchors are
                // ignored at the root.
                Vector2 size = m_Parent is RectTransform p ? p.rect.size * (anchorMax - anchorMin) + sizeDelta : new Vector2(Screen.width, Screen.height);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The point between the anchors, weighted by the pivot, in the parent's local space.
        Vector2 AnchorReference()
        {
            if (!(m_Parent is RectTransform p))
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            return r.min + r.size * (anchorMin + (anchorMax - anchorMin) * pivot);
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta * pivot; }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += d * (Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * (Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += d * pivot;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = m_Parent is RectTransform p ? p.rect.size : Vector2.zero;
            Vector2 d = sizeDelta;
            if (axis == Axis.Horizontal)
            {
                d.x = size - parentSize.x * (anchorMax.x - anchorMin.x);
            }
            else
            {
                d.y = size - parentSize.y * (anchorMax.y - anchorMin.y);
            }
            sizeDelta = d;
        }

        // Bottom left, top left, top right, bottom right.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform o)
            {
                anchorMin = o.anchorMin;
                anchorMax = o.anchorMax;
                pivot = o.pivot;
                sizeDelta = o.sizeDelta;
                anchoredPosition = o.anchoredPosition;
            }
        }
    }
}
