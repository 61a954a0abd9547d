/*
 * Lets a UI icon be dragged onto the 3D map, where a pin loaded from the "DragPin" resource tracks
 * the pointer over the terrain. Dragging moves the icon and swaps it for the pin past x = 480.
 * Release either sends the icon home or reports the pin's world position through OnPositionSet.
 * Between drags, Update keeps the pin facing along the camera, shrinks it as it grows on screen,
 * and moves the icon to the pin's screen point.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class AlbDragAndDropPin : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// When false, all three drag handlers return at once, while Update and the public setters
    /// still work.
    /// </summary>
    public bool Activate = true;
    RectTransform rectTr;
    Vector2 startPos;
    Image img;
    Color transparent = new Color(1, 1, 1, 0);

    Camera cam;
    bool dragging;
    /// <summary>
    /// Created lazily and not parented to this object, so Reset and OnDestroy destroy it
    /// themselves.
    /// </summary>
    GameObject ObjOnMap;

    public UnityAction<Vector3> OnPositionSet;

    void Awake()
    {
        cam = BaseApplication.GetInstance().CameraMgr.GetCamera();
        rectTr = GetComponent<RectTransform>();
        img = GetComponent<Image>();

        startPos = rectTr.anchoredPosition;
    }

    private void Update()
    {
        if (ObjOnMap != null)
        {
            Vector3 objFwd = cam.transform.forward;
            Vector3 objRight = cam.transform.right * 44;
            Vector3 at = ObjOnMap.transform.position + objFwd;

            ObjOnMap.transform.LookAt(at);
            transform.localScale = Vector3.one;

            // world to screen point
            Vector3 wsp = cam.WorldToScreenPoint(ObjOnMap.transform.position);
            // Pixel length of a 44-unit step along the camera's right axis at the pin, measuring
            // how big the pin currently appears on screen.
            float onScreenSize = (cam.WorldToScreenPoint(ObjOnMap.transform.position + objRight) - wsp).magnitude;

            // Above 11 pixels the pin is scaled down by the ratio. For example, 22 pixels gives
            // scale 2 and localScale 0.5. At 11 or below, the last scale is kept.
            if(onScreenSize > 11) {
                float scale = Mathf.Max(onScreenSize / 11, 1);
                ObjOnMap.transform.localScale = transform.localScale / scale;
            }

            if (!dragging && ObjOnMap.activeSelf)
            {
                Vector3 onCanvas = RectTransformUtility.WorldToScreenPoint(cam, ObjOnMap.transform.position);

                rectTr.anchoredPosition3D = onCanvas;

                // adjust for canvas size and position etc.
                Vector3[] fourCornersArray = new Vector3[4];
                RectTransform rectParent = (RectTransform)rectTr.parent;
                rectParent.GetWorldCorners(fourCornersArray);

                // Corner 0 is the parent's bottom-left corner, so subtracting it expresses the
                // screen point relative to that corner.
                rectTr.anchoredPosition = onCanvas - fourCornersArray[0];
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!Activate) return;

        if (ObjOnMap == null)
        {
            ObjOnMap = Instantiate(Resources.Load<GameObject>("DragPin"));
            ObjOnMap.GetComponentInChildren<Renderer>().material.mainTexture = img.sprite.texture;
            ObjOnMap.SetActive(false);
        }

        // While dragging is set, Update stops repositioning the icon, so the pointer delta alone
        // moves it.
        dragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!Activate) return;

        rectTr.anchoredPosition += eventData.delta;

        // Right of x = 480 pixels the icon turns invisible and the pin stands at the terrain point
        // under the pointer; to the left the icon reappears and the pin hides.
        if (eventData.position.x > 480)
        {
            img.color = transparent;

            ObjOnMap.SetActive(true);
            Ray screenPointToRay = cam.ScreenPointToRay(eventData.position);
            BaseApplication.GetInstance().WorldMng.RaycastOnTerrain(screenPointToRay, out Vector3 result);
            ObjOnMap.transform.position = result;
        }
        else
        {
            img.color = Color.white;

            ObjOnMap.SetActive(false);
        }

        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!Activate) return;

        dragging = false;

        // The icon leaves layer 5 and raycasting only while the over-UI check runs, then both are
        // restored.
        gameObject.layer = 0;
        img.raycastTarget = false;
        if (Utils.PositionIsOverUIObject(eventData.position, false))
            rectTr.anchoredPosition = startPos;
        else
            OnPositionSet?.Invoke(ObjOnMap.transform.position);

        gameObject.layer = 5;
        img.raycastTarget = true;
    }

    public void SetWorldPosition(Vector3 pos)
    {
        if (ObjOnMap == null)
        {
            ObjOnMap = Instantiate(Resources.Load<GameObject>("DragPin"));
            ObjOnMap.SetActive(false);
        }

        ObjOnMap.SetActive(true);
        ObjOnMap.transform.position = pos;
        img.color = transparent;
    }

    public void Reset()
    {
        rectTr.anchoredPosition = startPos;
        img.color = Color.white;
        Destroy(ObjOnMap);
    }

    private void OnDestroy()
    {
        Destroy(ObjOnMap);
    }

    public void SetVisibilityOnMap(bool activate)
    {
        if (ObjOnMap != null)
        {
            // Only the first child is toggled, so the pin itself stays active and Update keeps
            // placing the icon at it.
            ObjOnMap.transform.GetChild(0).gameObject.SetActive(activate);
        }
    }
}
