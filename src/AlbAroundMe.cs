/*
 * Builds an "around me" panel for the current data node. It reads the node's list of menus to show
 * on the map, gathers those nodes and their children, keeps only point POIs within a configured
 * distance of the you-are-here position, shows them in 3D, and creates one list item per node in
 * either a menu grid or a fiche grid. In parallel it asks the InstantSystem module for next
 * departures and builds stop, line and time rows by cloning a hidden template, with a retry button
 * when nothing comes back. Init must run first: it places the panel off-screen and starts both
 * coroutines. OnOpen slides the panel in, OnClose slides it out, hides the 3D POIs and destroys
 * it, and Select/Deselect forward to the item created for a node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Cette classe permet de cr�er une liste d'items automatiquement � partir d'une liste de description
/// </summary>
public class AlbAroundMe : BaseListBehavior, IMenu<AlbAroundMeStyle, AlbAroundMeData>
{
    public Text titleTxt;
    public GameObject StopTimeRef;
    public GameObject InfosMenu;

    public GameObject WaitPart;
    public GameObject LoadingWait;
    public Button Retry;
    public Text StateInfo;

    public GridLayoutGroup gridItemsFiche;
    public GridLayoutGroup gridItemsMenus;
    public ScrollRect gridItemsScroll;

    /// <summary>
    /// Maps each displayed node to the item created for it. It is filled only in CreateAllItems, is
    /// used there to detect a node listed twice, and is the lookup Select and Deselect rely on.
    /// </summary>
    protected Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>> mCurrentItemsByData = new Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>>();
    /// <summary>
    /// Nodes kept after the distance filter. The same list is shown in 3D in CreateAllItems and
    /// hidden again in OnClose.
    /// </summary>
    private List<DataNode> secondaryPOIs = new List<DataNode>();

    #region IMenu
    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    /// <summary>
    /// These counters are reset at the start of CreateAllItems, and each created item adds one to
    /// totalItems and one to either totalMenuItem or totalFicheItem.
    /// </summary>
    private int totalItems;
    private int totalMenuItem;
    private int totalFicheItem;
    private Style currentStyle;
    /// <summary>
    /// The node last selected through Select. Deselect clears it, so at most one node is tracked at
    /// a time.
    /// </summary>
    private DataNode currentSelected = null;

    public bool IsSelected { get; set; }
    public bool IsPopup { get { return false; } }

    /// <summary>
    /// Create the list of items
    /// </summary>
    /// <param name="pDesc"></param>
    /// <param name="pParent"></param>
    /// <param name="pStyle"></param>
    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        this.RectTr = this.GetComponent<RectTransform>();
        this.CurrentData = pDesc;
        this.RectTr.SetParent(pParent);
        currentStyle = pStyle;

        Retry.gameObject.SetActive(false);

        StopTimeRef.gameObject.SetActive(false);

        Retry.onClick.AddListener(OnRetryClick);

        SetLanguage();

        // The panel starts one screen width (1440) off to one side. For example, with side index 0
        // and a current URL that contains this node's URL, x = +1440; on side 0 without a match, x
        // = -1440. The other side mirrors this.
        bool isOnScreen = BaseApplication.GetInstance().MenuMgr.CurrentUrl.Contains(CurrentData.Url);
        float targetPosition = 1440;
        if (BrirelioMenuManager.GetSideIndex(CurrentData) == 0)
        {
            targetPosition = isOnScreen ? targetPosition : -targetPosition;
        }
        else
        {
            targetPosition = isOnScreen ? -targetPosition : targetPosition;
        }
        RectTr.anchoredPosition = new Vector2(targetPosition, 0);
        RectTr.localScale = Vector3.one;

        // Items are created in a coroutine, so Init returns before any item exists.
        StartCoroutine(CreateAllItems());

        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children);

            InstantSystemModule isModule;
            // The departures request and the info menu are used only when an InstantSystemModule
            // exists. InfosMenu is moved under the canvas "FullMenu", outside this panel, which is
            // why OnClose destroys it separately.
            if (BaseApplication.GetModule(out isModule))
            {
                StartCoroutine(isModule.GetDeparturesInfos(CurrentData, OnDepartureComputed));
                InfosMenu.SetActive(true);
                InfosMenu.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform.Find("FullMenu"));
                (InfosMenu.transform as RectTransform).anchoredPosition = Vector2.zero;
            }

        Retry.GetComponent<Image>().color = currentStyle.GetColor(AlbMenuItemStyle.BackgroundColor);
        StopTimeRef.transform.Find("StopNameBg").GetComponent<Image>().color = currentStyle.GetColor(AlbMenuItemStyle.BackgroundColor);
        LoadingWait.GetComponent<Image>().color = currentStyle.GetColor(AlbMenuItemStyle.BackgroundColor);
        titleTxt.GetComponentInParent<Image>().color = currentStyle.GetColor(AlbMenuItemStyle.BackgroundColor);
    }

    /// <summary>
    /// Puts the wait part back into its loading state and sends the departures request again. The
    /// same OnDepartureComputed handler builds the rows.
    /// </summary>
    void OnRetryClick()
    {
        InstantSystemModule isModule;
        if (BaseApplication.GetModule(out isModule))
        {
            Retry.gameObject.SetActive(false);
            LoadingWait.gameObject.SetActive(true);
            StateInfo.text = LanguageManager.GetValue("AlbLoadingDepartures");
            StartCoroutine(isModule.GetDeparturesInfos(CurrentData, OnDepartureComputed));
        }
    }

    /// <summary>
    /// For each stop that has at least one line, this clones StopTimeRef, removes the clone's own
    /// "Line info" child, and adds one copy of the template's "Line info" for each line and
    /// direction pair. display counts the stops that were shown.
    /// </summary>
    void OnDepartureComputed(List<InstantSystemModule.DepartureInfos> departures)
    {
        Debug.Log("Compute departure");
        // The line template is taken from the original StopTimeRef, because each clone's copy of
        // it is destroyed below.
        GameObject lineInfoRef = StopTimeRef.transform.Find("Line info").gameObject;
        int display = 0;
        for (int i = 0; i < departures.Count; i++)
        {
            // Stops with no line are skipped and are not counted in display.
            if (departures[i].departureByLine.Count == 0)
                continue;

            display++;
            GameObject stopInfoObj = GameObject.Instantiate(StopTimeRef, StopTimeRef.transform.parent);
            stopInfoObj.SetActive(true);
            stopInfoObj.transform.Find("StopNameBg").GetComponentInChildren<Text>().text = departures[i].StopName;
            GameObject.Destroy(stopInfoObj.transform.Find("Line info").gameObject);

            foreach (KeyValuePair<InstantSystemModule.DepartureInfos.LineDir, List<DateTime>> dep in departures[i].departureByLine)
            {
                GameObject lineInfoObj = GameObject.Instantiate(lineInfoRef, stopInfoObj.transform);
                lineInfoObj.transform.Find("LineName").GetComponent<Text>().text = dep.Key.LineName;
                lineInfoObj.transform.Find("DirectionArrow/Direction").GetComponent<Text>().text = dep.Key.directionDisplay;

                lineInfoObj.transform.Find("LineNumber").GetComponent<Image>().color = dep.Key.lineColor;
                lineInfoObj.transform.Find("LineNumber/Image").GetComponent<Image>().color = dep.Key.lineColor;
                lineInfoObj.transform.Find("LineNumber").GetComponentInChildren<Text>().color = dep.Key.textColor;
                lineInfoObj.transform.Find("LineNumber").GetComponentInChildren<Text>().text = dep.Key.LineNumber;

                // The times background uses the line color at 10% opacity.
                Color c = dep.Key.lineColor;
                c.a = 0.1f;
                lineInfoObj.transform.Find("Times").GetComponent<Image>().color = c;

                Text[] timesText = lineInfoObj.transform.Find("Times").GetComponentsInChildren<Text>();
                // At most five departure times are written per line, in 24-hour "HH:mm" form, for
                // example 14:05.
                for (int t = 0; t < dep.Value.Count && t < 5; t++)
                {
                    timesText[t].text = dep.Value[t].ToString("HH:mm");
                }
            }
        }
        Debug.Log("display : " + display.ToString());
        // When at least one stop is shown, the template and the wait part go away. Otherwise the
        // loading indicator is swapped for the retry button and an error text.
        if (display > 0)
        {
            GameObject.Destroy(StopTimeRef);
            WaitPart.gameObject.SetActive(false);
        }
        else
        {
            Retry.gameObject.SetActive(true);
            LoadingWait.gameObject.SetActive(false);
            StateInfo.text = LanguageManager.GetValue("AlbDeparturesError");
        }
    }

    /// <summary>
    /// Create all items of the list using the view given
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator CreateAllItems()
    {
        // All counters and the item map are reset so that a new run starts from an empty state.
        totalItems = 0;
        totalFicheItem = 0;
        totalMenuItem = 0;
        mCurrentItemsByData.Clear();

        // jMenus is read as an array of node identifiers (each entry is cast to string for
        // GetNode). When it is missing or empty, the coroutine ends without creating items or
        // sizing the grids.
        JSONNode jMenus = CurrentData.ModulesNode[ModulesInfos.menusToDisplayOnMap.Value];

        if (jMenus == null)
        {
            yield break;
        }
        else if (jMenus.Count == 0)
        {
            yield break;
        }

        // The configured distance is multiplied by the coordinate system scale so it can be
        // compared in world units. For example, 500 × 2 gives 1000.
        float distanceMax = Config.Other.AroundMeDistance * BaseApplication.GetInstance().CoordSystem.Scale;
        YouAreHerePOI yahp;
        BaseApplication.GetModule(out yahp);
        Vector3 yaPos = yahp.WorldCoordinates;

        secondaryPOIs.Clear();
        for(int i=0; i< jMenus.Count; i++)
        {
            DataNode content = DataManager.GetInstance().GetNode((string)jMenus[i]);
            if (content != null)
            {
                // Each listed menu contributes itself and all its children. Nodes that are not
                // found are skipped.
                secondaryPOIs.AddRange(DataManager.GetInstance().GetNodeAndChildren(content.Url));
            }
        }

        // Nodes to drop are collected first and removed afterwards, because removing entries while
        // iterating by index would skip some of them.
        List<DataNode> poiToRemoveFromArround = new List<DataNode>();
        for (int i=0; i< secondaryPOIs.Count; i++)
        {
            if (secondaryPOIs[i].MapObject != null && (secondaryPOIs[i].MapObject is Point))
            {
                Vector3 poiPos = (secondaryPOIs[i].MapObject as Point).WorldCoordinates;
                // Distance is measured on x and z only, so height is ignored. For example, you at
                // (0, 0) and a POI at (300, 400) are 500 apart, and that POI is dropped when
                // distanceMax is 400.
                if (Vector2.Distance(new Vector2(yaPos.x, yaPos.z), new Vector2(poiPos.x, poiPos.z)) > distanceMax)
                {
                    poiToRemoveFromArround.Add(secondaryPOIs[i]);
                }
            }
            else
            {
                // Nodes without a Point map object (none, or another shape) are always dropped.
                poiToRemoveFromArround.Add(secondaryPOIs[i]);
            }
        }

        for (int i = 0; i < poiToRemoveFromArround.Count; i++)
        {
            secondaryPOIs.Remove(poiToRemoveFromArround[i]);
        }
        BaseApplication.GetInstance().Disp3D.ShowData(secondaryPOIs);

        Dictionary<string, List<DataNode>> datasPacked = FilterSortAndPack(secondaryPOIs, CurrentData);

        foreach (var data in datasPacked)
        {
            foreach (DataNode d in data.Value)
            {
                if (mCurrentItemsByData.ContainsKey(d))
                {
                    Debug.LogWarning("AlbMainList : The same data is defined twice : " + d.Url);
                }
                else
                {
                    Transform parent = gridItemsFiche.transform;
                    // Nodes whose item template is "AlbMenuItem" go into the menu grid. All other
                    // nodes go into the fiche grid.
                    if (d.Behaviour.MenuItemTemplate == "AlbMenuItem")
                    {
                        parent = gridItemsMenus.transform;
                        totalMenuItem++;
                    }
                    else
                    {
                        totalFicheItem++;
                    }
                    mCurrentItemsByData.Add(d, CreateItem(d, parent, ""));
                    // Each item's opening coroutine runs in a parallel group named after the
                    // current node.
                    CoroutineObject.StartCoroutineInParallel(CurrentData.Name, mCurrentItemsByData[d].OnOpen());
                    totalItems++;
                }
                // This throttles creation: it waits frame by frame while more than five coroutines
                // of this group are running.
                while (CoroutineObject.GetParallelCoroutine(CurrentData.Name) > 5)
                {
                    yield return null;
                }
            }
        }
        // Sizing happens only after every item exists, because each grid's layout depends on both
        // counts.
        SetGridFicheSize(totalFicheItem, totalMenuItem);
        SetGridMenuSize(totalMenuItem, totalFicheItem);
    }

    /// <summary>
    /// The fiche scroll area gives up its right edge to the menu grid: 360 for one menu and 720 for
    /// two or more. constraintCount is the number of rows, so the width follows from the column
    /// count. For example, 7 fiches with menus present gives 3 rows, ceil(7/3) = 3 columns, and a
    /// width of 3 × cell width + 2 × 10 + 20.
    /// </summary>
    private void SetGridFicheSize(int ficheCount, int menuCount)
    {
        int offset = 0;
        if (menuCount == 1)
        {
            offset = 360;
        }
        else if (menuCount >= 2)
        {
            offset = 720;
        }
        (gridItemsScroll.transform as RectTransform).offsetMax = new Vector2(-offset, 0);
        if (ficheCount <= 8)
        {
            gridItemsFiche.constraintCount = menuCount == 0 ? 2 : 3;
            gridItemsFiche.spacing = new Vector2(10, 10);
            gridItemsFiche.padding = new RectOffset(10, 10, 20, 20);
            // Up to 8 fiches the scroll is clamped. Beyond that it is elastic.
            gridItemsScroll.movementType = ScrollRect.MovementType.Clamped;
        }
        else
        {
            gridItemsFiche.constraintCount = 3;
            gridItemsFiche.spacing = new Vector2(10, 10);
            gridItemsFiche.padding = new RectOffset(10, 10, 20, 20);
            gridItemsScroll.movementType = ScrollRect.MovementType.Elastic;
        }

        int colCount = Mathf.CeilToInt((float)ficheCount / gridItemsFiche.constraintCount);
        int width = colCount * (int)gridItemsFiche.cellSize.x + (colCount - 1) * (int)gridItemsFiche.spacing.x;
        width += gridItemsFiche.padding.right + gridItemsFiche.padding.left;
        (gridItemsFiche.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    /// <summary>
    /// The menu grid takes the right part of a 1440-wide area, matching the offset used in
    /// SetGridFicheSize. With no fiches it takes the full width, using 1 row up to 7 menus and 2
    /// rows beyond. A single menu next to fiches starts at 1080 and gets 1 row. Two or more menus
    /// start at 720, using 1 row up to 3 menus and 2 rows beyond.
    /// </summary>
    private void SetGridMenuSize(int menuCount, int ficheCount)
    {
        if (menuCount == 0)
        {
            gridItemsMenus.gameObject.SetActive(false);
            return;
        }
        else
        {
            gridItemsMenus.gameObject.SetActive(true);
        }

        int offset = 0;
        if (ficheCount == 0)
        {
            if (menuCount <= 7)
            {
                gridItemsMenus.constraintCount = 1;
            }
            else
            {
                gridItemsMenus.constraintCount = 2;
            }
        }
        else if (menuCount == 1)
        {
            offset = 1080;
            if (menuCount <= 5)
            {
                gridItemsMenus.constraintCount = 1;
            }
        }
        else
        {
            offset = 720;
            if (menuCount <= 3)
            {
                gridItemsMenus.constraintCount = 1;
            }
            else
            {
                gridItemsMenus.constraintCount = 2;
            }
        }

        // Cell width is the free width divided by the column count, and cell height is 270 divided
        // by the row count, both as integer division. For example, 4 menus with fiches gives
        // offset 720, 2 rows and 2 columns, so each cell is 360 × 135.
        gridItemsMenus.cellSize = new Vector2((1440 - offset) / Mathf.CeilToInt((float)menuCount / gridItemsMenus.constraintCount), 270 / gridItemsMenus.constraintCount);
        (gridItemsMenus.transform as RectTransform).offsetMin = new Vector2(offset, 0);
    }

    
    /// <summary>
    /// Open the list
    /// </summary>
    /// <returns></returns>
    public IEnumerator OnOpen()
    {
        // Content fitters are refreshed before and after the 0.3 s slide to x = 0, so the layout
        // is correct once the panel is on screen.
        InfosMenu.GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        GetComponentInChildren<ContentFitterRefresh>().RefreshContentFitters();

        UIAnim_GoToPosition tween = new UIAnim_GoToPosition(0.3f, this.RectTr, Vector2.zero);
        yield return tween.DoAnimation();

        GetComponentInChildren<ContentFitterRefresh>().RefreshContentFitters();
    }

    /// <summary>
    /// Close the list
    /// </summary>
    /// <returns></returns>
    public IEnumerator OnClose()
    {
        //�teindre 3D
        BaseApplication.GetInstance().Disp3D.HideData(secondaryPOIs);

        //Close menu
        UIAnim_Group group = new UIAnim_Group();
        // This uses the same side rule as Init but tests the next URL, so the panel leaves toward
        // the side its replacement comes from.
        bool isOnScreen = BaseApplication.GetInstance().MenuMgr.NextUrl.Contains(CurrentData.Url);
        float targetPosition;
        if (BrirelioMenuManager.GetSideIndex(CurrentData) == 0)
        {
            targetPosition = isOnScreen ? 1440 : -1440;
        }
        else
        {
            targetPosition = isOnScreen ? -1440 : 1440;
        }

        group.AddAnimation(new UIAnim_GoToPosition(0.3f, this.RectTr, new Vector3(targetPosition, 0, 0)));

        yield return group.DoAnimation();

        //Destroy
        try
        {
            GameObject.Destroy(InfosMenu);
            GameObject.Destroy(gameObject);
        }
        catch (Exception ex) { }

    }

    /// <summary>
    /// The previous selection is dropped only when the new node has an item. A node without an item
    /// leaves the current selection unchanged.
    /// </summary>
    public void Select(DataNode pNode)
    {
        if (currentSelected != null && mCurrentItemsByData.ContainsKey(pNode))
        {
            Deselect(currentSelected);
        }
        if (mCurrentItemsByData.ContainsKey(pNode))
        {
            mCurrentItemsByData[pNode].Select(pNode);
            currentSelected = pNode;
        }

    }

    /// <summary>
    /// Clears currentSelected whenever pNode has an item, even if pNode is not the selected node.
    /// </summary>
    public void Deselect(DataNode pNode)
    {
        if (mCurrentItemsByData.ContainsKey(pNode))
        {
            mCurrentItemsByData[pNode].Deselect(pNode);
            currentSelected = null;
        }
    }

    #endregion

    void SetLanguage()
    {

		
        // The title is shown in upper case.
        titleTxt.text = LanguageManager.GetValue("AlbNextDepartures").ToUpper();

        StateInfo.text = LanguageManager.GetValue("AlbLoadingDepartures");
        Retry.GetComponentInChildren<Text>(true).text = LanguageManager.GetValue("AlbRetry");
		
    }
}
