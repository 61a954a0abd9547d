/*
 * Builds the main list menu for one DataNode: Init parks it off-screen and sets up the dispo
 * filter button, OnOpen slides it in while CreateAllItems builds one child menu per child node,
 * and OnClose slides it out and destroys it. Child nodes arrive grouped from
 * FilterSortAndPackChildren, with a separator for each named group. The filter hides items by
 * today's availability or by open/close state, and the 3D view is updated to match. Scroll
 * positions and filter states sit in static dictionaries keyed by DataNode, so they outlive each
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// On avait besoin d'un SimpleList pour l'utiliser par défaut comme menu principal, 
// car le menu principal doit dépendre d'une fiche. Voir BaseApplication.Start

public class SimpleListMenu : BaseListBehavior, IMenu<SimpleListMenuStyle, SimpleListMenuData>
{
    protected const int itemHeight = 60;

    /// <summary>
    /// Empties the static scroll store, so any menu opened afterwards starts at the top again.
    /// </summary>
    public static void ClearSavePosition()
    {
        saveScrollPositionByData.Clear();
    }

    public DataNode CurrentData { get; set; }
    public RectTransform RectTr { get; set; }
    protected bool mItemCreated;
    public bool IsPopup
    {
        get
        {
            return false;
        }
    }
    public bool IsSelected { get; set; }
    /// <summary>
    /// Filter toggle; its children Block/dispoButtonON and Block/dispoButtonOff show the state.
    /// OnOpen moves it outside this object, which is why OnClose destroys it separately.
    /// </summary>
    public Button dispo;
    public virtual void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {

        if (pDesc == CurrentData)
        {
            // Parfois le script peut être appelé plusieurs fois de suite, on évite ça ici
            return;
        }

        _UsedStyle = pStyle;

        GetComponent<Image>().color = pStyle.GetColor(SimpleListMenuStyle.BackgroundColor);

        mCurrentItems.Clear();
        CurrentData = pDesc;
        RectTr = GetComponent<RectTransform>();
        RectTr.SetParent(pParent);
        // Setting both offsets to -500 parks the panel 500 units left of its place; OnOpen slides
        // them back to zero.
        RectTr.offsetMin = new Vector2(-500, 0);
        RectTr.offsetMax = new Vector2(-500, 0);
        RectTr.localScale = Vector3.one;

        // Order matters: InitOpenClose gives up when InitAvailability has already shown the
        // button, so the availability filter wins.
        InitAvailability();
        InitOpenClose();
    }

    private Style _UsedStyle;

    private List<DataNode> nodeFiltered = new List<DataNode>();

    /// <summary>
    /// Contients les savePositions
    /// </summary>
    protected static Dictionary<DataNode, float> saveScrollPositionByData = new Dictionary<DataNode, float>();
    
    /// <summary>
    /// Filter flag per node, shared by all instances so that reopening a node keeps its state;
    /// entries start at false.
    /// </summary>
    private static Dictionary<DataNode, bool> availableFiltersOn = new Dictionary<DataNode, bool>();

    /// <summary>
    /// contient le numéro de page courant 
    /// </summary>
    private static Dictionary<DataNode, int> savePagesByData = new Dictionary<DataNode, int>();


    private void InitAvailability()
    {
        // The button is shown only if the node's behaviour declares a dispos module.
        bool usableDispos = CurrentData.Behaviour.ModulesNode["dispos"] != null;
        dispo.gameObject.SetActive(usableDispos);

        dispo.GetComponentInChildren<Text>(true).text = LanguageManager.GetValue("AvailableJalrobex");
        Style.ApplyOnText("FicheList_buttons", dispo.GetComponentInChildren<Text>(true));


        dispo.onClick.RemoveAllListeners();
        dispo.onClick.AddListener(AvailableClicked);

        // The ON/Off visuals are set here only when some child is marked Close for today; a child
        // with no entry for today counts as not closed.
        if (BaseApplication.GetModule(out AvailabilityModule availabilityModule) && usableDispos)
        {
            bool hasClosedProviders = false;
            for (int i = 0; i < CurrentData.Children.Count; i++)
            {
                var av = availabilityModule.GetAvailablity(CurrentData.Children[i]);
                // Local date as yyyy-MM-dd, the key form looked up in statusByDate.
                string today = System.DateTime.Now.ToString("yyyy-MM-dd");
                if (av != null && av.statusByDate.ContainsKey(today))
                    hasClosedProviders |= av.statusByDate[today] == AvailabilityModule.Status.Close;
            }

            if (hasClosedProviders)
            {
                if (!availableFiltersOn.ContainsKey(CurrentData))
                    availableFiltersOn.Add(CurrentData, false);
                

                dispo.transform.Find("Block/dispoButtonON").gameObject.SetActive(availableFiltersOn[CurrentData]);
                dispo.transform.Find("Block/dispoButtonOff").gameObject.SetActive(!availableFiltersOn[CurrentData]);
            }
        }
    }

    private void InitOpenClose()
    {

        if (dispo.gameObject.activeSelf)
            return;

        if (!BaseApplication.GetModule(out OpenCloseModule openCloseModule))
            return;

        bool hasOpenProviders = false;
        // Reading a child's open/close id may throw; the exception is swallowed and anything found
        // before it stands, so a scan that finds no OPEN child, failing or not, leaves the button
        // hidden.
        try
        {


            for (int i = 0; i < CurrentData.Children.Count; i++)
            {
                if (openCloseModule.GetInfoIfExists(CurrentData.Children[i].ContentNode[SkiMenuItemData.OpenCloseId.Value].Value, out OpenCloseModule.OpenState state))
                    hasOpenProviders |= state == OpenCloseModule.OpenState.OPEN;
            }
        }
        catch
        {

        }
        
        if (!hasOpenProviders)
            return;

        dispo.gameObject.SetActive(hasOpenProviders);

        dispo.GetComponentInChildren<Text>().text = LanguageManager.GetValue("AvailableJalrobex_OpenClose");
        Style.ApplyOnText("FicheList_buttons", dispo.GetComponentInChildren<Text>());

        dispo.onClick.RemoveAllListeners();
        dispo.onClick.AddListener(AvailableClicked);

        if (hasOpenProviders)
        {
            if (!availableFiltersOn.ContainsKey(CurrentData))
                availableFiltersOn.Add(CurrentData, false);

            dispo.transform.Find("Block/dispoButtonON").gameObject.SetActive(availableFiltersOn[CurrentData]);
            dispo.transform.Find("Block/dispoButtonOff").gameObject.SetActive(!availableFiltersOn[CurrentData]);
        }

    }

    /// <summary>
    /// Clears the item list and rebuilds it from the grouped children. A separator is added only
    /// when there are several groups, and never for an empty group or the cNoPack group: group A
    /// with 3 nodes plus cNoPack with 2 gives header A, three items, then two items. Nodes already
    /// in mCurrentItemsByData are logged and skipped, and null items are dropped. mItemCreated
    /// turns true only at the end, and OnOpen waits for it.
    /// </summary>
    protected virtual IEnumerator CreateAllItems()
    {
        mItemCreated = false;
        mCurrentItems.Clear();



        Dictionary<string, List<DataNode>> lDicData = FilterSortAndPackChildren(CurrentData);

        foreach (KeyValuePair<string, List<DataNode>> item in lDicData)
        {
            if (lDicData.Keys.Count > 1 && item.Value.Count > 0 && item.Key != cNoPack)
                CreateSeparator(item.Key);

            foreach (var lItemData in item.Value)
            {

                if (mCurrentItemsByData.ContainsKey(lItemData))
                {
                    Debug.LogWarning("SimpleList : The same data is defined twice : " + lItemData.Url);
                }
                else
                {
                    var itemMenu = CreateItem(lItemData, RectTr, "", null);
                    if (itemMenu == null)
                        continue;

                    mCurrentItemsByData.Add(lItemData, itemMenu);
                    mCurrentItems.Add(itemMenu);
                    // Item OnOpen coroutines run in a group named after the current node; the loop
                    // below yields frames while more than five of them are running, spreading
                    // creation over several frames.
                    CoroutineObject.StartCoroutineInParallel(CurrentData.Name, mCurrentItemsByData[lItemData].OnOpen());
                }
                while (CoroutineObject.GetParallelCoroutine(CurrentData.Name) > 5)
                    yield return null;
            }
        }

        mItemCreated = true;

    }

    /// <summary>
    /// Flips this node's filter flag and reapplies it to all items. Flag on with a dispos module:
    /// only items whose status today is Open stay, and a missing status hides the item. Flag on
    /// otherwise, with an OPEN child: only OPEN items stay. Flag off: all items are shown. The
    /// hidden and shown nodes then go to the 3D displayer so the map matches the list.
    /// </summary>
    private void AvailableClicked()
    {

        // A node with no entry reads as false, so its first click turns the filter on.
        availableFiltersOn[CurrentData] = !availableFiltersOn.GetValueOrDefault(CurrentData);
        dispo.transform.Find("Block/dispoButtonON").gameObject.SetActive(availableFiltersOn[CurrentData]);
        dispo.transform.Find("Block/dispoButtonOff").gameObject.SetActive(!availableFiltersOn[CurrentData]);

        bool usableDispos = CurrentData.Behaviour.ModulesNode["dispos"] != null;

        bool hasOpenProviders = false;
        List<DataNode> close = new List<DataNode>();
        List<DataNode> open = new List<DataNode>();

        if (BaseApplication.GetModule(out OpenCloseModule openCloseModule))
        {
            for (int i = 0; i < CurrentData.Children.Count; i++)
            {
                if (openCloseModule.GetInfoIfExists(CurrentData.Children[i].ContentNode[SkiMenuItemData.OpenCloseId.Value].Value, out OpenCloseModule.OpenState state))
                    hasOpenProviders |= state == OpenCloseModule.OpenState.OPEN;
            }
        }

        if (availableFiltersOn[CurrentData] && BaseApplication.GetModule(out AvailabilityModule availabilityModule) && usableDispos)
        {
            AvailabilityModule.AvailableInfos data;

            string today = System.DateTime.Now.ToString("yyyy-MM-dd");

            for (int i = 0; i < mCurrentItems.Count; i++)
            {
                data = availabilityModule.GetAvailablity(mCurrentItems[i].CurrentData);

                if (data != null && data.statusByDate.ContainsKey(today))
                {
                    bool needOpen = data.statusByDate[today] == AvailabilityModule.Status.Open;
                    mCurrentItems[i].RectTr.gameObject.SetActive(needOpen);

                    if (needOpen)
                        open.Add(mCurrentItems[i].CurrentData);
                    else
                        close.Add(mCurrentItems[i].CurrentData);
                }
                else
                {
                    mCurrentItems[i].RectTr.gameObject.SetActive(false);
                    close.Add(mCurrentItems[i].CurrentData);
                }
            }
        }
        else if(availableFiltersOn[CurrentData] && hasOpenProviders)
        {
            for (int i = 0; i < mCurrentItems.Count; i++)
            {
                bool needOpen = openCloseModule.GetInfoIfExists(mCurrentItems[i].CurrentData.ContentNode[SkiMenuItemData.OpenCloseId.Value].Value, out OpenCloseModule.OpenState state) && state == OpenCloseModule.OpenState.OPEN;
                mCurrentItems[i].RectTr.gameObject.SetActive(needOpen);
                if (needOpen)
                    open.Add(mCurrentItems[i].CurrentData);
                else
                    close.Add(mCurrentItems[i].CurrentData);
            }
        }
        else
        {
            for (int i = 0; i < mCurrentItems.Count; i++)
            {
                mCurrentItems[i].RectTr.gameObject.SetActive(true);
                open.Add(mCurrentItems[i].CurrentData);
            }
        }

        Displayer3D displayer = BaseApplication.GetInstance().Disp3D;
        displayer.HideData(close);
        displayer.ShowData(open);
    }

    /// <summary>
    /// Adds a 40-unit-high header from the Separator resource prefab. It is dark grey unless the
    /// style defines SeparatorColor, and its text is recolored only if SeparatorTextColor exists.
    /// It uses _UsedStyle, so Init must have run.
    /// </summary>
    private void CreateSeparator(string pName)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Separator"));
        go.transform.SetParent(this.transform);
        go.transform.localScale = Vector3.one;
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(go.GetComponent<RectTransform>().sizeDelta.x, 40);
        go.GetComponentInChildren<Text>().text = pName;
        go.GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
        if (_UsedStyle.InfoExist(SimpleListMenuStyle.SeparatorColor))
        {
            go.GetComponent<Image>().color = _UsedStyle.GetColor(SimpleListMenuStyle.SeparatorColor);
        }

        if (_UsedStyle.InfoExist(SimpleListMenuStyle.SeparatorTextColor))
        {
            go.GetComponentInChildren<Text>().color = _UsedStyle.GetColor(SimpleListMenuStyle.SeparatorTextColor);
        }

    }

    /// <summary>
    /// Destroys the filter button first, since it no longer sits under this object. The scroll
    /// position is saved only for a node that has an entry, which OnOpen adds, and a missing
    /// ScrollRect is ignored. Then the panel slides back to -500 over 0.2 s, the items are removed,
    /// and the object is destroyed a frame later.
    /// </summary>
    public virtual IEnumerator OnClose()
    {
        Destroy(dispo.gameObject);
        StopCoroutine(CreateAllItems());
        Deselect(CurrentData);
        try
        {
            if (saveScrollPositionByData.ContainsKey(CurrentData))
            {
                saveScrollPositionByData[CurrentData] = GetComponentInParent<ScrollRect>().verticalNormalizedPosition;
            }
        }
        catch
        {

        }
        float lStartTime = Time.time;
        float lTime = 0.0f;
        while (lTime < 1.0f)
        {
            lTime = (Time.time - lStartTime) / 0.2f;
            RectTr.offsetMin = Vector2.Lerp(Vector2.zero, new Vector2(-500, 0), lTime);
            RectTr.offsetMax = Vector2.Lerp(Vector2.zero, new Vector2(-500, 0), lTime);

            yield return null;
        }
        RectTr.offsetMin = new Vector2(-500, 0);
        RectTr.offsetMax = new Vector2(-500, 0);

        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            StopCoroutine(mCurrentItems[i].OnOpen());
            RemoveItem(mCurrentItems[i]);
        }
        mCurrentItems.Clear();
        yield return null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The map catches duplicate nodes and serves Select; the list keeps creation order for
    /// filtering and teardown.
    /// </summary>
    protected Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>> mCurrentItemsByData = new Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>>();
    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();

    /// <summary>
    /// Starts item creation, then slides in. A new node's scroll position defaults to 1, the top of
    /// a vertical ScrollRect. On each frame, during the slide and until CreateAllItems ends, the
    /// layout is rebuilt and the saved position reapplied, because every added item changes the
    /// content height and would move the view. Last, the filter button moves to the end of the
    /// active breadcrumb zone; failures there are ignored.
    /// </summary>
    public virtual IEnumerator OnOpen()
    {

        StartCoroutine(CreateAllItems());

        if (!saveScrollPositionByData.ContainsKey(CurrentData))
            saveScrollPositionByData.Add(CurrentData, 1f);

        float lStartTime = Time.time;
        float lTime = 0.0f;
        while (lTime < 1.0f)
        {
            // lTime reaches 1 after 0.2 s: at 0.1 s it is 0.5 and both offsets are (-250, 0).
            // Vector2.Lerp clamps it, so late frames land at zero.
            lTime = (Time.time - lStartTime) / 0.2f;
            RectTr.offsetMin = Vector2.Lerp(new Vector2(-500, 0), Vector2.zero, lTime);
            RectTr.offsetMax = Vector2.Lerp(new Vector2(-500, 0), Vector2.zero, lTime);
            LayoutRebuilder.ForceRebuildLayoutImmediate(RectTr.parent as RectTransform);

            try
            {
                GetComponentInParent<ScrollRect>().verticalNormalizedPosition = saveScrollPositionByData[CurrentData];
            }
            catch
            {

            }

            yield return null;
        }

        while(!mItemCreated)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(RectTr.parent as RectTransform);

            try
            {
                GetComponentInParent<ScrollRect>().verticalNormalizedPosition = saveScrollPositionByData[CurrentData];
            }
            catch
            {

            }
            
            yield return null;
        }


        RectTr.offsetMin = Vector2.zero;
        RectTr.offsetMax = Vector2.zero;
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTr.parent as RectTransform);
        try
        {
            GetComponentInParent<ScrollRect>().verticalNormalizedPosition = saveScrollPositionByData[CurrentData];
        }
        catch
        {

        }
        yield return null;

        try
        {
            var MenuMgr = BaseApplication.GetInstance().MenuMgr.gameObject;
            dispo.gameObject.transform.SetParent(JalrobexMenuManager.GetActiveBreadcrumbZone());
            dispo.gameObject.transform.SetAsLastSibling();
        }
        catch
        {

        }

    }

    /// <summary>
    /// Deselects every other item, selects the one for pNode and scrolls to it; a node without an
    /// item changes nothing.
    /// </summary>
    public virtual void Select(DataNode pNode)
    {
        Debug.Log("select : " + pNode.Name);
        if (mCurrentItemsByData.ContainsKey(pNode))
        {
            var itemSelected = mCurrentItemsByData[pNode];

            IMenu<InfosEnum, InfosEnum> elem = null;
            for (int i = 0; i < mCurrentItems.Count; i++)
            {
                if (mCurrentItems[i] == itemSelected)
                    elem = mCurrentItems[i];
                else
                    mCurrentItems[i].Deselect(pNode);
            }
            if (elem != null)
                elem.Select(pNode);

            if (itemSelected != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(RectTr);
                LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetComponentInParent<ScrollRect>().GetComponent<RectTransform>());
                try
                {
                    // The target comes from the content height, the item's y and a margin of four
                    // item heights. Example: view 800, content 2000, item y -600, height 60: total
                    // scroll 1200, viewBottom 2000 - 600 - 800 + 120 = 720, position 0.6. A
                    // failure inside leaves the scroll as it was.
                    float viewHeight = (GetComponentInParent<ScrollRect>().transform as RectTransform).rect.size.y;
                    float elemY = itemSelected.RectTr.anchoredPosition.y;
                    float elemContainerSrollOffset = itemSelected.RectTr.rect.size.y * 4;
                    float contentHeight = RectTr.rect.size.y;
                    float totalScrollSize = RectTr.rect.size.y - viewHeight;
                    float viewBottom = contentHeight + elemY - viewHeight + elemContainerSrollOffset / 2;
                    GetComponentInParent<ScrollRect>().verticalNormalizedPosition = viewBottom / totalScrollSize;
                }
                catch
                {

                }
            }
        }
    }

    /// <summary>
    /// Ignores pNode and deselects every item, passing each item its own node.
    /// </summary>
    public void Deselect(DataNode pNode)
    {
        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            mCurrentItems[i].Deselect(mCurrentItems[i].CurrentData);
        }
    }
}
