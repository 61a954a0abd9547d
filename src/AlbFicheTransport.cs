/*
 * Shows a transport line as a popup panel with its list of stops, and can switch between the
 * line's two directions. Init places the panel, fills its texts and colour, shows the line's
 * children in the 3D view and starts InitStops, which builds one row per stop child. A child that
 * uses this same template is kept in _returnNode as the opposite direction. OnSwitchDirection
 * swaps which direction is shown in 3D, flips _outwardSelected and rebuilds the rows. Select
 * builds a stop's timetable on first use, collapses the other timetables and scrolls to that stop.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class AlbFicheTransport : MonoBehaviour, IMenu<AlbFicheTransportStyle, AlbFicheTransportData>
{
    public Text Name;
    public Text StopsTitle;
    public RectTransform StopListParent;
    public GameObject stopMobPrefab;
    public Button switchDirection;
    public Image background;
    public RectTransform scrollRT;
    public GameObject directionBloc;
    public Text direction;
    public Text Description;
    private Style _currentStyle;
    /// <summary>
    /// Set only by InitStops, when a child uses this same template; it stays null if the line has
    /// no return direction, which is why OnClose checks it.
    /// </summary>
    private DataNode _returnNode;

    public Text DirectionText;
    public Text StopText;

    public RectTransform RectTr
    {
        get;
        set;
    }

    public DataNode CurrentData
    {
        get;
        set;
    }

    public bool IsSelected
    {
        get;
        set;
    }

    public bool IsPopup { get { return true; } }

    public void Init(DataNode desc, Transform parent, Style style)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = desc;
        // The parent passed in is overwritten, so the panel always attaches to the "FullMenu"
        // child of the main canvas.
        parent = BaseApplication.GetInstance().MainCanvas.transform.Find("FullMenu");
        RectTr.SetParent(parent);
        _currentStyle = style;
        Name.text = CurrentData.Name;
        Description.text = CurrentData.ContentNode[AlbFicheTransportData.description.Value].Value;
        // The description is hidden when the content gives no text or only whitespace.
        Description.gameObject.SetActive(!string.IsNullOrWhiteSpace(Description.text));

        background.color = _currentStyle.GetColor(AlbFicheTransportStyle.color);
        DirectionText.text = LanguageManager.GetValue("AlbDirection");
        StopText.text = LanguageManager.GetValue("AlbStop");

        SetDirectionBloc(CurrentData);

        // The panel starts off-screen: secondary elements at x=1920, the rest at x=-560. OnOpen
        // then slides it to 1360 or 0.
        if(BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            RectTr.anchoredPosition = new Vector2(1920f, 0f);
        }
        else
        {
            RectTr.anchoredPosition = new Vector2(-480f-80f, 0f);
        }


        // The switch button stays hidden until InitStops finds a return-direction child.
        switchDirection.gameObject.SetActive(false);
        switchDirection.onClick.AddListener(OnSwitchDirection);
        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children);
        // Rows are filled over several frames, because InitStops yields after each row.
        StartCoroutine(InitStops());
    }

    public IEnumerator OnOpen()
    {
        // This starting value is replaced in both branches below.
        Vector2 rtrPos = new Vector2(-480f - 80f, 0f);
        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            rtrPos = new Vector2(1360, 0f);
        }
        else
        {
            rtrPos = new Vector2(0, 0f);
        }

        UIAnim_GoToPosition lAnim = new UIAnim_GoToPosition(0.2f, RectTr, rtrPos, InterpolationType.Lerp, 0f);
        yield return lAnim.DoAnimation();
    }

    public IEnumerator OnClose()
    {
        // Secondary panels leave to x=2160 and the others to x=-1300. After the slide, stop popups
        // are closed and both directions are hidden in 3D before the panel is destroyed.
        Vector2 rtrPos = new Vector2(-480f - 80f, 0f);
        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            rtrPos = new Vector2(2160f, 0f);
        }
        else
        {
            rtrPos = new Vector2(-1300, 0f);
        }

        UIAnim_GoToPosition lAnim = new UIAnim_GoToPosition(0.2f, RectTr, rtrPos, InterpolationType.Lerp, 0f);
        yield return lAnim.DoAnimation();
        AlbStopPointPopup.CloseAll();
        BaseApplication app = BaseApplication.GetInstance();
        app.Disp3D.HideData(CurrentData.Children);
        app.Disp3D.HideData(CurrentData);
        if (_returnNode != null)
        {
            app.Disp3D.HideData(_returnNode);
            app.Disp3D.HideData(_returnNode.Children);
        }
        try
        {
            Destroy(gameObject);
        }
        catch { }
    }

    /// <summary>
    /// _mobItems maps each stop node to its row. _timeTableByStop holds only stops that have a
    /// non-empty "times" array; each value stays null until Select builds that timetable.
    /// </summary>
    private readonly Dictionary<DataNode, GameObject> _mobItems = new Dictionary<DataNode, GameObject>();
    private readonly Dictionary<DataNode, RectTransform> _timeTableByStop = new Dictionary<DataNode, RectTransform>();

    public IEnumerator InitStops()
    {
        // Rows and timetables from the previous direction are destroyed first. A row that is
        // already gone is only logged.
        foreach (DataNode stop in _mobItems.Keys)
        {
            GameObject mobItem = _mobItems[stop];

            if (mobItem)
            {
                Destroy(mobItem);
            }
            else
            {
                Debug.LogWarning("L’item de mobilité " + stop.Id + " est nul.");
            }
        }

        foreach (DataNode stop in _timeTableByStop.Keys)
        {
            RectTransform timetableRT = _timeTableByStop[stop];
            if (timetableRT)
            {
                Destroy(timetableRT.gameObject);
            }
        }

        // The dictionaries are cleared only after both loops end, because removing keys while
        // enumerating them would throw.
        _timeTableByStop.Clear();
        _mobItems.Clear();

        DataNode data = CurrentData;

        // With _outwardSelected false, the rows come from the return-direction node instead of
        // CurrentData.
        if (!_outwardSelected)
        {
            data = _returnNode;
        }

        BaseApplication app = BaseApplication.GetInstance();
        GameObject stopMob = null;
        for (var index = 0; index < data.Children.Count; index++)
        {
            DataNode dataNode = data.Children[index];

            // A child that uses this panel's own template is the opposite direction. It is not
            // listed as a stop; it is hidden in 3D and kept so the switch button can use it.
            if (dataNode.Behaviour.MainTemplate == "AlbFicheTransport")
            {
                switchDirection.gameObject.SetActive(true);
                _returnNode = dataNode;
                app.Disp3D.HideData(_returnNode, false);
            }
            else
            {
                stopMob = Instantiate(stopMobPrefab, StopListParent);
                stopMob.GetComponentInChildren<Text>().text = dataNode.Name;
                string url = dataNode.Url;
                // Each row navigates to the URL of its own stop, taken when the row is created.
                stopMob.GetComponentInChildren<Button>().onClick.AddListener(() => { app.MenuMgr.NavigateTo(url); });
                stopMob.transform.Find("Image").GetComponent<Image>().color = background.color;
                stopMob.transform.Find("Bottom").GetComponent<Image>().color = background.color;
                Transform top = stopMob.transform.Find("Top");
                top.GetComponent<Image>().color = background.color;
                // index counts every child, including a return-direction child. The top connector
                // is hidden only when child 0 is a stop.
                top.gameObject.SetActive(index != 0);
                JSONNode mobTimes = dataNode.ContentNode["times"];

                // A null placeholder marks the stop as having a timetable. Select builds it the
                // first time the stop is selected.
                if (mobTimes != null && mobTimes.Count > 0)
                {
                    _timeTableByStop.Add(dataNode, null);
                }

                _mobItems.Add(dataNode, stopMob);
                // Yielding here lets OnSwitchDirection's StopAllCoroutines cancel a list that is
                // only half built.
                yield return null;
            }
        }

        // stopMob holds the last row created. Hiding its bottom connector makes the line end at
        // the final stop.
        if (stopMob != null)
        {
            stopMob.transform.Find("Bottom").gameObject.SetActive(false);
        }

        // The stops title is shown only when at least one stop row exists.
        StopsTitle.gameObject.SetActive(_mobItems.Count > 0);
    }

    /// <summary>
    /// Builds the timetable from "times". Each entry has an hour and a minutes array, giving one
    /// hour line and one two-digit cell per minute (7 becomes "07"). The template lines are cloned
    /// and then destroyed. The block starts at height 0, sits right after its stop's row, and
    /// Select gives it its real height.
    /// </summary>
    private RectTransform CreateTimeTable(DataNode node)
    {
        JSONNode timetable = node.ContentNode["times"];
        GameObject timetableGO =
            Instantiate(Resources.Load<GameObject>("AlbTimetable"), StopListParent);
        GameObject hourLineTemplate = timetableGO.transform.Find("VerticalLayout/HourLine").gameObject;

        for (int i = 0; i < timetable.Count; ++i)
        {
            GameObject hourLine = Instantiate(hourLineTemplate, hourLineTemplate.transform.parent);
            // For example, an hour of 8 displays as "8h".
            hourLine.transform.Find("Hour").GetComponent<Text>().text = timetable[i]["hour"] + "h";
            GameObject minuteGO = hourLine.transform.Find("MinutesGrid/Minute").gameObject;
            for (int j = 0; j < timetable[i]["minutes"].Count; ++j)
            {
                Instantiate(minuteGO, minuteGO.transform.parent).GetComponent<Text>().text =
                    timetable[i]["minutes"][j].AsInt.ToString("00");
            }

            // Each hour line carries its own copy of the minute template, so that copy is removed
            // once its clones exist.
            Destroy(minuteGO);
        }

        ((RectTransform)timetableGO.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);
        timetableGO.transform.Find("Line").GetComponent<Image>().color = _currentStyle.GetColor(FicheTransport_MobilityStyle.color);
        timetableGO.GetComponentInChildren<VerticalLayoutGroup>().SetLayoutVertical();
        Destroy(hourLineTemplate);

        if (timetableGO != null)
        {
            timetableGO.GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        }

        if (_mobItems.ContainsKey(node) && _mobItems[node] != null)
        {
            // Placing the timetable at the row's sibling index + 1 puts it directly under its stop
            // in the list.
            timetableGO.transform.SetSiblingIndex(_mobItems[node].transform.GetSiblingIndex() + 1);
        }

        return timetableGO.transform as RectTransform;
    }

    /// <summary>
    /// true shows the stops of CurrentData; false shows the stops of _returnNode.
    /// </summary>
    private bool _outwardSelected = true;

    private void OnSwitchDirection()
    {
        // Stops an InitStops that is still running, so two rebuilds can't add rows to the same
        // list.
        StopAllCoroutines();
        BaseApplication app = BaseApplication.GetInstance();
        AlbStopPointPopup.CloseAll();

        // The 3D swap reads the flag before it is flipped. InitStops and SetDirectionBloc below
        // read it after the flip.
        if (_outwardSelected)
        {
            app.Disp3D.HideData(CurrentData, false);
            app.Disp3D.HideData(CurrentData.Children);
            app.Disp3D.ShowData(_returnNode, false, false);
            app.Disp3D.ShowData(_returnNode.Children);
        }
        else
        {
            app.Disp3D.ShowData(CurrentData, false, false);
            app.Disp3D.ShowData(CurrentData.Children);
            app.Disp3D.HideData(_returnNode, false);
            app.Disp3D.HideData(_returnNode.Children);
        }

        _outwardSelected = !_outwardSelected;

        StartCoroutine(InitStops());
        DataNode directionNode = CurrentData;

        if (!_outwardSelected)
        {
            directionNode = _returnNode;
        }

        SetDirectionBloc(directionNode);
    }

    /// <summary>
    /// When the node has direction text, the direction block is shown and the scroll area's top
    /// edge moves to -120 to make room. Otherwise the edge sits at -70.
    /// </summary>
    private void SetDirectionBloc(DataNode node)
    {
        if (node.ContentNode != null && !string.IsNullOrEmpty(node.ContentNode[AlbFicheTransportData.direction.Value]))
        {
            direction.text = node.ContentNode[AlbFicheTransportData.direction.Value];
            directionBloc.SetActive(true);
            this.scrollRT.offsetMax = new Vector2(0, -120f);
        }
        else
        {
            directionBloc.SetActive(false);
            this.scrollRT.offsetMax = new Vector2(0, -70f);
        }
    }

    /// <summary>
    /// Does nothing for stops without times. The selected stop's timetable takes the height of its
    /// "VerticalLayout", rounded up (312.4 becomes 313); every other built timetable collapses to
    /// 0. Selecting the same stop again keeps it open.
    /// </summary>
    public void Select(DataNode node)
    {
        if (!_timeTableByStop.ContainsKey(node))
        {
            return;
        }

        if (_timeTableByStop[node] == null)
        {
            _timeTableByStop[node] = CreateTimeTable(node);
        }

        foreach (DataNode stop in _timeTableByStop.Keys)
        {
            int height = 0;
            if (stop == node)
            {
                height = Mathf.CeilToInt(((RectTransform)_timeTableByStop[node].Find("VerticalLayout")).rect.height);
            }

            if (_timeTableByStop[stop] != null)
            {
                // Only timetables whose height changes are resized and have their content fitters
                // refreshed.
                if (_timeTableByStop[stop].rect.height != height)
                {
                    _timeTableByStop[stop].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                    _timeTableByStop[stop].GetComponent<ContentFitterRefresh>().RefreshContentFitters();
                }
            }
        }

        // The list and its parent are rebuilt at once, so SnapTo reads positions that include the
        // resized timetables.
        StopListParent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
        LayoutRebuilder.ForceRebuildLayoutImmediate(StopListParent);
        StopListParent.parent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
        LayoutRebuilder.ForceRebuildLayoutImmediate(StopListParent.parent as RectTransform);
        if (_mobItems.ContainsKey(node))
        {
            SnapTo(_mobItems[node].transform as RectTransform);
        }
    }

    /// <summary>
    /// Sets the content's anchored position to the gap between the content origin and the target,
    /// measured in scrollRT's local space. This brings the target to the top of the view, with x
    /// pinned to 0 and a 10-unit offset. ForceUpdateCanvases runs first so the positions are
    /// current.
    /// </summary>
    public void SnapTo(RectTransform target)
    {
        Canvas.ForceUpdateCanvases();
        RectTransform parent = StopListParent.parent as RectTransform;
        Vector2 parentBeginAnchoredPosition =
            (Vector2)scrollRT.transform.InverseTransformPoint(parent.position) -
            (Vector2)scrollRT.transform.InverseTransformPoint(target.position);
        parentBeginAnchoredPosition.x = 0f;
        parentBeginAnchoredPosition.y -= 10f;
        parent.anchoredPosition = parentBeginAnchoredPosition;
    }

    /// <summary>
    /// Left empty: an open timetable stays open until another stop is selected.
    /// </summary>
    public void Deselect(DataNode node)
    {
    }
}
