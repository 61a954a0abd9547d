/*
 * Shows the children of a DataNode as a paged, scrollable grid of item menus and moves them
 * between layouts with animation. Init filters the children, can narrow them to those open today
 * through the availability module, and creates one item per node under Scroll/Viewport/Content. It
 * then sizes and places the items with GridUtils, using the parameters UpdateGridParamaters picks
 * for the current width and mode. OnOpen and OnClose run the items' own open and close coroutines
 * behind a fade, and Resize and SwitchMosaicList animate to a new layout. Three static
 * dictionaries keyed by DataNode keep scroll, page and filter state across instances until the
 * static clear methods prune them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DptFicheList : BaseListBehavior, IMenu<DptFicheListStyle, DptFicheListData>, IResizable
{
    #region Static Save
    #region Save Scroll Position
    /// <summary>
    /// Normalized vertical scroll position per node, kept across instances so reopening a node
    /// returns to where the list was; OnOpen seeds 1 (top) and OnClose overwrites it.
    /// </summary>
    protected static Dictionary<DataNode, float> saveScrollPositionByData = new Dictionary<DataNode, float>();
    /// <summary>
    /// Keeps only entries whose node Url is a substring of url and drops the rest: with url "/a/b",
    /// a node at "/a" stays and one at "/a/c" goes. Keys are collected first because removing from
    /// a Dictionary while enumerating its Keys throws.
    /// </summary>
    public static void ClearSavePosition(string url)
    {
        List<DataNode> keys = new List<DataNode>();
        foreach (var node in saveScrollPositionByData.Keys)
        {
            if (!url.Contains(node.Url))
                keys.Add(node);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            saveScrollPositionByData.Remove(keys[i]);
        }
    }
    #endregion

    /// <summary>
    /// Page index per node; AvailableClicked resets it to 0 whenever the filter is toggled.
    /// </summary>
    private static Dictionary<DataNode, int> savePagesByData = new Dictionary<DataNode, int>();
    /// <summary>
    /// Whether the open-today filter is on for a node; the entry is created as false the first time
    /// that node has at least one child open today.
    /// </summary>
    private static Dictionary<DataNode, bool> availableFiltersOn = new Dictionary<DataNode, bool>();

    /// <summary>
    /// Drops saved pages and filter flags for nodes deeper than url, measured by '/'-separated
    /// segment count: "/a/b" splits into 3, so "/a/b/c" (4) is removed while "/a/x" (3) is kept. An
    /// empty url or "/" clears both maps. The keys removed from both maps are taken from
    /// savePagesByData.
    /// </summary>
    public static void ResetSavePage(string url)
    {
        if (string.IsNullOrEmpty(url) || url == "/")
        {
            savePagesByData.Clear();
            availableFiltersOn.Clear();
            return;
        }
        
        List<DataNode> keys = new List<DataNode>();
        int urlDepth = url.Split('/').Length;
        foreach (var node in savePagesByData.Keys)
        {
            if (node.Url.Split('/').Length > urlDepth)
                keys.Add(node);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            savePagesByData.Remove(keys[i]);
            availableFiltersOn.Remove(keys[i]);
        }
    }
    #endregion

    /// <summary>
    /// Column count, cell size, spacing and padding for the current layout, rewritten by
    /// UpdateGridParamaters and read by GridUtils to compute item positions.
    /// </summary>
    private GridUtils.GridParameters gridParams;
    /// <summary>
    /// Margins for the Scroll rect, applied only through the animation in Resize.
    /// </summary>
    private RectOffset scrollOffset;
    private DptPaging mPaging;
    private ScrollRect scroll;
    private Style currentStyle;

    /// <summary>
    /// Availability filter toggle; it is left active only when the node has a "dispos" module, the
    /// availability module exists and at least one child is open today.
    /// </summary>
    public Button dispo;

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }
    public bool IsPopup { get { return false; } }

    private bool isFiltering = false;

    /// <summary>
    /// Item menus currently laid out, in the same order as the positions GridUtils returns for
    /// them.
    /// </summary>
    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();
    /// <summary>
    /// Running OnOpen coroutine per item, so closing or refiltering can stop an opening that has
    /// not finished.
    /// </summary>
    Dictionary<IMenu<InfosEnum, InfosEnum>, Coroutine> mItemOpenings = new Dictionary<IMenu<InfosEnum, InfosEnum>, Coroutine>();

    /// <summary>
    /// Children after availability filtering; its count drives the page count and content height,
    /// so FilterAvailableNode must run before the layout reads it.
    /// </summary>
    List<DataNode> nodeFiltered = new List<DataNode>();

    /// <summary>
    /// Builds the list for pDesc inside pParent, stretched to fill it with zero offsets.
    /// AvailableClicked runs it again after clearing the items, so each call rebuilds from the
    /// node's children.
    /// </summary>
    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);
        RectTr.offsetMax = RectTr.offsetMin = Vector2.zero;
        currentStyle = pStyle;
        scroll = RectTr.Find("Scroll").GetComponent<ScrollRect>();

        // This pass supplies the cell size for the new items; any page count it sets still uses
        // the previous nodeFiltered, which the call at the end corrects.
        UpdateGridParamaters(RectTr.rect.size);

        if (mPaging == null)
        {
            // Searches inactive children too, so a hidden paging object is still found.
            mPaging = GetComponentInChildren<DptPaging>(true);
        }

        List<DataNode> children = FilterAndSortChildren(CurrentData);

        // Also replaces nodeFiltered, which the paging and content height read.
        children = FilterAvailableNode(children);

        Transform parent = RectTr.Find("Scroll/Viewport/Content");
        for (int i = 0; i < children.Count; i++)
        {
            // Items CreateItem cannot build come back null and are skipped, so mCurrentItems can
            // hold fewer entries than children.
            IMenu<InfosEnum, InfosEnum> item = CreateItem(children[i], parent, "");
            if (item == null)
                continue;
            mCurrentItems.Add(item);
            // Top-left pivot and anchors make the anchoredPosition values from GridUtils measure
            // from the content's top-left corner.
            item.RectTr.pivot = new Vector2(0f, 1f);
            item.RectTr.anchorMin = new Vector2(0f, 1f);
            item.RectTr.anchorMax = new Vector2(0f, 1f);

            item.RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gridParams.cellSize.x);
            item.RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, gridParams.cellSize.y);
            item.RectTr.localScale = Vector3.one;
            // Resizable items lay out their own content for the cell size with no animation.
            if (item is IResizable)
                StartCoroutine((item as IResizable).Resize(gridParams.cellSize, 0f));
        }

        // Height is one menuHeight per page, at least one page.
        Vector2 contentSize = GetContentSize(RectTr.rect.size);

        (RectTr.Find("Scroll/Viewport/Content") as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentSize.x);
        (RectTr.Find("Scroll/Viewport/Content") as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentSize.y);
        // Positions are computed for the items actually created and matched to mCurrentItems by
        // index.
        List<Vector2> pos = GridUtils.GetPositionForItems(mCurrentItems.Count, gridParams);
        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            mCurrentItems[i].RectTr.anchoredPosition = pos[i];
        }

        RectTr.Find("SwitchMosaicList").GetComponent<Button>().onClick.AddListener(SwitchMosaicList);
        UpdateIconAndTextSwitch();
        // The mode switch is only offered at the full scaled width of 1000; at any other width it
        // is made fully transparent.
        if (RectTr.rect.size.x != (1000f * DepartementalMenuManager.ScreenScale))
        {
            RectTr.Find("SwitchMosaicList").GetComponent<CanvasGroup>().alpha = 0f;
        }

        // Second pass now sees the filtered count, so the paging gets the right number of pages.
        UpdateGridParamaters(RectTr.rect.size);
    }

    /// <summary>
    /// The button shows the mode it would switch to: in list mode the mosaic icon and "Dpt_Mosaic"
    /// text, in mosaic mode the list icon and "Dpt_List".
    /// </summary>
    void UpdateIconAndTextSwitch()
    {
        RectTr.Find("SwitchMosaicList/Image").GetComponent<Image>().color = currentStyle.GetColor(DptFicheListStyle.Color);

        if (!mosaic)
        {
            RectTr.Find("SwitchMosaicList/Image").GetComponent<Image>().sprite = currentStyle.GetSprite(DptFicheListStyle.MosaicIcon);
            RectTr.Find("SwitchMosaicList/Text").GetComponent<Text>().text = LanguageManager.GetValue("Dpt_Mosaic");
        }
        else
        {
            RectTr.Find("SwitchMosaicList/Image").GetComponent<Image>().sprite = currentStyle.GetSprite(DptFicheListStyle.ListIcon);
            RectTr.Find("SwitchMosaicList/Text").GetComponent<Text>().text = LanguageManager.GetValue("Dpt_List");
        }
    }

    /// <summary>
    /// Returns the children narrowed to those whose status for today's local date (key
    /// "yyyy-MM-dd") is Open, but only when the filter flag for CurrentData is on; otherwise it
    /// returns a copy of all children. It also sets up the dispo button, hiding it when there is no
    /// "dispos" module, no availability module or no child open today. Children with no
    /// availability data count as not open.
    /// </summary>
    private List<DataNode> FilterAvailableNode(List<DataNode> children)
    {
        nodeFiltered = new List<DataNode>(children);

        var hasDispos = !(CurrentData.Behaviour.ModulesNode["dispos"] == null);
        dispo.gameObject.SetActive(hasDispos);
        // Long label at widths of 1000 or more, short label below that.
        if (RectTr.rect.size.x >= (1000f))
            dispo.GetComponentInChildren<UnityEngine.UI.Text>(true).text = LanguageManager.GetValue("AvailableLong");
        else
            dispo.GetComponentInChildren<UnityEngine.UI.Text>(true).text = LanguageManager.GetValue("AvailableShort");

        Style.ApplyOnText("Fiche_TabButton", dispo.GetComponentInChildren<UnityEngine.UI.Text>(true));
        dispo.GetComponent<ContentFitterRefresh>().RefreshContentFitters();

        // Listeners are cleared first because Init, and with it this method, runs again on every
        // filter toggle.
        dispo.onClick.RemoveAllListeners();
        dispo.onClick.AddListener(AvailableClicked);

        AvailabilityModule availabilityModule;
        if (BaseApplication.GetModule(out availabilityModule) && hasDispos)
        {
            bool hasAvailableDate = false;
            for (int i = 0; i < children.Count; i++)
            {
                var date = availabilityModule.GetAvailablity(children[i]);
                if (date != null)
                {
                    // A missing date defaults to Unknown, so only an explicit Open for today
                    // counts.
                    if (date.statusByDate.GetValueOrDefault(DateTime.Now.ToString("yyyy-MM-dd"), AvailabilityModule.Status.Unknown) == AvailabilityModule.Status.Open)
                    {
                        hasAvailableDate = true;
                    }
                }
            }

            if (hasAvailableDate)
            {
                // A node seen for the first time starts unfiltered.
                if (!availableFiltersOn.ContainsKey(CurrentData))
                {
                    availableFiltersOn.Add(CurrentData ,false);
                }

                if (availableFiltersOn[CurrentData])
                {
                    nodeFiltered.Clear();

                    for (int i = 0; i < children.Count; i++)
                    {
                        var date = availabilityModule.GetAvailablity(children[i]);

                        if (date != null)
                        {
                            if (date.statusByDate.GetValueOrDefault(DateTime.Now.ToString("yyyy-MM-dd"), AvailabilityModule.Status.Unknown) == AvailabilityModule.Status.Open)
                            {
                                nodeFiltered.Add(children[i]);
                            }
                        }
                    }
                }

                // The Close icon shows while filtering and the normal icon otherwise.
                dispo.transform.Find("Close").gameObject.SetActive(availableFiltersOn[CurrentData]);
                dispo.transform.Find("Icon").gameObject.SetActive(!availableFiltersOn[CurrentData]);
            }
            else
            {
                dispo.gameObject.SetActive(false);
            }
        }
        else
        {
            dispo.gameObject.SetActive(false);
        }

        return nodeFiltered;
    }

    /// <summary>
    /// Toggles the open-today filter for CurrentData and rebuilds from scratch: stops pending item
    /// openings, moves items to the menu manager's Trash, destroys Content's remaining children
    /// from index 1, resets the saved page to 0 and reruns Init. The list scrolls back to the top
    /// (normalized 1) first.
    /// </summary>
    private void AvailableClicked()
    {
        scroll.verticalNormalizedPosition = 1f;
        isFiltering = !isFiltering;
        // The entry exists here because the button is only left active after FilterAvailableNode
        // has created it.
        availableFiltersOn[CurrentData] = !availableFiltersOn[CurrentData];

        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            if (mItemOpenings.TryGetValue(mCurrentItems[i], out Coroutine opening) && opening != null)
                StopCoroutine(opening);
            mCurrentItems[i].CurrentData = null;
            mCurrentItems[i].RectTr.SetParent(BaseApplication.GetInstance().MenuMgr.Trash);
        }
        mCurrentItems.Clear();

        var content = RectTr.Find("Scroll/Viewport/Content");

        var childlist = new List<GameObject>();
        // Starts at 1, so the first child of Content is kept.
        for (int i = 1; i < content.childCount; i++)
        {
            childlist.Add(content.GetChild(i).gameObject);
        }

        for(int i = 0; i < childlist.Count; i++)
        {
            Destroy(childlist[i]);
        }

        if (!savePagesByData.ContainsKey(CurrentData))
        {
            savePagesByData.Add(CurrentData, 0);
        }

        savePagesByData[CurrentData] = 0;

        Init(CurrentData, transform.parent, currentStyle);
    }

    #region Open & Close & Destroy
    /// <summary>
    /// Fades the list in over 0.3 s and then restores the saved scroll position, which defaults to
    /// the top (1) on a node's first open. Each item's OnOpen is started in parallel rather than
    /// awaited and kept in mItemOpenings so it can be stopped later. An exception while restoring
    /// the scroll position is logged and not rethrown.
    /// </summary>
    public IEnumerator OnOpen()
    {
        if (!saveScrollPositionByData.ContainsKey(CurrentData))
        {
            saveScrollPositionByData.Add(CurrentData,1f);
        }

        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            mItemOpenings[mCurrentItems[i]] = StartCoroutine(mCurrentItems[i].OnOpen());
        }

        UIAnim_Sequence seq = new UIAnim_Sequence(false, 0f);
        seq.AddAnimation(new UIAnim_ChangeAlphaGroup(0.3f, RectTr, 1f));
        seq.AddAnimation(new UIAnim_CallAction(() =>
        {
            try
            {
                GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = saveScrollPositionByData[CurrentData];
            }
            catch(Exception e)
            {
                Debug.LogError(e.Message);
            }
        }));
        yield return seq.DoAnimation();
    }

    /// <summary>
    /// Saves the scroll position only if OnOpen created the entry, then fades out over 0.3 s. Items
    /// are then closed one after another: any unfinished opening is stopped first and each OnClose
    /// is awaited before RemoveItem. After one more frame it destroys the paging object and this
    /// GameObject, so the instance cannot be reused.
    /// </summary>
    public IEnumerator OnClose()
    {
        try
        {
            if (saveScrollPositionByData.ContainsKey(CurrentData))
            {
                saveScrollPositionByData[CurrentData] = GetComponentInChildren<ScrollRect>().verticalNormalizedPosition;
            }
        }
        catch
        {
            //ignored
        }

        UIAnimation anim = new UIAnim_ChangeAlphaGroup(0.3f, RectTr, 0f);
        yield return anim.DoAnimation();

        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            if (mItemOpenings.TryGetValue(mCurrentItems[i], out Coroutine opening) && opening != null)
                StopCoroutine(opening);
            yield return mCurrentItems[i].OnClose();
            RemoveItem(mCurrentItems[i]);
        }
        mCurrentItems.Clear();
        yield return null;

        if (mPaging != null && mPaging.gameObject != null)
        {
            Destroy(mPaging.gameObject);
        }

        try
        {
            Destroy(gameObject);
        }
        catch
        {
            //ignored
        }
    }

    #endregion

    //Switch between mosaic (icons) or list view (text fields)
    bool mosaic = true;
    /// <summary>
    /// Ignored while a Resize is running, so repeated clicks cannot start overlapping layout
    /// animations. It always resizes to the full scaled width of 1000, the only width where the
    /// switch is visible, and isSwitch makes that Resize swap the button's icon midway.
    /// </summary>
    void SwitchMosaicList()
    {
        if (resizing)
            return;

        mosaic = !mosaic;
        isSwitch = true;

        StartCoroutine(Resize(new Vector2(1000 * DepartementalMenuManager.ScreenScale, 1080), 0.3f));
    }

    public void Select(DataNode pNode) { }
    public void Deselect(DataNode pNode) { }

    /// <summary>
    /// Height of one page of content, overwritten with a scaled value by UpdateGridParamaters.
    /// </summary>
    int menuHeight = 690; //height used witch 4 per lines
    /// <summary>
    /// Items per page; together with menuHeight it sets how many page heights the content spans and
    /// how many pages the paging shows.
    /// </summary>
    int maxItemByPage = 12;
    
    #region Resize
    /// <summary>
    /// True while Resize animates; SwitchMosaicList checks it.
    /// </summary>
    bool resizing = false;
    /// <summary>
    /// Set by SwitchMosaicList for the next Resize only and cleared when that Resize ends.
    /// </summary>
    bool isSwitch = false;
    /// <summary>
    /// Picks one of three layouts by target width and mode, scaling every size by ScreenScale.
    /// Full-width mosaic is 4 columns of 215x210 cells with 12 per 690-high page. Full-width list
    /// is 4 columns of 215x50 with 40 per 700-high page. Any other width is one column of 215x50
    /// with 12 per 720-high page. The width must equal 1000*ScreenScale exactly to count as full.
    /// </summary>
    void UpdateGridParamaters(Vector2 targetSize)
    {
        gridParams.padding = new Vector4(36 * DepartementalMenuManager.ScreenScale, 0, 36 * DepartementalMenuManager.ScreenScale, 0);

        if (targetSize.x == (1000f * DepartementalMenuManager.ScreenScale))
        {
            if (mosaic)
            {
                gridParams.spacing = new Vector2(20, 20) * DepartementalMenuManager.ScreenScale;
                gridParams.cellSize = new Vector2(215, 210) * DepartementalMenuManager.ScreenScale;
                gridParams.columnCount = 4;

                maxItemByPage = 12;
                menuHeight = Mathf.RoundToInt(690 * DepartementalMenuManager.ScreenScale);

                scrollOffset = new RectOffset(Mathf.RoundToInt(0 * DepartementalMenuManager.ScreenScale), Mathf.RoundToInt(0 * DepartementalMenuManager.ScreenScale), Mathf.RoundToInt(65 * DepartementalMenuManager.ScreenScale), Mathf.RoundToInt(85 * DepartementalMenuManager.ScreenScale));
            }
            else
            {
                gridParams.spacing = new Vector2(20, 20) * DepartementalMenuManager.ScreenScale;
                gridParams.cellSize = new Vector2(215, 50) * DepartementalMenuManager.ScreenScale;
                gridParams.columnCount = 4;

                maxItemByPage = 40;
                menuHeight = Mathf.RoundToInt(700 * DepartementalMenuManager.ScreenScale);

                scrollOffset = new RectOffset(Mathf.RoundToInt(0 * DepartementalMenuManager.ScreenScale), Mathf.RoundToInt(0 * DepartementalMenuManager.ScreenScale), Mathf.RoundToInt(60 * DepartementalMenuManager.ScreenScale), Mathf.RoundToInt(80 * DepartementalMenuManager.ScreenScale));
            }
        }
        else
        {
            gridParams.spacing = new Vector2(20, 10) * DepartementalMenuManager.ScreenScale;
            gridParams.cellSize = new Vector2(215, 50) * DepartementalMenuManager.ScreenScale;
            gridParams.columnCount = 1;

            maxItemByPage = 12;
            menuHeight = Mathf.RoundToInt(720 * DepartementalMenuManager.ScreenScale);

            scrollOffset = new RectOffset(Mathf.RoundToInt(0 * DepartementalMenuManager.ScreenScale), Mathf.RoundToInt(0 * DepartementalMenuManager.ScreenScale), Mathf.RoundToInt(30 * DepartementalMenuManager.ScreenScale), Mathf.RoundToInt(90 * DepartementalMenuManager.ScreenScale));
        }

        // Page count rounds up: 25 nodes at 12 per page give ceil(2.08) = 3 pages, and 0 nodes
        // give 0.
        if (mPaging != null)
        {
            mPaging.SetPages(RectTr.parent as RectTransform, scroll, Mathf.CeilToInt(nodeFiltered.Count/(float)maxItemByPage), currentStyle.GetSprite(PagedListMenuStyle.PageChip), currentStyle.GetColor(DptFicheListStyle.Color));
        }
    }

    /// <summary>
    /// Content keeps the target width; its height is menuHeight per page and never less than one
    /// page. At scale 1 in mosaic mode, 13 nodes give ceil(13/12) = 2 pages, so 1380, and 0 nodes
    /// still give 690.
    /// </summary>
    Vector2 GetContentSize(Vector2 targetSize)
    {
        return new Vector2(targetSize.x, 0)
        {
            y = Mathf.Max(menuHeight, menuHeight * Mathf.CeilToInt((float)nodeFiltered.Count / maxItemByPage))
        };
    }

    /// <summary>
    /// Recomputes the grid for targetSize and animates the items, content, scroll margins and
    /// controls to it over animDuration in one UIAnim_Group. Resizable items resize themselves in
    /// parallel under a group named by CurrentData.Name. The coroutine clears resizing and isSwitch
    /// only after both the group and those parallel coroutines finish.
    /// </summary>
    public IEnumerator Resize(Vector2 targetSize, float animDuration)
    {
        resizing = true;
        UpdateGridParamaters(targetSize);
        // points[i] is the target position of mCurrentItems[i].
        List<Vector2> points = GridUtils.GetPositionForItems(mCurrentItems.Count, gridParams);

        UIAnim_Group grp = new UIAnim_Group();
        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            grp.AddAnimation(new UIAnim_ChangeSize(animDuration, mCurrentItems[i].RectTr, gridParams.cellSize, anchor: true));
            grp.AddAnimation(new UIAnim_GoToPosition(animDuration, mCurrentItems[i].RectTr, points[i]));
        }

        if (targetSize.x == (1000f * DepartementalMenuManager.ScreenScale))
        {
            // On a mode switch the button fades out, swaps icon and text at the midpoint and fades
            // back in, so the swap happens while it is hidden.
            if (isSwitch)
            {
                UIAnim_Sequence seq = new UIAnim_Sequence();
                seq.AddAnimation(new UIAnim_ChangeAlphaGroup(animDuration / 2f, RectTr.Find("SwitchMosaicList") as RectTransform, 0f));
                seq.AddAnimation(new UIAnim_CallAction(UpdateIconAndTextSwitch));
                seq.AddAnimation(new UIAnim_ChangeAlphaGroup(animDuration / 2f, RectTr.Find("SwitchMosaicList") as RectTransform, 1f));
                grp.AddAnimation(seq);
            }
            else
            {
                grp.AddAnimation(new UIAnim_ChangeAlphaGroup(animDuration, RectTr.Find("SwitchMosaicList") as RectTransform, 1f));
            }
            // dispo moves to a fixed position for each width and is only animated while active.
            if (dispo.isActiveAndEnabled)
            {
                dispo.GetComponentInChildren<Text>().text = LanguageManager.GetValue("AvailableShort");
                grp.AddAnimation(new UIAnim_GoToPosition(animDuration, dispo.GetComponent<RectTransform>(), new Vector3(20, -30, 0)));
            }
        }
        else
        {
            grp.AddAnimation(new UIAnim_ChangeAlphaGroup(animDuration, RectTr.Find("SwitchMosaicList") as RectTransform, 0f));
            if (dispo.isActiveAndEnabled)
            {
                dispo.GetComponentInChildren<Text>().text = LanguageManager.GetValue("AvailableShort");
                grp.AddAnimation(new UIAnim_GoToPosition(animDuration, dispo.GetComponent<RectTransform>(), new Vector3(-10, -10, 0)));
            }
        }

        Vector2 contentSize = GetContentSize(targetSize);
        grp.AddAnimation(new UIAnim_ChangeSize(animDuration, RectTr.Find("Scroll/Viewport/Content") as RectTransform, contentSize, anchor: true));
        grp.AddAnimation(new UIAnim_ChangeOffsets(animDuration, RectTr.Find("Scroll") as RectTransform, new Vector2(scrollOffset.right, scrollOffset.bottom), new Vector2(-scrollOffset.left, -scrollOffset.top)));

        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            if (mCurrentItems[i] is IResizable)
                CoroutineObject.StartCoroutineInParallel(CurrentData.Name, (mCurrentItems[i] as IResizable).Resize(gridParams.cellSize, animDuration));
        }

        // Overrides the short label set above, so the full width ends with the long label.
        if (targetSize.x == (1000f * DepartementalMenuManager.ScreenScale))
            dispo.GetComponentInChildren<UnityEngine.UI.Text>(true).text = LanguageManager.GetValue("AvailableLong");
        else
            dispo.GetComponentInChildren<UnityEngine.UI.Text>(true).text = LanguageManager.GetValue("AvailableShort");

        dispo.GetComponent<ContentFitterRefresh>().RefreshContentFitters();

        yield return grp.DoAnimation();
        // Waits frame by frame until every parallel item Resize in this node's group has finished.
        while (CoroutineObject.GetParallelCoroutine(CurrentData.Name) != 0)
        {
            yield return null;
        }
        resizing = false;
        isSwitch = false;
    }
    #endregion
}
