/*
 * Draws a horizontal compass strip on the main canvas and keeps it in step with the camera's
 * heading. DynamicCompassModule builds sixteen CompassLabel children: the eight compass points,
 * plus a text-less tick between each pair. Each frame, Place projects every label's world
 * direction to a screen x, and the label turns that x into an offset from the strip centre and a
 * display state. PlaceLabels then reads those states to hide redundant edge-pinned cardinals.
 * Dragging the strip turns the camera by the angle swept under the pointer, and clicking a label
 * animates the camera towards that label's direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Video;

/// <summary>
/// Result of placing a label: pinned to the left or right edge of the strip, shown at its own
/// position, or hidden.
/// </summary>
public enum CompassLabelState { LeftClampedDisplay, RightClampedDisplay, UnclampedDisplay, Hidden };

/// <summary>
/// One mark on the compass, made of a text child, an icon child and the world direction it stands
/// for; the compass positions it through PlaceAtPixelXCoordOnCompass and it forwards clicks back to
/// the compass.
/// </summary>
public class CompassLabel : MonoBehaviour, IPointerClickHandler {

    public RectTransform rectTransform;

    private DynamicCompassModule compass;
    /// <summary>
    /// When true, a label that falls outside the strip is pinned to the nearest edge; when false it
    /// is hidden instead.
    /// </summary>
    private bool isClampable;

    /// <summary>
    /// Horizontal size in canvas units, reapplied on every placement.
    /// </summary>
    private int width;
    public Vector3 direction;
    public CompassLabelState lastState;
    public CompassLabelState state;
    private RectTransform txtRect;
    private RectTransform picRect;
        
    /// <summary>
    /// Must run once right after AddComponent, because the compass reference and both child rects
    /// used by placement are only set here; the label's height is not set here but on each
    /// placement.
    /// </summary>
    public void Setup(DynamicCompassModule compassModule, Vector3 direction, string label="", int width = 50, bool clampable=false) {
        compass = compassModule;
        isClampable = clampable;

        // Layer 5 is Unity's built-in UI layer.
        gameObject.layer = 5;
        rectTransform = gameObject.AddComponent<RectTransform>();
        rectTransform.SetParent(compass.rectTransform);
        // Later siblings draw over earlier ones, so clampable cardinal labels render above the
        // ticks and intercardinal labels.
        if (isClampable) {
            rectTransform.SetAsLastSibling();
        } else {
            rectTransform.SetAsFirstSibling();
        }
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        rectTransform.localScale = Vector3.one;
        
        this.width = width;
        this.direction = direction;
        
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        lastState = CompassLabelState.Hidden;
        state = CompassLabelState.Hidden;

        GameObject txt = new GameObject("text");
        txtRect = txt.AddComponent<RectTransform>();
        txtRect.SetParent(rectTransform);
        // The text box is anchored and pivoted at the label's top-left corner, spans the label's
        // width and a third of the strip height; with a strip 75 high it is 25 high.
        txtRect.anchorMin = new Vector2(0, 1);
        txtRect.anchorMax = new Vector2(0, 1);
        txtRect.pivot = new Vector2(0, 1);

        txtRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        txtRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, compass.displayRect.height / 3);

        
        Text lblCompasse = txt.AddComponent<Text>();
        lblCompasse.text = label;
        lblCompasse.alignment = TextAnchor.MiddleCenter;
        lblCompasse.font = (Font)Resources.Load("Fonts/Roboto");
        // Best fit shrinks the text to fit the box, never above size 20.
        lblCompasse.resizeTextForBestFit = true;
        lblCompasse.resizeTextMaxSize = 20;
        
        GameObject pic = new GameObject("picture");
        picRect = pic.AddComponent<RectTransform>();
        picRect.SetParent(rectTransform);
        // The icon is anchored at the label's bottom centre and raised 25 units; text-less ticks
        // get a different texture raised to 35.
        picRect.anchorMin = new Vector2(0.5f, 0);
        picRect.anchorMax = new Vector2(0.5f, 0);
        picRect.pivot = new Vector2(0.5f, 0.5f);
        picRect.anchoredPosition = new Vector2(0, 25);
        
        RawImage img = pic.AddComponent<RawImage>();
        // The texture depends only on the text: an empty text gives the tick texture, "N" has its
        // own texture, and every other label shares one.
        if (label == "") {
            img.texture = Resources.Load<Texture>("tiret");
            picRect.anchoredPosition = new Vector2(0, 35);
        } else if (label == "N") {
            img.texture = Resources.Load<Texture>("triangle-1");
        } else {
            img.texture = Resources.Load<Texture>("triangle");
        }
        // Sizes the icon to its texture's pixel dimensions.
        img.SetNativeSize();
    }
    
    /// <summary>
    /// Show and Hide both toggle the GameObject and copy the current state into lastState before
    /// overwriting it.
    /// </summary>
    public void Show() {
        gameObject.SetActive(true);
        lastState = state;
        state = CompassLabelState.UnclampedDisplay;
    }
    
    public void Hide() {
        gameObject.SetActive(false);
        lastState = state;
        state = CompassLabelState.Hidden;
    }
    
    /// <summary>
    /// Integer overload that converts and delegates to the float version.
    /// </summary>
    public CompassLabelState PlaceAtPixelXCoordOnCompass(int xScr) {
        return PlaceAtPixelXCoordOnCompass((float)xScr);
    }

    /// <summary>
    /// Converts a screen x into an offset from the strip centre and pins or hides the label when it
    /// would not fit inside the strip. It returns the resulting state. Show at the start resets the
    /// state to UnclampedDisplay, so each placement begins visible, and only the clamp or hide
    /// branches change it.
    /// </summary>
    public CompassLabelState PlaceAtPixelXCoordOnCompass(float xScr) {
        
         Show();
        // Worked example: displayRect x 600, width 1000, label width 50 gives the range -475 to
        // 475; screen x 1610 becomes 1610 - 600 - 500 = 510, so a clampable label is pinned at 475
        // and an unclampable one is hidden.
        float xRelWide = xScr;
        // Remove origin offset
        xRelWide -= compass.displayRect.x;
        // Translate relative from xScrMid
        // Clamp position if needed

        float intervalStart = -compass.displayRect.width / 2 + rectTransform.rect.width / 2;
        // With the start above, this bounds the centre offsets where the whole label stays inside
        // the strip: half the strip width minus half the label width on each side.
        float  intervalEnd = compass.displayRect.width / 2 - rectTransform.rect.width / 2;

        // Subtracting half the width turns the value into an offset from the strip centre, which
        // is what anchoredPosition below is measured from, since the label's anchors stay at their
        // default centre.
        xRelWide -= compass.displayRect.width / 2;


        if (isClampable) {

            // The tests are inclusive, so a label exactly on a bound counts as pinned.
            if (xRelWide <= intervalStart) {

                
                lastState = state;
                state = CompassLabelState.LeftClampedDisplay;
                xRelWide = intervalStart;

            } else if (xRelWide >= intervalEnd) {

                
                lastState = state;
                state = CompassLabelState.RightClampedDisplay;
                xRelWide = intervalEnd;

            }

        } else {
            // Hide unclampable labels

            if (xRelWide <= intervalStart || xRelWide >= intervalEnd) {
                // Hide deactivates the label and sets Hidden, but the position and size below are
                // still written.
                Hide();
            }
        }

        rectTransform.anchoredPosition = new Vector2(xRelWide, 0);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        // Height follows the strip's current height on every placement, so SetGeometry changes
        // reach the labels on the next frame.
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, compass.displayRect.height);

        // Must come after the state is decided, because the icon's rotation is derived from it.
        ChangePictureOrientation();

        return state;

    }

    /// <summary>
    /// Turns the icon 90 degrees about Z when pinned left, -90 when pinned right, and back upright
    /// for every other state, Hidden included.
    /// </summary>
    void ChangePictureOrientation() {
        if (state == CompassLabelState.LeftClampedDisplay) {
            picRect.rotation = Quaternion.Euler(0, 0, 90);
        } else if (state == CompassLabelState.RightClampedDisplay) {
            picRect.rotation = Quaternion.Euler(0, 0, -90);
        } else {
            picRect.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        // Stops any running rotation animation before starting a new one towards this label.
        compass.AbortRotation();
        compass.RotationRequestFromLabel(this);
    }

}


/// <summary>
/// Owns the strip and its labels, turns the camera heading into label placement each frame, and
/// turns drags and label clicks into camera rotation.
/// </summary>
public class DynamicCompassModule : MonoBehaviour , IModule, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    /// <summary>
    /// -4 means no pointer owns the current drag; the first pointer to begin a drag claims it, and
    /// only its events rotate the camera until it ends.
    /// </summary>
    private int currentPointerId = -4;

    /// <summary>
    /// Strip geometry in canvas units, with x and y placing its lower-left corner; label placement
    /// compares x and width directly against screen x values, and Update reapplies the rect every
    /// frame.
    /// </summary>
    public Rect displayRect;
    public RectTransform rectTransform;

    /// <summary>
    /// Sixteen labels in clockwise order from north; the clampable cardinals sit at indices 0, 4, 8
    /// and 12, which the neighbour helpers depend on.
    /// </summary>
    private CompassLabel[] labels;
    private Transform camTransform;
    private Camera cam;

    // Use this for initialization
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        // The whole body runs on the coroutine's first step; it stretches the module over the main
        // canvas before SetGeometry gives it its size.
        rectTransform = gameObject.AddComponent<RectTransform>();
        gameObject.layer = 5;
        rectTransform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        rectTransform.anchorMin = new Vector2(0, 0);
        rectTransform.anchorMax = new Vector2(1, 1);

        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.localScale = Vector3.one;

        // Faint black backdrop at 20 percent opacity.
        gameObject.AddComponent<RawImage>().color = new Color(0, 0, 0, 0.2f);

        // Default strip: lower-left corner at (600, -100), 1000 wide and 75 high.
        Rect newRect = new Rect(600, -100, 1000, 75);
        SetGeometry(newRect);

        // Cardinals are 50 wide and clampable, and intercardinals are 50 wide and never pinned.
        // Odd entries are 100-wide ticks with no text, pointing along the sum of their two
        // neighbours' vectors.
        labels = new CompassLabel[16];

        labels[0]  = AddLabel(GetNorth(), "N", 50, true);
        labels[1]  = AddLabel(GetNorth() + GetNorthEast(), "", 100);
        labels[2]  = AddLabel(GetNorthEast(), "NE", 50);
        labels[3]  = AddLabel(GetNorthEast() + GetEast(), "", 100);
        labels[4]  = AddLabel(GetEast(), "E", 50, true);
        labels[5]  = AddLabel(GetEast() + GetSouthEast(), "", 100);
        labels[6]  = AddLabel(GetSouthEast(), "SE", 50);
        labels[7]  = AddLabel(GetSouthEast() + GetSouth(), "", 100);
        labels[8]  = AddLabel(GetSouth(), "S", 50, true);
        labels[9]  = AddLabel(GetSouth() + GetSouthWest(), "", 100);
        labels[10] = AddLabel(GetSouthWest(), "SO", 50);
        labels[11] = AddLabel(GetSouthWest() + GetWest(), "", 100);
        labels[12] = AddLabel(GetWest(), "O", 50, true);
        labels[13] = AddLabel(GetWest() + GetNorthWest(), "", 100);
        labels[14] = AddLabel(GetNorthWest(), "NO", 50);
        labels[15] = AddLabel(GetNorthWest() + GetNorth(), "", 100);

        
        // Place and the drag and click handlers all read these camera references.
        CameraManager mgr = BaseApplication.GetInstance().CameraMgr;
        camTransform = mgr.transform;
        cam = mgr.GetComponent<Camera>();

        yield return null;
    }

    public bool SetMode(int pMode)
    {
        // The compass has no modes, so every mode request reports success.
        return true;
    }

    public void UpdateModule()
    {

    }

    public void Activate()
    {

    }

    public void Deactivate()
    {

    }

    public void UpdateLanguage()
    {

    }

    /// <summary>
    /// Creates a GameObject named after the text (ticks get an empty name); CompassLabel.Setup
    /// parents it under this strip.
    /// </summary>
    public CompassLabel AddLabel(Vector3 direction, string label="", int width = 100, bool clampable = false) {
        
        CompassLabel newLabel = new GameObject(label).AddComponent<CompassLabel>();
        newLabel.Setup(this, direction, label, width, clampable);

        return newLabel;
    }

    /// <summary>
    /// Stores the rect and applies it; a pivot at (0, 0) makes anchoredPosition the position of the
    /// lower-left corner.
    /// </summary>
    public void SetGeometry(Rect newRect) {
        displayRect = newRect;
        rectTransform.pivot = new Vector2(0, 0);
        rectTransform.anchoredPosition = new Vector2(newRect.x, newRect.y);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newRect.width);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newRect.height);
    }
    
    /// <summary>
    /// The dot products drop the y components, so camera pitch does not matter. A label is behind
    /// when its flat direction is 90 degrees or more from the camera's flat forward, so an exactly
    /// sideways label counts as behind.
    /// </summary>
    public CompassLabelState Place(CompassLabel label) {

        bool behindCam = Vector3.Dot((new Vector3(label.direction.x, 0, label.direction.z).normalized), new Vector3(camTransform.forward.x, 0, camTransform.forward.z).normalized) <= 0;
        bool lookingRight = Vector3.Dot((new Vector3(label.direction.x, 0, label.direction.z).normalized), new Vector3(camTransform.right.x, 0, camTransform.right.z).normalized) > 0;


        if (behindCam) {

            if (lookingRight) {
                
                // Behind-camera labels are sent 10 units past an edge so
                // PlaceAtPixelXCoordOnCompass pins or hides them; with x 600 and width 1000 this
                // is 1610, an offset of 510, past the 475 bound of a 50-wide label.
                label.PlaceAtPixelXCoordOnCompass(displayRect.x + displayRect.width + 10);
            } else {
                label.PlaceAtPixelXCoordOnCompass((displayRect.x -10 ));
            }
        } else {
            
            // Projecting the camera position plus the direction gives the screen x where that
            // direction appears.
            float xScr = cam.WorldToScreenPoint(camTransform.position + label.direction).x;

            // A projection at or left of the screen's left edge while the direction lies to the
            // camera's right is moved to the strip's right edge; the next test mirrors this.
            // Either edge gives an offset of half the strip width, always beyond the bound, so the
            // label is pinned or hidden.
            if (xScr < 0.0001f && Vector3.Dot(camTransform.right, label.direction) > 0) {
                xScr = displayRect.x + displayRect.width;
            }

            if (xScr > Screen.width && Vector3.Dot(camTransform.right, label.direction) < 0) {
                xScr = displayRect.x;
            }
			
            label.PlaceAtPixelXCoordOnCompass(xScr);
        }

        return label.state;
    }

    private int GetRightClampableNeighborIdxFromClampableIdx(int i) {
        // Cardinal neighbour a quarter turn clockwise, wrapping 12 to 0; the wrap resets to 0
        // rather than taking a remainder, so it only holds for multiples of 4.
        int ret = i + 4;
        if (ret >= labels.Length) {
            ret = 0;
        }
        return ret;
    }
    private int GetLeftClampableNeighborIdxFromClampableIdx(int i) {
        // Cardinal neighbour a quarter turn anticlockwise, wrapping 0 to 12.
        int ret = i - 4;
        if (ret < 0) {
            ret = labels.Length - 4;
        }
        return ret;
    }

    private int GetRightNeighborIdx(int i) {
        // Adjacent index with wrap-around: 15 goes to 0.
        int ret = i + 1;
        if (ret >= labels.Length) {
            ret = 0;
        }
        return ret;
    }
    private int GetLeftNeighborIdx(int i) {
        // Adjacent index with wrap-around: 0 goes to 15.
        int ret = i - 1;
        if (ret < 0) {
            ret = labels.Length - 1;
        }
        return ret;
    }

    // Minimizes the number of visible labels. 
    public void PlaceLabels() {
        
        // Every label is placed first, so all states are current before the cardinal rule reads
        // them.
        for (int i = 0; i < labels.Length; i++) {
            Place(labels[i]);
        }

        // Find all labels we want to hide.
        List<int> idxsToHide = new List<int>();

        // A cardinal pinned to an edge stays only when the cardinal a quarter turn towards the
        // screen is also pinned, on either edge. Facing east, N is pinned left and S pinned right,
        // but E is unpinned, so both are hidden. W, behind, is pinned left and its neighbour N is
        // pinned, so W stays as the only edge marker.
        for (int i = 0; i < labels.Length; i += 4) {
            int leftIdx = GetLeftClampableNeighborIdxFromClampableIdx(i);
            int rightIdx = GetRightClampableNeighborIdxFromClampableIdx(i);

            if (labels[i].state == CompassLabelState.LeftClampedDisplay) {
                if (labels[rightIdx].state != CompassLabelState.RightClampedDisplay && labels[rightIdx].state != CompassLabelState.LeftClampedDisplay) {
                    idxsToHide.Add(i);
                }
            } else if (labels[i].state == CompassLabelState.RightClampedDisplay) {
                if (labels[leftIdx].state != CompassLabelState.LeftClampedDisplay && labels[leftIdx].state != CompassLabelState.RightClampedDisplay) {
                    idxsToHide.Add(i);
                }
            }
            
        }

        // Hides run only after every test, because Hide sets Hidden; in the east example W's test
        // must still see N as pinned.
        for (int i = 0; i < idxsToHide.Count; i++) {
            labels[idxsToHide[i]].Hide();
        }

    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stops an animated rotation so it does not fight the drag; only a pointer arriving while
        // no one owns the drag is claimed.
        AbortRotation();

        if (currentPointerId == -4)
            currentPointerId = eventData.pointerId;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerId == currentPointerId)
        {
            // Casts two rays at the same screen height 600, one through the current x and one
            // through the previous x, and measures their signed angle about world up. The camera
            // is turned by the negated angle, so degrees per pixel follow the camera's projection
            // rather than a fixed rate.
            Vector3 dir = cam.ScreenPointToRay(new Vector3(eventData.position.x, 600, 0)).direction;
            Vector3 dirOld = cam.ScreenPointToRay(new Vector3(eventData.position.x - eventData.delta.x, 600, 0)).direction;

            float angle = Vector3.SignedAngle(dirOld, dir, Vector3.up);

            BaseApplication.GetInstance().CameraMgr.RotateCamAround(-angle);

            // Each drag position is also handed to the touch manager's ignore list.
            BaseApplication.GetInstance().TouchMng.AddIgnoredPosition(eventData.position);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Only the pointer that claimed the drag can release it.
        if (eventData.pointerId == currentPointerId)
            currentPointerId = -4;
    }

    public void RotationRequestFromLabel(CompassLabel label)
    {
        Vector3 objectiveDir = label.direction;
        // The current heading is taken as the ray through the strip's horizontal centre at screen
        // height 1080. The angle about world up between it and the label's direction goes to
        // AnimateRotAround along with 0.5.
        Vector3 currentDir = cam.ScreenPointToRay(new Vector3(displayRect.x + displayRect.width / 2, 1080, 0)).direction;

        float angle = Utils.AngleOffAroundAxis(objectiveDir, currentDir, Vector3.up, false);

        BaseApplication.GetInstance().CameraMgr.AnimateRotAround(angle, 0.5f);
    }

    public void AbortRotation()
    {
        BaseApplication.GetInstance().CameraMgr.AbortRotAroundAnimation();
    }

    void Update() {
        // Reapplying the geometry each frame makes edits to the public displayRect visible on the
        // next frame; all labels are then placed against the current camera.
        SetGeometry(displayRect);
        PlaceLabels();
    }

    /// <summary>
    /// North is world +Z and east is +X, so the compass follows Unity's world axes, not the camera.
    /// </summary>
    Vector3 GetNorth() {
        return Vector3.forward;
    }

    Vector3 GetEast() {
        return Vector3.right;
    }

    Vector3 GetWest() {
        return Vector3.left;
    }

    Vector3 GetSouth() {
        return -Vector3.forward;
    }

    /// <summary>
    /// Intercardinals are unnormalized sums of length √2. Place normalizes the flat direction
    /// before its dot tests, and the ticks sum these vectors further.
    /// </summary>
    Vector3 GetNorthEast() {
        return GetNorth() + GetEast();
    }

    Vector3 GetNorthWest() {
        return GetNorth() + GetWest();

    }
    Vector3 GetSouthWest() {
        return GetSouth() + GetWest();
    }
    Vector3 GetSouthEast() {
        return GetSouth() + GetEast();
    }


}
