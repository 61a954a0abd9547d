/*
 * Shows the children of a DataNode as a paged grid of item menus, with an optional filter that
 * keeps only items open today. Init filters and sorts the children, sets up the title, buttons and
 * page containers, then restores any page saved for that node. Update polls the pager each frame
 * and calls SetPage when the current page changes; SetPage builds items for that page and its
 * neighbours and removes items of pages that left the window. Two static dictionaries keep the
 * saved page and filter state per DataNode across instances until ResetSavePage drops them, and
 * Resize switches between a full layout and a smaller one used beside the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Style keys that VtkFicheList reads through its Style object; all are tied to Template.Valvovo
/// and MenuType.Main.
/// </summary>
public class VtkFicheListStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        // typeof(...).Name keeps the reference name in step with the list class if it is renamed.
        return typeof(VtkFicheList).Name;
    }
    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public VtkFicheListStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo)
    {
    }

    public static VtkFicheListStyle mainColor = new VtkFicheListStyle("VtkFicheList_mainColor", InfosType.Color, "Couleur principale");
    public static VtkFicheListStyle icon = new VtkFicheListStyle("VtkFicheList_TitleIcon", InfosType.Image, "(60x60) Icone à gauche du texte dans l'en-tête");
    public static VtkFicheListStyle backgroundImage = new VtkFicheListStyle("VtkFicheList_TitleBgImage", InfosType.Image, "(1080x100) Image de fond de titre (on agrandit l'image pour remplir et ça crop sur les côtés pour conserver le ratio)");
    public static VtkFicheListStyle backgroundColor = new VtkFicheListStyle("VtkFicheList_TitleBgColor", InfosType.Color, "Couleur appliqué sur l'image de fond de titre");
    public static VtkFicheListStyle dispoIcon = new VtkFicheListStyle("VtkFicheList_DispoIcon", InfosType.Image, "(30x30) Icone de dispo");
    public static VtkFicheListStyle switchMapIcon = new VtkFicheListStyle("VtkFicheList_SwitchMapIcon", InfosType.Image, "(30x30) Icone de switch carto");

}

/// <summary>
/// Data-category counterpart with the same reference class and menu type; it declares no keys of
/// its own.
/// </summary>
public class VtkFicheListData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return typeof(VtkFicheList).Name;
    }
    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public VtkFicheListData(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo)
    {
    }
}

public class VtkFicheList : BaseListBehavior, IMenu<VtkFicheListStyle, VtkFicheListData>, IResizable
{
    #region IMenu element

    /// <summary>
    /// Every item menu currently built, across all populated pages; SetPage adds and removes
    /// entries, and AvailableClicked, OnClose and ResizeChildren walk it.
    /// </summary>
    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();

    #endregion
    #region private constants
    /// <summary>
    /// Maps each page container to the items placed in it so a page can be emptied when it leaves
    /// the window; pagesSetsIndex holds the indexes of the pages currently populated.
    /// </summary>
    private Dictionary<Transform, List<IMenu<InfosEnum, InfosEnum>>> itemsByPages = new Dictionary<Transform, List<IMenu<InfosEnum, InfosEnum>>>();
    private List<int> pagesSetsIndex = new List<int>();
    /// <summary>
    /// Each page has 12 slots: GridUtils.GetPositionForItems computes 12 positions, and item i goes
    /// to slot i % 12.
    /// </summary>
    private int itemByPage = 12;
    /// <summary>
    /// Layout used at full size; gridParamsLittle is used when the menu manager's CurrentSize
    /// equals sizeWithMap, and Init may replace gridParamsBig when the availability filter is not
    /// offered.
    /// </summary>
    private GridUtils.GridParameters gridParamsBig = new GridUtils.GridParameters(new Vector2(235, 360), new Vector2(20f, 20), 4, new Vector4(40, 0, 0, 0), -1);
    private GridUtils.GridParameters gridParamsLittle = new GridUtils.GridParameters(new Vector2(320, 110), new Vector2(20, 25), 3, new Vector4(40, 0, 0, 0), -1);
    #endregion

    #region private attributs

    private List<Transform> mPages = new List<Transform>();
    private List<DataNode> nodeFiltered=new List<DataNode>(); 
    private Style currentStyle;
    private VtkPaging mPaging;
    private RectTransform Scroll, Pagination;
    public Button dispo;
    /// <summary>
    /// Static, so a node's saved page and filter flag outlive this instance and are shared by every
    /// list; keys are DataNode references.
    /// </summary>
    private static Dictionary<DataNode, int> savePagesByData = new Dictionary<DataNode, int>();
    private static Dictionary<DataNode, bool> availableFiltersOn = new Dictionary<DataNode, bool>();
    public Button switchMap;
    public Text resultCount;
    private ScrollRect pagesScroll;
    private int mPagesCount;
    /// <summary>
    /// Starting at -1 makes the first Update after Init see a change and populate the grid, as long
    /// as the pager reports a non-negative page.
    /// </summary>
    private int previousPage = -1;
    /// <summary>
    /// Keeps Update idle until Init has found the pager and built the pages.
    /// </summary>
    private bool isInit;

    #endregion

    #region IMenu attributs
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
    public bool IsPopup
    {
        get { return false; }
    }
    #endregion

    /// <summary>
    /// An empty URL or "/" forgets everything. Otherwise nodes are dropped by depth alone: for
    /// "/a/b" Split gives 3 parts, so a node at "/a/b/c" (4 parts) is removed while "/a/x" (3
    /// parts) is kept. Only keys of savePagesByData are scanned, so filter flags of nodes with no
    /// saved page remain.
    /// </summary>
    public static void ResetSavePage(string url)
    {
        if (string.IsNullOrEmpty(url) || url == "/")
        {
            savePagesByData.Clear();
            availableFiltersOn.Clear();
            return;
        }
            // Nodes are collected first because removing from a dictionary while enumerating its
            // Keys throws.
            List<DataNode> dataToForget = new List<DataNode>();
        int len = url.Split('/').Length;
        foreach (DataNode node in savePagesByData.Keys)
        {
            if (node.Url.Split('/').Length > len)
            {
                dataToForget.Add(node);
            }
        }
        for (int i = 0; i < dataToForget.Count; i++)
        {
            savePagesByData.Remove(dataToForget[i]);
            availableFiltersOn.Remove(dataToForget[i]);
        }
    }

    /// <summary>
    /// Method to initialize a menu with his style, for the data "pDesc"
    /// </summary>
    /// <param name="pDesc">data of menu</param>
    /// <param name="pParent">parent of current ui</param>
    /// <param name="pStyle">style</param>
    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        // Init also runs again from AvailableClicked; these resets make Update repopulate from
        // scratch, and isInit stays false until the end so Update does nothing during setup.
        isInit = false;
        previousPage = -1;
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);
        currentStyle = pStyle;
        RectTr.offsetMin = RectTr.offsetMax = Vector2.zero;

        // The pager is looked up once and reused on later Inits; the true argument includes
        // inactive children.
        if (mPaging == null)
            mPaging = GetComponentInChildren<VtkPaging>(true);
        nodeFiltered = FilterAndSortChildren(CurrentData);

        // The availability button only shows when the node's behaviour has a "dispos" module node.
        bool isDispoModule = CurrentData.Behaviour.ModulesNode["dispos"]!=null;
        dispo.gameObject.SetActive( isDispoModule);
        dispo.GetComponentInChildren<Text>(true).text = LanguageManager.GetValue("Available");
        Style.ApplyOnText("FicheList_buttons", dispo.GetComponentInChildren<Text>(true));
        dispo.onClick.RemoveAllListeners();
        dispo.onClick.AddListener(AvailableClicked);
       

        AvailabilityModule availableModule;
        // Filtering needs both the global AvailabilityModule and the node's dispos module; a
        // node's first visit registers its filter as off.
        if (BaseApplication.GetModule(out availableModule)&& isDispoModule)
        {
            if (!availableFiltersOn.ContainsKey(CurrentData)) availableFiltersOn.Add(CurrentData, false);
            if (availableFiltersOn[CurrentData])
            {
                List<DataNode> children = new List<DataNode>(nodeFiltered);
                nodeFiltered.Clear();
                for (int i = 0; i < children.Count; i++)
                {
                    // Only children whose status for today's date, formatted yyyy-MM-dd, is Open
                    // are kept; those with no availability infos, or no entry for today (which
                    // defaults to Unknown), are dropped.
                    AvailabilityModule.AvailableInfos infos = availableModule.GetAvailablity(children[i]);
                    if (infos != null)
                    {
                        if (infos.statusByDate.GetValueOrDefault(DateTime.Now.ToString("yyyy-MM-dd"), AvailabilityModule.Status.Unknown) == AvailabilityModule.Status.Open)
                            nodeFiltered.Add(children[i]);
                    }
                }
            }
            // The Close child is shown while the filter is on.
            dispo.transform.Find("Close").gameObject.SetActive(availableFiltersOn[CurrentData]);
        }
        else
        {
            // Without the filter the big grid gets other cell values for the rest of this
            // instance's life; a later Init does not restore the original values.
            gridParamsBig = new GridUtils.GridParameters(new Vector2(235, 320), new Vector2(20f, 60), 4, new Vector4(40, 0, 0, 0), -1);
        }

        SetTitle();
        CreatePages();
        
        
        switchMap.image.color = currentStyle.GetColor(VtkFicheListStyle.mainColor);
        dispo.image.color = currentStyle.GetColor(VtkFicheListStyle.mainColor);
        dispo.transform.Find("Icon").GetComponent<Image>().sprite = currentStyle.GetSprite(VtkFicheListStyle.dispoIcon);
        switchMap.transform.Find("Icon").GetComponent<Image>().sprite = currentStyle.GetSprite(VtkFicheListStyle.switchMapIcon);
        switchMap.onClick.RemoveAllListeners();
        switchMap.onClick.AddListener(() =>
        {
            (BaseApplication.GetInstance().MenuMgr as ValvovoMenuManager).SwitchMapNavigation();
        });


        Scroll = (RectTransform)RectTr.Find("Scroll View");
        pagesScroll = Scroll.GetComponent<ScrollRect>();
        Pagination = (RectTransform)RectTr.Find("Pagination");
        this.GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        // Restores a page saved on an earlier visit or filter toggle; GoToPage receives the stored
        // value plus one.
        if (savePagesByData.ContainsKey(CurrentData))
        {
            mPaging.GoToPage(savePagesByData[CurrentData] + 1);
        }
        // Applies the layout for the manager's current size with zero duration, so it takes effect
        // at once.
        StartCoroutine(Resize((BaseApplication.GetInstance().MenuMgr as ValvovoMenuManager).CurrentSize, 0));
        Style.ApplyOnText("FicheList_buttons", switchMap.GetComponentInChildren<Text>());
        isInit = true;
    }
    #region available

    /// <summary>
    /// Toggling the filter tears the grid down and rebuilds it through Init. Items are detached to
    /// the menu manager's Trash with CurrentData cleared, and every MenuGrid child after index 0 is
    /// destroyed. The bookkeeping is cleared as well, because CreatePages adds the model page to
    /// itemsByPages with Dictionary.Add, which throws on a duplicate key.
    /// </summary>
    private void AvailableClicked()
    {
        availableFiltersOn[CurrentData] = !availableFiltersOn[CurrentData];

        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            StopCoroutine(mCurrentItems[i].OnOpen());
            mCurrentItems[i].CurrentData = null;
            mCurrentItems[i].RectTr.SetParent(BaseApplication.GetInstance().MenuMgr.Trash);
        }
        mCurrentItems.Clear();

        Transform viewportPages = RectTr.Find("Scroll View/Viewport/MenuGrid");

        List<GameObject> objsToDestroy = new List<GameObject>();
        for (int i = 1; i < viewportPages.childCount; i++)
        {
            objsToDestroy.Add(viewportPages.GetChild(i).gameObject);
        }
        for (int i = 0; i < objsToDestroy.Count; i++)
        {
            GameObject.Destroy(objsToDestroy[i]);
        }
        itemsByPages.Clear();
        pagesSetsIndex.Clear();
        mPages.Clear();

        if (!savePagesByData.ContainsKey(CurrentData))
            savePagesByData.Add(CurrentData, mPaging.CurrentPage);

        // The saved page is forced to 0 so the rebuilt list starts on the first page, since the
        // newly filtered list can have fewer pages.
        savePagesByData[CurrentData] = 0;

        Init(CurrentData, this.transform.parent, currentStyle);

    }
    #endregion

    /// <summary>
    /// Shows the style's icon at 60x60 next to the node's name, paints the title with the main
    /// colour and destroys any RawImage under the title.
    /// </summary>
    private void SetTitle()
    {
        RectTransform titleTr = (RectTransform)RectTr.Find("Title");
        IconAndTextCenter titleIcoTxt = titleTr.GetComponentInChildren<IconAndTextCenter>();
        Style.ApplyOnText("ImageMenuMenu_Title", titleIcoTxt.GetComponentInChildren<Text>());
        titleIcoTxt.SetIconAndText(currentStyle.GetSprite(VtkFicheListStyle.icon), new Vector2(60, 60), CurrentData.Name, 1000);

        Texture2D tex = currentStyle.GetTexture2D(VtkFicheListStyle.backgroundImage, FilterMode.Trilinear, TextureWrapMode.Clamp);
        titleTr.GetComponent<Image>().color = currentStyle.GetColor(VtkFicheListStyle.mainColor);
        RawImage img = titleTr.GetComponentInChildren<RawImage>();
        if (img != null)
        {
            GameObject.Destroy(img.gameObject);
        }
    }

    /// <summary>
    /// Page count is the ceiling of item count over 12: 25 items give 3 pages, 24 give 2. The
    /// scene's model page is always page 0 and the loop clones the rest, so with no items one empty
    /// container still exists while the pager is told 0 pages.
    /// </summary>
    private void CreatePages()
    {
        mPagesCount = Mathf.CeilToInt(nodeFiltered.Count / (float)(itemByPage));
        GetComponentInChildren<ScrollWithSwipe>().PagesCount = mPagesCount;
        if (mPaging!=null)
            mPaging.SetPages(RectTr, GetComponentInChildren<ScrollWithSwipe>(), mPagesCount, currentStyle.GetColor(VtkFicheListStyle.mainColor), currentStyle.GetColor(VtkFicheListStyle.mainColor));

        GameObject pageGoModel = RectTr.Find("Scroll View/Viewport/MenuGrid/Page").gameObject;
        mPages = new List<Transform>();
        mPages.Add(pageGoModel.transform);
        itemsByPages.Add(pageGoModel.transform, new List<IMenu<InfosEnum, InfosEnum>>());
        for (int i = 1; i < mPagesCount; i++)
        {
            GameObject go = Instantiate(pageGoModel);
            go.transform.SetParent(RectTr.Find("Scroll View/Viewport/MenuGrid"));
            mPages.Add(go.transform);
            itemsByPages.Add(go.transform, new List<IMenu<InfosEnum, InfosEnum>>());
        }
        // The result count reflects the filtered list, not all children.
        resultCount.text=nodeFiltered.Count.ToString() + " " + LanguageManager.GetValue("Vtk_FicheList_Results");
        Style.ApplyOnText("FicheList_Results", resultCount);
    }


    /// <summary>
    /// Polls the pager rather than subscribing to it; SetPage runs once per page change after Init.
    /// </summary>
    void Update()
    {
        if (isInit)
        {
            if (previousPage != mPaging.CurrentPage)
            {
                SetPage(mPaging.CurrentPage);
            }

            previousPage = mPaging.CurrentPage;
        }
    }
    /// <summary>
    /// Keeps items only for the current page and its two neighbours. For page 2 with 30 items,
    /// start is 12 and end is min(48, 30) = 30, so indexes 12 to 29 fill pages 1 and 2, and page 0,
    /// if populated before, is emptied afterwards. Pages already in pagesSetsIndex are skipped so
    /// their items are not built twice.
    /// </summary>
    private void SetPage(int page)
    {
        // The layout is chosen by exact comparison of the manager's size with sizeWithMap.
        GridUtils.GridParameters gridParams = gridParamsBig;
        if ((BaseApplication.GetInstance().MenuMgr as ValvovoMenuManager).CurrentSize == ValvovoMenuManager.sizeWithMap)
        {
            gridParams = gridParamsLittle;
        }
        List<Vector2> positions = GridUtils.GetPositionForItems(itemByPage, gridParams);
        // For page 0 the start clamps to 0, so only pages 0 and 1 are filled.
        int start = Mathf.Max((page - 1) * itemByPage, 0);
        int end = (page + 2) * itemByPage;
        end = Mathf.Min(end, nodeFiltered.Count);

        List<int> newPages = new List<int>();
        for (int i = start; i < end; i++)
        {
            int currentPage = Mathf.FloorToInt(i / (float)(itemByPage));
            if (!pagesSetsIndex.Contains(currentPage))
            {
                // A null from CreateItem leaves that slot empty without stopping the loop.
                IMenu<InfosEnum, InfosEnum> menu = CreateItem(nodeFiltered[i], mPages[currentPage], "");
                if (menu != null)
                {
                    menu.RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gridParams.cellSize.x);
                    menu.RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, gridParams.cellSize.y);
                    menu.RectTr.anchoredPosition = positions[i % itemByPage];
                    itemsByPages[mPages[currentPage]].Add(menu);
                    mCurrentItems.Add(menu);
                }
            }
            if (!newPages.Contains(currentPage))
            {
                newPages.Add(currentPage);
            }
        }


        // After this, pagesSetsIndex holds only pages that were populated before but lie outside
        // the new window; their items are removed and their lists cleared.
        pagesSetsIndex.RemoveAll(v => newPages.Contains(v));
        for (int i = 0; i < pagesSetsIndex.Count; i++)
        {
            foreach (IMenu<InfosEnum, InfosEnum> item in itemsByPages[mPages[pagesSetsIndex[i]]])
            {
                mCurrentItems.Remove(item);
                RemoveItem(item);
            }
            itemsByPages[mPages[pagesSetsIndex[i]]].Clear();
        }


        // The new window becomes the populated set, including pages that were already populated.
        pagesSetsIndex = new List<int>(newPages);

    }
    #region UI
    /// <summary>
    /// Shows the node in the 3D display, then fades the list's alpha to 1 over 0.15 s.
    /// </summary>
    public IEnumerator OnOpen()
    {

        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData);

        UIAnim_Group group = new UIAnim_Group();
        group.AddAnimation(new UIAnim_ChangeAlphaGroup(0.150f, RectTr, 1f));
        yield return group.DoAnimation();

    }
    /// <summary>
    /// Hides the node in the 3D display, removes every item and records the current page for this
    /// node so a later Init returns to it. It then fades out over 0.15 s and destroys the list's
    /// GameObject, ignoring any exception from Destroy.
    /// </summary>
    public IEnumerator OnClose()
    {
        BaseApplication.GetInstance().Disp3D.HideData(CurrentData);

      
        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            StopCoroutine(mCurrentItems[i].OnOpen());
            RemoveItem(mCurrentItems[i]);
        }
        mCurrentItems.Clear();

        if (!savePagesByData.ContainsKey(CurrentData))
            savePagesByData.Add(CurrentData, mPaging.CurrentPage);

        savePagesByData[CurrentData] = mPaging.CurrentPage;

        UIAnim_Group group = new UIAnim_Group();
        group.AddAnimation(new UIAnim_ChangeAlphaGroup(0.150f, RectTr, 0f));
        yield return group.DoAnimation();

        try
        {
            Destroy(gameObject);
        }
        catch
        {

        }

    }
    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }
    /// <summary>
    /// Only the two exact manager sizes change the layout; any other targetSize just refreshes the
    /// content fitters.
    /// </summary>
    public IEnumerator Resize(Vector2 targetSize, float animDuration)
    {
        if (targetSize == ValvovoMenuManager.sizeWithMap)
        {
            yield return ResizeWithMap(targetSize, animDuration);
        }
        else if (targetSize == ValvovoMenuManager.sizeWithoutMap)
        {
            yield return ResizeForFull(targetSize, animDuration);
        }
        this.GetComponent<ContentFitterRefresh>().RefreshContentFitters();

    }

    /// <summary>
    /// Enlarges the scroll view and moves the pagination lower, rearranging the items on the big
    /// grid within the same animation group; the button label switches to the map text.
    /// </summary>
    private IEnumerator ResizeForFull(Vector2 targetSize, float animDuration)
    {

        switchMap.GetComponentInChildren<Text>().text = LanguageManager.GetValue("Vtk_SeeCarto");

        UIAnim_Group group = new UIAnim_Group();
        group.AddAnimation(new UIAnim_ChangeSize(animDuration, Scroll, new Vector2(0, 1130)));
        group.AddAnimation(new UIAnim_GoToPosition(animDuration, Pagination, new Vector2(0, -1320)));

        group.AddAnimation(new UIAnim_CallCoroutine(ResizeChildren(gridParamsBig, targetSize, animDuration)));
        yield return group.DoAnimation();
    }

    /// <summary>
    /// Counterpart of ResizeForFull for the layout beside the map; the null checks let it run when
    /// the button or its Text is gone.
    /// </summary>
    private IEnumerator ResizeWithMap(Vector2 targetSize, float animDuration)
    {
        if (switchMap && switchMap.GetComponentInChildren<Text>())
        {
            switchMap.GetComponentInChildren<Text>().text = LanguageManager.GetValue("Vtk_SeeDetails");
        }


        UIAnim_Group group = new UIAnim_Group();
        group.AddAnimation(new UIAnim_ChangeSize(animDuration, Scroll, new Vector2(0, 550)));
        group.AddAnimation(new UIAnim_GoToPosition(animDuration, Pagination, new Vector2(0, -740)));
        group.AddAnimation(new UIAnim_CallCoroutine(ResizeChildren(gridParamsLittle, targetSize, animDuration)));
        yield return group.DoAnimation();
    }

    /// <summary>
    /// Each item goes back to the slot given by its data's index in nodeFiltered modulo 12, the
    /// same slot SetPage gave it. That data must still be in nodeFiltered, because IndexOf returns
    /// -1 and -1 % 12 is -1 in C#. Items that implement IResizable also run their own Resize in the
    /// same group.
    /// </summary>
    private IEnumerator ResizeChildren(GridUtils.GridParameters gridParams, Vector2 targetSize, float animDuration)
    {
        List<Vector2> positions = GridUtils.GetPositionForItems(itemByPage, gridParams);
        UIAnim_Group group = new UIAnim_Group();
        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            if (mCurrentItems[i] == null)
            {
                Debug.LogWarning("Animation VtkFicheList annulée : item null");
                continue;
            }
            group.AddAnimation(new UIAnim_GoToPosition(animDuration, mCurrentItems[i].RectTr, positions[nodeFiltered.IndexOf(mCurrentItems[i].CurrentData) % itemByPage]));
            group.AddAnimation(new UIAnim_ChangeSize(animDuration, mCurrentItems[i].RectTr, gridParams.cellSize, ignoreWhenStop: true));
            if (mCurrentItems[i] is IResizable)
                group.AddAnimation(new UIAnim_CallCoroutine((mCurrentItems[i] as IResizable).Resize(targetSize, animDuration)));
        }

        yield return group.DoAnimation();
    }
    #endregion
}
