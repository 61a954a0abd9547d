/*
 * Shows a small popup for a station, pinned to the screen position of its map object. Init
 * destroys the new popup when its node is already open, and the static currentOpen list tracks
 * open nodes until OnClose or OnDestroy removes them. OnOpen grows the width from 0 to 236. Update
 * follows the map object each frame and closes the popup when it drifts too far or the object is
 * hidden, and Close runs OnClose only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class StationPopup : MonoBehaviour, IMenu<StationPopupStyle, StationPopupData>
{
    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsPopup { get { return true; } }
    public bool IsSelected { get; set; }
    public static List<DataNode> currentOpen = new List<DataNode>();
    Style currentStyle;

    Vector2 size;

    private Vector2 delta = new Vector2(-10, 140);
    private Vector3 worldPos;

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        if(currentOpen.Contains(pDesc))
        {
            Destroy(this.gameObject);
            return;
        }
        currentOpen.Add(pDesc);
        RectTr = GetComponent<RectTransform>();
        RectTr.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform); 
        // Parented to the main canvas as its first child, so later siblings draw over it.
        RectTr.transform.SetAsFirstSibling();

        CurrentData = pDesc;
        currentStyle = pStyle;
        cam = BaseApplication.GetInstance().CameraMgr.GetCamera();
        transform.GetComponentInChildren<Text>().text = pDesc.Name;

        size = new Vector2(236, 293);
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

        GameObject PoiObj = pDesc.MapObject.gameObject;

        worldPos = PoiObj.transform.position;

        // The map object's screen point plus delta (10 left, 140 up); it is also kept as startPos
        // for the drift check in Update.
        RectTr.anchoredPosition = startPos = RectTransformUtility.WorldToScreenPoint(cam, worldPos) + this.delta;

        SetInfoLine(StationPopupData.city, "Background/City");
        SetInfoLine(StationPopupData.phone, "Background/Phone");
        SetInfoLine(StationPopupData.mails, "Background/Mail");

        RectTr.Find("Background/ButtonPistes").GetComponent<Button>().onClick.AddListener(OnAllSlopesClicked);
        GetComponent<Button>().onClick.AddListener(Close);

    }

    void OnAllSlopesClicked()
    {
        GameObject.FindObjectOfType<FicheDomaine>().StationClickedFromPopup(CurrentData);
        this.Close();
    }

    void SetInfoLine(StationPopupData data, string gameObjectName)
    {
        // Writes the node's content value for the key into the first Text under the named child.
        transform.Find(gameObjectName).GetComponentInChildren<Text>().text = (string) CurrentData.ContentNode[data.Value];
    }

    public IEnumerator OnOpen()
    {
        UIAnim_ChangeSize anim = new UIAnim_ChangeSize(0.3f, RectTr, size, InterpolationType.Berp, 0.0f, true, true);
        yield return anim.DoAnimation();
    }
    public IEnumerator OnClose()
    {
        UIAnim_ChangeSize anim = new UIAnim_ChangeSize(0.1f, RectTr, new Vector2(0, size.y), InterpolationType.Lerp, 0.0f, true, true);
        yield return anim.DoAnimation();
        currentOpen.Remove(CurrentData);
        try
        {

            Destroy(this.gameObject);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Also removes the node when the object is destroyed without OnClose, so the node can open
    /// again.
    /// </summary>
    void OnDestroy()
    {
        currentOpen.Remove(CurrentData);
    }

    bool close;
    /// <summary>
    /// The close flag makes repeated clicks or Update calls start OnClose only once.
    /// </summary>
    void Close()
    {
        if (close)
            return;
        close = true;
        StartCoroutine(OnClose());
    }

    Camera cam;
    Vector2 startPos;

    void Update()
    {
        if (cam != null)
        {
            RectTr.anchoredPosition = RectTransformUtility.WorldToScreenPoint(cam, worldPos) + this.delta;
            // Closes when the point has moved more than half the screen width from startPos,
            // compared as squares: at 1920 px wide the limit is 960 px, that is 921600.
            if ((startPos - RectTr.anchoredPosition).sqrMagnitude > ((Screen.width * 0.5f) * (Screen.width * 0.5f)) || !CurrentData.MapObject.gameObject.activeSelf)
            { Close(); }
        }
    }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }
}
