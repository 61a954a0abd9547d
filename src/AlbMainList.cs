/*
 * Drives the main list menu. It fills two grids, one for children whose template is AlbMenuItem
 * and one for all other ("fiche") children, and shows the children in the 3D display. It can also
 * add a fake map background and an info panel with a title, text and logo. Init must come before
 * OnOpen, since it records the style, starts CreateAllItems and builds the map and panel that
 * OnOpen and OnClose animate. An availability toggle, shown once any fiche child is open today,
 * hides unavailable items and their 3D data. Select and Deselect forward to the node's item and
 * track currentSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbMainList : BaseListBehavior, IMenu<AlbMainListStyle, AlbMainListData>
{
    public Text titleTxt, descriptionTxt;

    public Image logo;

    public GameObject InfosMenu;

    public Toggle availabilityFilter;
    public GridLayoutGroup gridItemsFiche;
    public GridLayoutGroup gridItemsMenus;
    public ScrollRect gridItemsScroll;

    /// <summary>
    /// Child node to its created item; Select, Deselect and the filter methods only act on nodes
    /// found here.
    /// </summary>
    protected Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>> mCurrentItemsByData = new Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>>();

    private Style currentStyle;
    /// <summary>
    /// Counters reset and rebuilt by CreateAllItems; the two per-kind totals decide both grid
    /// layouts.
    /// </summary>
    private int totalItems;
    private int totalMenuItem;
    private int totalFicheItem;
    /// <summary>
    /// Created only when the style enables the fake map; null otherwise, which OnOpen and OnClose
    /// check.
    /// </summary>
    private RectTransform mapAsBackground;
    /// <summary>
    /// Node last selected through Select; set to null when Deselect hits a listed node.
    /// </summary>
    private DataNode currentSelected;

    public RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }
    public bool IsPopup { get { return false; } }

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();

        CurrentData = pDesc;
        RectTr.SetParent(pParent);

        currentStyle = pStyle;
        // String containment, not path equality: a current url of /a/b contains a node url of /a,
        // so that node counts as a parent menu.
        bool isParentMenu = BaseApplication.GetInstance().MenuMgr.CurrentUrl.Contains(CurrentData.Url);

        // The list starts 1440 units aside: side 0 goes to +1440 when isParentMenu and to -1440
        // otherwise, while other sides do the reverse.
        float offset = 1440;
        if (BrirelioMenuManager.GetSideIndex(CurrentData) == 0)
        {
            offset = (isParentMenu ? offset : -offset);
        }
        else
        {
            offset = (isParentMenu ? -offset : offset);
        }

        RectTr.anchoredPosition = new Vector2(offset, 0);
        RectTr.localScale = Vector3.one;

        // The coroutine fills items, counts and the toggle state later, so none of these are ready
        // when Init returns.
        StartCoroutine(CreateAllItems());

        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children, null);

        SetMenuInfo();

        SetFakeMap(isParentMenu);

        SetupFilterTextInCurrentLanguage();
        // Every change of the toggle calls ToggleFilter with the new value.
        availabilityFilter.onValueChanged.AddListener(ToggleFilter);
    }

    void SetupFilterTextInCurrentLanguage()
    {
        string text = LanguageManager.GetValue("AvailableJalrobex");
        // The null-conditional lets a missing Label child leave the text untouched instead of
        // throwing.
        Text label = availabilityFilter.transform.Find("Label")?.GetComponent<Text>();

        if (label != null)
        {
            label.text = text;
        }
    }

    private void SetFakeMap(bool parentToChild)
    {
        // Only the string true, in any letter case, enables the fake map; any other value leaves
        // mapAsBackground null.
        if (currentStyle.GetString(AlbMainListStyle.useFakeMap).ToLower() == "true")
        {
            // Parented to the main canvas as the first sibling, so it is drawn behind the other
            // canvas children, at 1920 x 1080.
            mapAsBackground = new GameObject("FakeMap").AddComponent<RectTransform>();
            mapAsBackground.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
            mapAsBackground.SetAsFirstSibling();
            Image back = mapAsBackground.gameObject.AddComponent<Image>();
            back.sprite = currentStyle.GetSprite(AlbMainListStyle.bgImage);
            back.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1920);
            back.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1080);
            // Same side table as the list, but with a full screen width of 1920.
            float offset = 1920;
            if (BrirelioMenuManager.GetSideIndex(CurrentData) == 0)
            {
                offset = (parentToChild ? offset : -offset);
            }
            else
            {
                offset = (parentToChild ? -offset : offset);
            }

            back.rectTransform.anchoredPosition = new Vector2(offset, 0);
        }
    }

    private void SetMenuInfo()
    {
        // Title and text come from the node content under the Value of the subTitle and text keys;
        // an empty one hides its Text object.
        string title = (string)CurrentData.ContentNode[AlbMainListData.subTitle.Value];
        string txt = (string)CurrentData.ContentNode[AlbMainListData.text.Value];

        List<MediaInfo> MI = new List<MediaInfo>();
        // Only media entries that MediaInfo reads as images are kept; the key comes from
        // AlbFicheRandoData.Medias.
        if (CurrentData.ContentNode[AlbFicheRandoData.Medias.Value] != null)
        {
            for (int i = 0; i < CurrentData.ContentNode[AlbFicheRandoData.Medias.Value].Count; i++)
            {
                MediaInfo tmpMI = new MediaInfo(CurrentData.ContentNode[AlbFicheRandoData.Medias.Value][i]);
                if (tmpMI.type == MediaInfo.MediaType.Image)
                {
                    MI.Add(tmpMI);
                }
            }
        }

        // The info panel is shown and moved under FullMenu if there is an image, a title or a
        // text; with none of them it is deactivated.
        if (MI.Count > 0 || !string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(txt))
        {
            InfosMenu.SetActive(true);
            InfosMenu.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform.Find("FullMenu"));
            InfosMenu.transform.RectR().anchoredPosition = Vector2.zero;
            if (!string.IsNullOrEmpty(title))
            {
                titleTxt.text = title;
            }
            else
            {
                titleTxt.gameObject.SetActive(false);
            }

            if (!string.IsNullOrEmpty(txt))
            {
                descriptionTxt.text = txt;
            }
            else
            {
                descriptionTxt.gameObject.SetActive(false);
            }

            if (MI.Count > 0 && MI[0].type == MediaInfo.MediaType.Image)
            {
                logo.sprite = TexturesUtils.SpriteFromFile(MI[0].LocalUrl);
                // Height keeps the image aspect at a width of 480; a 960 x 540 texture gives
                // ceil(480 * 540 / 960) = 270.
                int height = Mathf.CeilToInt(480f * logo.sprite.texture.height / logo.sprite.texture.width);
                logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }
            else
            {
                logo.gameObject.SetActive(false);
            }
        }
        else
        {
            InfosMenu.SetActive(false);
        }

        // An active panel is parked one screen height down, overriding the zero set above, so
        // OnOpen can slide it up.
        if (InfosMenu.activeSelf)
            InfosMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1080);
    }

    public void ShowAllContent()
    {
        // Undoes FilterContent: every child is shown again in 3D and every item is reactivated.
        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children, null);
        foreach (var kvp in mCurrentItemsByData)
        {
            kvp.Value.RectTr.gameObject.SetActive(true);
        }
    }

    public void FilterContent()
    {
        // The date is formatted as yyyy-MM-dd, the key format looked up in statusByDate.
        string today = DateTime.Now.ToString("yyyy-MM-dd");

        foreach (var kvp in mCurrentItemsByData)
        {
            bool available = IsServiceAvailable(kvp.Key, today);
            kvp.Value.RectTr.gameObject.SetActive(available);
            BaseApplication.GetInstance().Disp3D.SetDataVisible(kvp.Key, available);
        }
    }

    private bool IsServiceAvailable(DataNode node, string date_yyyyMMdd)
    {
        // This checks for a dispos entry on this list's own behaviour; without it, or without an
        // AvailabilityModule, every node counts as unavailable.
        bool isAvailable = CurrentData.Behaviour.ModulesNode["dispos"] != null;
        if (BaseApplication.GetModule(out AvailabilityModule dispoModule) && isAvailable)
        {
            AvailabilityModule.AvailableInfos availability = dispoModule.GetAvailablity(node);
            // Open only when today's status is Open; a missing date counts as Unknown, and a null
            // result as unavailable.
            return availability != null && availability.statusByDate.GetValueOrDefault(date_yyyyMMdd, AvailabilityModule.Status.Unknown) == AvailabilityModule.Status.Open;
        }

        return false;
    }

    /// <summary>
    /// Handler of the availability toggle. The left panel stays visible when the filter is off or
    /// the selected node is available.
    /// </summary>
    public void ToggleFilter(bool enabled)
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd");

        //only enable left panel if available
        SetLeftPanelVisible(IsServiceAvailable(currentSelected, today) || !enabled);

        if (enabled)
        {
            FilterContent();
        }
        else
        {
            ShowAllContent();
        }
    }

    /// <summary>
    /// Children with template AlbMenuItem go to the menu grid; every other child goes to the fiche
    /// grid.
    /// </summary>
    bool IsMenu(DataNode node)
    {
        return node.Behaviour.MenuItemTemplate == "AlbMenuItem";
    }

    protected virtual IEnumerator CreateAllItems()
    {
        totalItems = 0;
        totalFicheItem = 0;
        totalMenuItem = 0;

        mCurrentItemsByData.Clear();

        var sortedHierarchy = FilterSortAndPackChildren(CurrentData);

        string date = DateTime.Now.ToString("yyyy-MM-dd");
        // The toggle starts hidden and turns on once any fiche child is available today; after
        // that it stays on for the rest of the run.
        availabilityFilter.gameObject.SetActive(false);

        foreach (var group in sortedHierarchy)
        {
            foreach (DataNode child in group.Value)
            {
                // Duplicates are skipped with a warning, so counts and items cover each node once.
                if (mCurrentItemsByData.ContainsKey(child))
                {
                    Debug.LogWarning("AlbMainList : The same data is defined twice : " + child.Url);
                    continue;
                }

                bool IsMenuItem = IsMenu(child);

                Transform parent = gridItemsFiche.transform;
                if (IsMenuItem)
                {
                    parent = gridItemsMenus.transform;
                    totalMenuItem++;
                }
                else
                {
                    totalFicheItem++;
                }

                mCurrentItemsByData.Add(child, CreateItem(child, parent, "", null));

                CoroutineObject.StartCoroutineInParallel(CurrentData.Name, mCurrentItemsByData[child].OnOpen());
                totalItems++;

                if (!IsMenuItem)
                {
                    bool isAvailable = IsServiceAvailable(child, date);
                    // Each fiche item shows its DispoAndName/AvailabilityIcon child only when the
                    // node is available today.
                    mCurrentItemsByData[child].RectTr.Find("DispoAndName/AvailabilityIcon").gameObject.SetActive(isAvailable);

                    availabilityFilter.gameObject.SetActive(isAvailable || availabilityFilter.gameObject.activeSelf);
                }

                // Waits a frame while more than 5 OnOpen coroutines of this list are running.
                while (CoroutineObject.GetParallelCoroutine(CurrentData.Name) > 5)
                    yield return null;
            }
        }

        // Both grids are sized once, after all items exist.
        SetGridFicheSize(totalFicheItem, totalMenuItem);
        SetGridMenuSize(totalMenuItem, totalFicheItem);
    }

    private void SetGridFicheSize(int ficheCount, int menuCount)
    {
        // The fiche scroll area's right edge is pulled in by 360 for one menu item and by 720 for
        // two or more, leaving room for the menu grid.
        int padding = 0;
        if (menuCount == 1)
        {
            padding = 360;
        }
        else if (menuCount >= 2)
        {
            padding = 720;
        }

        gridItemsScroll.transform.RectR().offsetMax = new Vector2(-padding, -25);

        // Two rows only for up to 8 fiches with no menus, else three. With 10 fiches, cell width w
        // and spacing s, there are ceil(10/3) = 4 columns and a width of 4w + 3s + 20.
        gridItemsFiche.constraintCount = ficheCount <= 8 && menuCount == 0 ? 2 : 3;
        gridItemsFiche.padding = new RectOffset(10, 10, 0, 5);

        // Up to 8 fiches the scroll is clamped; more allow elastic overscroll.
        gridItemsScroll.movementType = ficheCount <= 8 ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;

        int colCount = Mathf.CeilToInt((float)ficheCount / gridItemsFiche.constraintCount);
        int width = colCount * (int)gridItemsFiche.cellSize.x + (colCount - 1) * (int)gridItemsFiche.spacing.x;
        width += gridItemsFiche.padding.right + gridItemsFiche.padding.left;

        gridItemsFiche.transform.RectR().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    private void SetGridMenuSize(int menuCount, int ficheCount)
    {
        // With no menu children the menu grid is hidden and left unsized.
        if (menuCount == 0)
        {
            gridItemsMenus.gameObject.SetActive(false);
            return;
        }
        else
        {
            gridItemsMenus.gameObject.SetActive(true);
        }

        int padding = 0;
        // With only menus there is no inset: 1 row up to 7 menus, 2 beyond. One menu beside fiches
        // gets a 1080 inset past 6 fiches, else 720. Two or more menus get 720, with 1 row up to 3
        // menus and 2 beyond.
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
            if (ficheCount > 6)
            {
                padding = 1080;
            }
            else
            {
                padding = 720;
            }

            gridItemsMenus.constraintCount = 1;
        }
        else
        {
            padding = 720;
            if (menuCount <= 3)
            {
                gridItemsMenus.constraintCount = 1;
            }
            else
            {
                gridItemsMenus.constraintCount = 2;
            }
        }

        // The width left after the inset is split across the columns and 270 across the rows. For
        // example, 5 menus with fiches give 2 rows, 3 columns and cells of (1440 - 720) / 3 = 240
        // by 135.
        gridItemsMenus.cellSize = new Vector2((1440 - padding) / Mathf.CeilToInt((float)menuCount / gridItemsMenus.constraintCount), 270 / gridItemsMenus.constraintCount);

        // offsetMin.x pushes the grid's left edge right by the inset.
        gridItemsMenus.transform.RectR().offsetMin = new Vector2(padding, 0);
    }

    public IEnumerator OnOpen()
    {
        // Fiche rows are packed tighter (5 instead of 15) when the availability toggle is shown.
        int vert = availabilityFilter.gameObject.activeSelf ? 5 : 15;
        gridItemsFiche.spacing = new Vector2(10, vert);
        // Content fitters are refreshed before the slide and again after it, once the layout has
        // moved.
        InfosMenu.GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        GetComponentInChildren<ContentFitterRefresh>().RefreshContentFitters();
        // The list, the optional map and the active info panel are all sent to zero through one
        // animation group.
        UIAnim_Group group = new UIAnim_Group(false);
        group.AddAnimation(new UIAnim_GoToPosition(0.3f, RectTr, Vector2.zero));

        if (mapAsBackground != null)
        {
            group.AddAnimation(new UIAnim_GoToPosition(0.3f, mapAsBackground, Vector2.zero));
        }

        if (InfosMenu.activeSelf)
        {
            group.AddAnimation(new UIAnim_GoToPosition(0.3f, InfosMenu.GetComponent<RectTransform>(), Vector3.zero));
        }

        yield return group.DoAnimation();
        GetComponentInChildren<ContentFitterRefresh>().RefreshContentFitters();
    }

    public IEnumerator OnClose()
    {
        // 3D data of the children is hidden immediately, before the slide starts.
        BaseApplication.GetInstance().Disp3D.HideData(CurrentData.Children, null);
        UIAnim_Group group = new UIAnim_Group(false);

        // Same side table as Init, but tested against NextUrl. Side 0 with a containing next url
        // sends the list to +1440 and the map to +1920.
        bool isParentMenu = BaseApplication.GetInstance().MenuMgr.NextUrl.Contains(CurrentData.Url);
        float listOffset;
        float mapOffset;

        if (BrirelioMenuManager.GetSideIndex(CurrentData) == 0)
        {
            listOffset = isParentMenu ? 1440 : -1440;
            mapOffset = isParentMenu ? 1920 : -1920;
        }
        else
        {
            listOffset = isParentMenu ? -1440 : 1440;
            mapOffset = isParentMenu ? -1920 : 1920;
        }

        group.AddAnimation(new UIAnim_GoToPosition(0.3f, RectTr, new Vector3(listOffset, 0, 0)));

        if (mapAsBackground != null)
        {
            group.AddAnimation(new UIAnim_GoToPosition(0.3f, mapAsBackground, new Vector3(mapOffset, 0, 0)));
        }

        if (InfosMenu.activeSelf)
        {
            // The info panel drops back down to y = -1080.
            group.AddAnimation(new UIAnim_GoToPosition(0.3f, InfosMenu.GetComponent<RectTransform>(), new Vector3(0, -1080, 0)));
        }
        
        yield return group.DoAnimation();

        // The map, the info panel and this object are destroyed after the animation; exceptions
        // from Destroy are swallowed.
        try
        {
            if (mapAsBackground != null)
            {
                Destroy(mapAsBackground.gameObject);

            }

            Destroy(InfosMenu);
            Destroy(gameObject);
        }
        catch { }
    }

    public void Select(DataNode pNode)
    {
        // The previous selection is cleared only when the new node belongs to this list; an
        // unlisted node changes nothing.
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

    public void Deselect(DataNode pNode)
    {
        // Clears currentSelected for any listed node, even one that is not the current selection.
        if (mCurrentItemsByData.ContainsKey(pNode))
        {
            mCurrentItemsByData[pNode].Deselect(pNode);
            currentSelected = null;
        }
    }

    // shows or hides the first child of the full menu
    public void SetLeftPanelVisible(bool value)
    {
        Transform fullMenu = BaseApplication.GetInstance()?.MainCanvas.transform.Find("FullMenu");

        if (fullMenu != null && fullMenu.childCount > 0) {
            fullMenu.GetChild(0).gameObject.SetActive(value);
        }
    }
}
