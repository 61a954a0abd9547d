/*
 * Builds a full-screen list menu under the canvas object FullMenu: a background sprite and one
 * AlbFullMenuItem per child data node placed in a grid. Init must run first; it positions the
 * panel off-screen, then starts CreateAllItems as a coroutine. That coroutine fills
 * mCurrentItemsByData, opens the items in a throttled parallel group named after the current node,
 * and finally sizes the grid. OnOpen slides the panel to zero, and OnClose slides it away,
 * mirrored by MenuMgr.NextUrl, before destroying it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AlbFullMenuListStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbFullMenuList";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public AlbFullMenuListStyle(string name, InfosType type, string desc)
        : base(name, type, desc, Template.Brirelio)
    {
    }

    /// <summary>
    /// Style key for the background sprite, which Init assigns to the child named Image.
    /// </summary>
    public static AlbFullMenuListStyle backgroundImage = new AlbFullMenuListStyle("AlbFullMenuList_backgroundImage", InfosType.Image, "(1920x1080) Image en fond, les items seront ajoutées devant la moitié basse");
}

public class AlbFullMenuListData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "AlbFullMenuList";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public AlbFullMenuListData(string name, InfosType type, string desc)
        : base(name, type, desc, Template.Brirelio)
    {
    }
}

public class AlbFullMenuList : BaseListBehavior, IMenu<AlbFullMenuListStyle, AlbFullMenuListData>
{
    /// <summary>
    /// Grid found under the child named Grid; CreateAllItems parents every item to it, and
    /// SetGridSize rewrites its constraint and cell size.
    /// </summary>
    private GridLayoutGroup gridItems;

    public RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }

    public bool IsPopup { get { return false; } }

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        pParent = BaseApplication.GetInstance().MainCanvas.transform.Find("FullMenu");
        RectTr.SetParent(pParent);

        Vector2 destination = new Vector2(0, 0);
        int sideIndex = BrirelioMenuManager.GetSideIndex(CurrentData);
        // Side 0 starts at x = -1920, side 1 at +1920, and anything else at zero; off the /home
        // url the sign flips.
        switch (sideIndex)
        {
            case 0:
                destination = new Vector2(-1920f, 0);
                break;
            case 1:
                destination = new Vector2(1920f, 0);
                break;
            default:
                destination = new Vector2(0, 0);
                break;
        }

        if (BaseApplication.GetInstance().MenuMgr.CurrentUrl != "/home")
        {
            destination.x = -destination.x;
        }

        RectTr.offsetMax = RectTr.offsetMin = destination;
        RectTr.localScale = Vector3.one;

        //Background image
        RectTr.Find("Image").GetComponent<Image>().sprite = pStyle.GetSprite(AlbFullMenuListStyle.backgroundImage);

        //Items container
        gridItems = RectTr.Find("Grid").GetComponent<GridLayoutGroup>();

        // Item creation runs as a coroutine so it can yield between items; Init returns before any
        // item exists.
        StartCoroutine(CreateAllItems());
    }

    protected virtual IEnumerator CreateAllItems()
    {
        mCurrentItemsByData.Clear();
        // Children come back as lists keyed by string; the two loops just walk every list in turn.
        Dictionary<string, List<DataNode>> childrenPackedByKeyWord = FilterSortAndPackChildren(CurrentData);

        foreach (var elem in childrenPackedByKeyWord)
        {
            foreach (var subElem in elem.Value)
            {
                // A node that already has an item is skipped with a warning, so each node gets
                // exactly one item.
                if (!mCurrentItemsByData.ContainsKey(subElem))
                {
                    mCurrentItemsByData.Add(subElem, CreateItem(subElem, gridItems.transform, "AlbFullMenuItem"));
                    // Each item's OnOpen runs in a parallel group keyed by the current node's
                    // name, which the throttle below counts.
                    CoroutineObject.StartCoroutineInParallel(CurrentData.Name, mCurrentItemsByData[subElem].OnOpen());
                }
                else
                {
                    Debug.LogWarning("AlbFirstPageList : The same data is defined twice : " + subElem.Url);
                }

                // Throttle: while more than 5 coroutines of that group are running, wait a frame
                // before creating the next item.
                while (CoroutineObject.GetParallelCoroutine(CurrentData.Name) > 5)
                {
                    yield return null;
                }
            }
        }

        // The grid is sized once, after all items exist, from the count of distinct nodes.
        SetGridSize(mCurrentItemsByData.Count);
    }

    private void SetGridSize(int itemCount)
    {
        // The code treats constraintCount as rows, dividing the 540 height by it: one row for up
        // to two items, two rows otherwise.
        if(itemCount <= 2)
        {
            gridItems.constraintCount = 1;
        }
        else
        {
            gridItems.constraintCount = 2;
        }

        // Example: 5 items give 2 rows, ceil(5/2) = 3 columns and cells of 640 x 270. With 0
        // items, Mathf.Max keeps 1 column, giving 1920 x 540. Integer division truncates, so 7
        // items on 2 rows give 4 columns of 480.
        int columnCount = Mathf.Max(1, Mathf.CeilToInt(itemCount / (float)gridItems.constraintCount));
        gridItems.cellSize = new Vector2(1920 / columnCount, 540 / gridItems.constraintCount);
    }

    public IEnumerator OnOpen()
    {
        UIAnim_GoToPosition slideRight = new UIAnim_GoToPosition(0.3f, RectTr, Vector3.zero, InterpolationType.Lerp, 0);
        yield return slideRight.DoAnimation();
    }

    public IEnumerator OnClose()
    {
        Vector3 destination = Vector3.zero;
        // Same side table as Init, but the mirroring checks MenuMgr.NextUrl rather than
        // CurrentUrl.
        switch (BrirelioMenuManager.GetSideIndex(CurrentData))
        {
            case 0:
                destination = new Vector3(-1920f, 0, 0);
                break;
            case 1:
                destination = new Vector3(1920f, 0, 0);
                break;
            default:
                destination = Vector3.zero;
                break;
        }

        if (BaseApplication.GetInstance().MenuMgr.NextUrl != "/home")
        {
            destination.x = -destination.x;
        }

        UIAnim_GoToPosition slideLeft = new UIAnim_GoToPosition(0.3f, RectTr, destination, InterpolationType.Lerp, 0);
        yield return slideLeft.DoAnimation();
        // Destroyed only after the slide finishes; exceptions from Destroy are swallowed.
        try
        { Destroy(this.gameObject); }
        catch { }
    }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }

    /// <summary>
    /// Maps each child node to the item created for it; cleared at the start of each CreateAllItems
    /// run.
    /// </summary>
    protected Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>> mCurrentItemsByData = new Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>>();
}
