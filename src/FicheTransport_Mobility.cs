/*
 * Shows a transport line's panel: name, description, direction label and a vertical list of stop
 * items built from the data node's children, all tinted with the style color. Init fills the
 * header and starts the InitStops coroutine, which treats a child whose main template is
 * FicheTransport_Mobility as the return direction, stores it in returnNode and reveals the switch
 * button. OnSwitchDirection flips outwardSelected, swaps which nodes the 3D display shows under
 * the "mobility" tag, and rebuilds the list from the chosen node. Select builds a stop's timetable
 * on first use, expands it while collapsing the others, and scrolls its stop into view.
 */
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;


public class FicheTransport_Mobility : MonoBehaviour, IMenu<FicheTransport_MobilityStyle, FicheTransport_MobilityData>
{
    public RectTransform RectTr { get; set; }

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

    protected Style currentStyle;
    protected DataNode returnNode;

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }

    protected bool outwardSelected = true;

    /// <summary>
    /// Stop node to its instantiated list item; filled by InitStops, read by CreateTimeTable for
    /// placement and by Select for scrolling.
    /// </summary>
    protected Dictionary<DataNode, GameObject> _mobItems = new Dictionary<DataNode, GameObject>();
    /// <summary>
    /// Only stops with a non-empty "times" array get a key here; the value stays null until Select
    /// first builds that stop's timetable.
    /// </summary>
    protected Dictionary<DataNode, RectTransform> _timeTableByStop = new Dictionary<DataNode, RectTransform>();

    /// <summary>
    /// RectTr is fetched before SetParent uses it; switchDirection starts hidden and only InitStops
    /// reveals it, once it finds a return-direction child.
    /// </summary>
    public virtual void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);
        currentStyle = pStyle;

        Name.text = CurrentData.Name;
        Description.text = CurrentData.ContentNode[FicheTransport_MobilityData.description.Value].Value;

        // Hides the description row when the content value is empty or only whitespace.
        Description.gameObject.SetActive(!string.IsNullOrWhiteSpace(Description.text));

        background.color = currentStyle.GetColor(FicheTransport_MobilityStyle.color);

        SetDirectionBloc(CurrentData);

        switchDirection.gameObject.SetActive(false);

        switchDirection.onClick.AddListener(OnSwitchDirection);

        // Children are shown under the "mobility" tag, the same tag OnSwitchDirection uses to hide
        // and show each direction.
        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children, "mobility");

        StartCoroutine(InitStops());
    }

    /// <summary>
    /// Destroys the items of any previous build, then walks the children of the current direction's
    /// node, creating one item per stop and yielding one frame after each.
    /// </summary>
    public virtual IEnumerator InitStops()
    {
        #region Cleaning

        foreach (DataNode key in _mobItems.Keys)
        {
            GameObject mobItem = _mobItems[key];

            //Cette nullité est normale
            if (mobItem)
            {
                Destroy(mobItem);
            }
            else
            {
                Debug.LogWarning("L’item de mobilité " + key.Id + " est nul.");
            }
        }

        foreach (DataNode stop in _timeTableByStop.Keys)
        {
            RectTransform timeTable = _timeTableByStop[stop];
            //Cette nullité est normale
            if (timeTable)
            {
                Destroy(timeTable.gameObject);
            }
        }

        // Both dictionaries are cleared only after both loops, since changing a dictionary while
        // enumerating it throws.
        _timeTableByStop.Clear();
        _mobItems.Clear();

        #endregion

        // returnNode is only set while scanning the outward node's children, so the return branch
        // depends on an earlier outward pass.
        DataNode data = CurrentData;
        
        if (!outwardSelected)
        {
            data = returnNode;
        }

        //On dégresse pour que le dernier stop n’affiche pas le carré du bas
        int decal = data.Children.Count - 1;

        GameObject stopMob = null;
        
        for (int i = 0; i < data.Children.Count; i++)
        {
            // Exact template match; a matching child gets no list item, becomes returnNode and is
            // hidden on the 3D display.
            if (data.Children[i].Behaviour.MainTemplate == "FicheTransport_Mobility")
            {
                switchDirection.gameObject.SetActive(true);
                returnNode = data.Children[i];
                BaseApplication.GetInstance().Disp3D.HideData(returnNode, false);
                decal--;

            }
            else
            {
                //Création de l’item du terminus/stop
                stopMob = Instantiate(stopMobPrefab, StopListParent);
                stopMob.GetComponentInChildren<Text>().text = data.Children[i].Name;

                // Copied to a local so each delegate captures its own stop's URL rather than the
                // shared loop index.
                string url = data.Children[i].Url;

                stopMob.GetComponentInChildren<Button>().onClick.AddListener(delegate
                    {
                        BaseApplication.GetInstance().MenuMgr.NavigateTo(url);
                    }
                );

                stopMob.transform.Find("Image").GetComponent<Image>().color = background.color;
                stopMob.transform.Find("Bottom").GetComponent<Image>().color = background.color;
                stopMob.transform.Find("Top").GetComponent<Image>().color = background.color;

                // Keyed on the child index, not the item count: for stops at indexes 0, 1 and 2,
                // only items 1 and 2 show the top connector.
                stopMob.transform.Find("Top").gameObject.SetActive(i != 0);

                JSONNode times = data.Children[i].ContentNode["times"];

                // Stops without times get no key, so Select returns early for them.
                if (times != null && times.Count > 0)
                {
                    _timeTableByStop.Add(data.Children[i], null);
                }

                _mobItems.Add(data.Children[i], stopMob);

                yield return null;
            }
        }

        //Cache le carré du bas du dernier stop
        if (stopMob != null)
        {
            // stopMob still holds the last item created in the loop, so only the final stop loses
            // its bottom connector.
            stopMob.transform.Find("Bottom").gameObject.SetActive(false);
        }

        // The stops title is hidden when the node has no stop children.
        StopsTitle.gameObject.SetActive(_mobItems.Count > 0);
    }


    /// <summary>
    /// Each "times" entry has an "hour" and a "minutes" array; the template hour row is cloned per
    /// hour and its template minute per minute, e.g. {hour: 7, minutes: [5, 30]} gives a row "7h"
    /// with "05" and "30".
    /// </summary>
    protected RectTransform CreateTimeTable(DataNode pNode)
    {
        JSONNode times = pNode.ContentNode["times"];
        GameObject timeTable = null;

        timeTable = Instantiate(Resources.Load<GameObject>("AlbTimetable"), StopListParent);

        GameObject hourLine = timeTable.transform.Find("VerticalLayout/HourLine").gameObject;

        for (int i = 0; i < times.Count; i++)
        {
            JSONNode tmpHour = times[i];
            JSONNode hour = tmpHour["hour"];
            JSONNode minutes = tmpHour["minutes"];

            // Entries whose hour is -1 produce no row.
            if (hour != -1)
            {
                GameObject newHour = Instantiate(hourLine, hourLine.transform.parent);

                newHour.transform.Find("Hour").GetComponent<Text>().text = hour + "h";
                GameObject Minute = newHour.transform.Find("MinutesGrid/Minute").gameObject;

                for (int j = 0; j < minutes.Count; j++)
                {
                    GameObject newMinute = Instantiate(Minute, Minute.transform.parent);
                    // The "00" format pads single digits, so 5 becomes "05".
                    newMinute.GetComponent<Text>().text = minutes[j].AsInt.ToString("00");
                }

                // Only the clone's template minute is removed; the one inside hourLine remains, so
                // later rows cloned from it still have a template to copy.
                Destroy(Minute);
            }
        }

        ((RectTransform)timeTable.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);

        timeTable.transform.Find("Line").GetComponent<Image>().color = currentStyle.GetColor(FicheTransport_MobilityStyle.color);

        timeTable.transform.GetComponentInChildren<VerticalLayoutGroup>().SetLayoutVertical();

        // The template row is destroyed last because every hour row was cloned from it.
        Destroy(hourLine);

        if (timeTable != null)
        {
            timeTable.GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        }

        if (_mobItems.ContainsKey(pNode) && _mobItems[pNode] != null)
        {
            // Placed right after its stop's item among StopListParent's children, so the timetable
            // appears directly under that stop.
            timeTable.transform.SetSiblingIndex(_mobItems[pNode].transform.GetSiblingIndex() + 1);
        }

        return timeTable.transform as RectTransform;
    }

    /// <summary>
    /// Stopping coroutines first keeps an unfinished InitStops from adding items while the rebuild
    /// runs; the 3D swap reads the old flag, then the flag flips so InitStops and SetDirectionBloc
    /// use the new direction.
    /// </summary>
    protected void OnSwitchDirection()
    {
        StopAllCoroutines();

        BaseApplication instance = BaseApplication.GetInstance();
        AlbStopPointPopup.CloseAll();

        if (outwardSelected)
        {
            instance.Disp3D.HideData(CurrentData, false, "mobility");
            instance.Disp3D.HideData(CurrentData.Children, "mobility");
            // The switch button is only visible once InitStops has set returnNode.
            instance.Disp3D.ShowData(returnNode, false, false, "mobility");
            instance.Disp3D.ShowData(returnNode.Children, "mobility");
        }
        else
        {
            instance.Disp3D.ShowData(CurrentData, false, false, "mobility");
            instance.Disp3D.ShowData(CurrentData.Children, "mobility");
            instance.Disp3D.HideData(returnNode, false, "mobility");
            instance.Disp3D.HideData(returnNode.Children, "mobility");
        }

        outwardSelected = !outwardSelected;
        StartCoroutine(InitStops());

        DataNode node = CurrentData;

        if (!outwardSelected)
        {
            node = returnNode;
        }

        SetDirectionBloc(node);
    }

    /// <summary>
    /// Shows the direction text when the content node has a non-empty direction value, otherwise
    /// hides the block.
    /// </summary>
    protected virtual void SetDirectionBloc(DataNode node)
    {
        if (node.ContentNode != null && !string.IsNullOrEmpty(node.ContentNode[FicheTransport_MobilityData.direction.Value]))
        {
            direction.text = node.ContentNode[FicheTransport_MobilityData.direction.Value];
            directionBloc.SetActive(true);

			scrollRT.offsetMax = new Vector2(0f, -120f);
        }
        else
        {
            directionBloc.SetActive(false);

			scrollRT.offsetMax = new Vector2(0f, -120f);
        }
    }

    /// <summary>
    /// Stretches the panel to its parent with a width of 500, refreshes its content fitters, then
    /// moves it to the origin in a near-instant animation.
    /// </summary>
    public virtual IEnumerator OnOpen()
    {
        RectTr.offsetMax = Vector2.zero;
        RectTr.offsetMin = Vector2.zero;
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500);

        // Any exception from the refresh, such as a missing component, is swallowed so the opening
        // animation still runs.
        try
        {
            GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        }

        catch
        {

        }

        Vector3 pos = new Vector2(0, 0);
        UIAnim_GoToPosition anim = new UIAnim_GoToPosition(0.001f, RectTr, pos, InterpolationType.Lerp, 0);

        yield return anim.DoAnimation();
    }

    public bool IsPopup
    {
        get { return false; }
    }

    /// <summary>
    /// Slides the panel to x -480, or to x 1920 for a secondary element, after hiding both
    /// directions on the 3D display and closing stop popups, then destroys it.
    /// </summary>
    public IEnumerator OnClose()
    {
        Vector2 pos = new Vector2(-480, 0);

        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            pos = new Vector2(1920, 0);
        }

        BaseApplication.GetInstance().Disp3D.HideData(CurrentData.Children);

        if (returnNode != null)
        {
            BaseApplication.GetInstance().Disp3D.HideData(returnNode, false);
            BaseApplication.GetInstance().Disp3D.HideData(returnNode.Children);
        }

        AlbStopPointPopup.CloseAll();

        UIAnim_GoToPosition anim = new UIAnim_GoToPosition(0.15f, RectTr, pos, InterpolationType.Lerp, 0);
        yield return anim.DoAnimation();

        try
        {
            Destroy(gameObject);
        }

        catch
        {

        }
    }

    /// <summary>
    /// Expands the timetable of pNode and collapses all others, then rebuilds layouts and scrolls
    /// to the stop item.
    /// </summary>
    public void Select(DataNode pNode)
    {
        //On charge l’horaire associé au mob sélectionné

        if (!_timeTableByStop.ContainsKey(pNode))
        {
            return;
        }

        if (_timeTableByStop[pNode] == null)
        {
            _timeTableByStop[pNode] = CreateTimeTable(pNode);
        }

        foreach (DataNode key in _timeTableByStop.Keys)
        {
            //0 pour éviter que la indépendamment de la largeur, la longueur de l’horaire ne change
            int size = 0;

            //On change l’horaire sélectionnée pour prendre toute sa hauteur
            if (key == pNode)
            {
                // The selected timetable takes its inner layout's height rounded up, e.g. 312.4
                // becomes 313; every other one stays at 0.
                size = Mathf.CeilToInt(((RectTransform)_timeTableByStop[pNode].Find("VerticalLayout")).rect.height);
            }

            //On ferme les timetables qui ne sont pas sélectionnées
            if (_timeTableByStop[key] != null)
            {
                // Resizes and refreshes only when the height differs, so unchanged timetables are
                // left alone.
                if (_timeTableByStop[key].rect.height != size)
                {
                    _timeTableByStop[key].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
                    _timeTableByStop[key].GetComponent<ContentFitterRefresh>().RefreshContentFitters();

                }
            }
        }

        // The list is rebuilt before its parent so the content size is current when SnapTo
        // measures positions.
        StopListParent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
        LayoutRebuilder.ForceRebuildLayoutImmediate(StopListParent);

        StopListParent.parent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();
        LayoutRebuilder.ForceRebuildLayoutImmediate(StopListParent.parent as RectTransform);

        if (_mobItems.ContainsKey(pNode))
        {
            SnapTo(_mobItems[pNode].transform as RectTransform);
        }

        try
        {
            GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        }

        catch
        {

        }
    }

    /// <summary>
    /// Forces a canvas update so positions reflect the layout just rebuilt, then moves the content
    /// so the target lines up with the viewport, shifted 10 units on y; x is zeroed so only
    /// vertical scrolling happens.
    /// </summary>
    public void SnapTo(RectTransform target)
    {
        Canvas.ForceUpdateCanvases();

        RectTransform content = StopListParent.parent as RectTransform;
        RectTransform viewport = scrollRT;

        Vector2 pos = (Vector2)viewport.transform.InverseTransformPoint(content.position) - (Vector2)viewport.transform.InverseTransformPoint(target.position);
        pos.x = 0;
        pos.y -= 10f;
        content.anchoredPosition = pos;
    }

    public void Deselect(DataNode pNode) { }
}
