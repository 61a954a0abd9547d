/*
 * Shows a small name label on the canvas that follows a stop point's world position, with at most
 * one label per DataNode. The static lists record open nodes and instances so that duplicates are
 * refused and CloseAll can close them all. Init sizes the label to its text and starts its mask at
 * zero width. OnOpen then grows the mask, Update keeps it pinned to its screen point, and Close
 * shrinks it, unregisters it and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbStopPointPopupStyle : InfosEnum
{
    public static AlbStopPointPopupStyle Color = new AlbStopPointPopupStyle("AlbStopPointPopup_Color", InfosType.Color, "Couleur de la bordure de la popup");
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbStopPointPopup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public AlbStopPointPopupStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
}

public class AlbStopPointPopupData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "AlbStopPointPopup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public AlbStopPointPopupData(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
}

public class AlbStopPointPopup : MonoBehaviour, IMenu<AlbStopPointPopupStyle, AlbStopPointPopupData>
{
    /// <summary>
    /// Shared by every popup. OnClose removes entries only after its shrink animation ends.
    /// </summary>
    public static List<DataNode> currentOpen = new List<DataNode>();
    public static List<AlbStopPointPopup> openPopup = new List<AlbStopPointPopup>();

    private Style _currentStyle;
    private Vector2 _size;
    private Vector2 _delta;
    private Vector3 _worldPos;
    private Camera _cam;

    private RectTransform Mask;

    /// <summary>
    /// Each Close starts its own coroutine. The list is emptied at once, while each OnClose later
    /// removes its node from currentOpen.
    /// </summary>
    public static void CloseAll()
    {
        for (int i = 0; i < openPopup.Count; ++i)
        {
            openPopup[i].Close();
        }
        openPopup.Clear();
    }

    public RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsPopup { get { return true; } }

    public bool IsSelected { get; set; }

    public void Init(DataNode desc, Transform parent, Style style)
    {
        // A second popup for a node that is already open destroys itself before registering or
        // setting _cam. Update skips it because _cam stays null.
        if(currentOpen.Contains(desc))
        {
            Destroy(this.gameObject);
            return;
        }

        openPopup.Add(this);

        currentOpen.Add(desc);
        RectTr = GetComponent<RectTransform>();
        RectTr.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        // Placed as the first child of the main canvas, so it draws beneath the canvas's other UI.
        RectTr.SetAsFirstSibling();

        this.CurrentData = desc;

        Mask = RectTr.GetChild(0).GetComponent<RectTransform>();

        _currentStyle = style;
        _cam = BaseApplication.GetInstance().CameraMgr.GetCamera();

        Mask.Find("Background/Border").GetComponent<Image>().color = _currentStyle.GetColor(AlbStopPointPopupStyle.Color);

        Text text = GetComponentInChildren<Text>();
        text.text = desc.Name;

        // The text's preferred width is rounded up and given 20 of padding. For example, 73.4
        // becomes 74 + 20 = 94, which makes the size 94x30 and leaves 74 for the text.
        int width = Mathf.CeilToInt(new TextGenerator().GetPreferredWidth(desc.Name, text.GetGenerationSettings(new Vector2(30, 30)))) + 20;
        _size = new Vector2(width, 30);
        // Offsets the label 15 left and 15 up from the projected point.
        _delta = new Vector2(-15, 15);

        // The mask starts at zero width, so OnOpen animates it out to the full _size.
        Mask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
        Mask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _size.y);

        text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _size.x - 20);
        text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _size.y);

        _worldPos = desc.MapObject.gameObject.transform.position;

        RectTr.anchoredPosition = RectTransformUtility.WorldToScreenPoint(_cam, _worldPos) + _delta;
        GetComponentInChildren<Button>().onClick.AddListener(Close);
    }

    public IEnumerator OnOpen()
    {
        UIAnim_ChangeSize anim = new UIAnim_ChangeSize(0.3f, Mask, _size, InterpolationType.Berp);
        yield return anim.DoAnimation();
    }

    public IEnumerator OnClose()
    {
        UIAnim_ChangeSize anim = new UIAnim_ChangeSize(0.1f, Mask, new Vector2(0, _size.y));
        yield return anim.DoAnimation();

        currentOpen.Remove(CurrentData);
        openPopup.Remove(this);
        try
        {
            Destroy(gameObject);
        }
        catch { }
    }

    private bool _close;
    /// <summary>
    /// The flag makes repeated calls, from the button or from CloseAll, notify the menu manager and
    /// start the shrink only once.
    /// </summary>
    private void Close()
    {
        if (_close)
            return;

        BrirelioMenuManager.MenuCloseWithoutNavigation(this);
        _close = true;

        StartCoroutine(OnClose());
    }

    /// <summary>
    /// Re-projects the fixed world position every frame, so the label follows camera moves.
    /// </summary>
    private void Update()
    {
        if(_cam != null)
            RectTr.anchoredPosition = RectTransformUtility.WorldToScreenPoint(_cam, _worldPos) + _delta;
    }

    /// <summary>
    /// Selection has no effect on this popup.
    /// </summary>
    public void Select(DataNode node)
    {
    }

    public void Deselect(DataNode node)
    {
    }
}
