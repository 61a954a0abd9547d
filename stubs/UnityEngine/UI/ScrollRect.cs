// Stand-in for Unity's UI ScrollRect (UnityEngine.UI): settings, the normalized scroll position and
// dragging (between the begin and the end of a drag, the content follows the finger within its bounds), no inertia.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public Vector2 velocity;

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalized(value.x, true);
                SetNormalized(value.y, false);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => GetNormalized(true);
            set => SetNormalized(value, true);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalized(false);
            set => SetNormalized(value, false);
        }

        bool m_Dragging;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Any pointer button starts a drag here; Unity's ScrollRect ignores drags of all but
            // the left button.
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        // While dragged, the content follows the finger along the scrolled axes, and stays within its bounds unless
        // Unrestricted.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || content == null)
            {
                return;
            }
            content.position += new Vector3(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0, 0);
            // Elastic clamps here just as Clamped does, whereas in Unity elastic content may
            // overshoot its bounds while dragged and spring back.
            if (movementType != MovementType.Unrestricted)
            {
                normalizedPosition = new Vector2(Mathf.Clamp01(horizontalNormalizedPosition), Mathf.Clamp01(verticalNormalizedPosition));
            }
            onValueChanged.Invoke(normalizedPosition);
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        // 0 shows the content's left or bottom edge in the viewport, 1 its right or top edge.
        float GetNormalized(bool x)
        {
            if (!Extents(x, out float viewMin, out float contentMin, out float hidden))
            {
                return 0;
            }
            return hidden > 0 ? (viewMin - contentMin) / hidden : (viewMin > contentMin ? 1 : 0);
        }

        void SetNormalized(float value, bool x)
        {
            if (!Extents(x, out float viewMin, out float contentMin, out float hidden) || hidden <= 0)
            {
                return;
            }
            float offset = viewMin - value * hidden - contentMin;
            if (Mathf.Abs(offset) > 0.001f)
            {
                content.position += x ? new Vector3(offset, 0, 0) : new Vector3(0, offset, 0);
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        // World units are screen pixels: the viewport's and content's lower edge, and how much content is hidden.
        bool Extents(bool x, out float viewMin, out float contentMin, out float hidden)
        {
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            viewMin = contentMin = hidden = 0;
            if (content == null || view == null)
            {
                return false;
            }
            Vector3[] corners = new Vector3[4];
            view.GetWorldCorners(corners);
            viewMin = x ? corners[0].x : corners[0].y;
            float viewSize = x ? corners[2].x - corners[0].x : corners[2].y - corners[0].y;
            content.GetWorldCorners(corners);
            contentMin = x ? corners[0].x : corners[0].y;
            hidden = (x ? corners[2].x - corners[0].x : corners[2].y - corners[0].y) - viewSize;
            return true;
        }
    }
}
