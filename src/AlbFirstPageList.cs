/*
 * Declares the style and data enumerations for the first-page list, and the list menu itself. Init
 * attaches the list to the main canvas, shifts it one 1920-unit screen width to a side chosen from
 * the current URL, and starts CreateAllItems. CreateAllItems builds one child menu per filtered
 * and sorted child node and opens them in parallel, limiting how many run at once. OnOpen slides
 * the list to the origin, and OnClose slides it out toward the side of the next URL and then
 * destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region Styles

public class AlbFirstPageListStyle : InfosEnum
{
    public static AlbFirstPageListStyle toDefine = new AlbFirstPageListStyle("AlbFirstPageList_todefine", InfosType.String, "not defined");

    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "AlbFirstPageList"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public AlbFirstPageListStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}

#endregion

#region Datas

public class AlbFirstPageListData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "AlbFirstPageList"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public AlbFirstPageListData(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}

#endregion

public class AlbFirstPageList : BaseListBehavior, IMenu<AlbFirstPageListStyle, AlbFirstPageListData>
{
    #region IMenu implementation

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsSelected { get; set; }

    public bool IsPopup { get { return false; } }


    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;

        RectTr.SetParent(BaseApplication.GetInstance().MainCanvas.transform);

        // Side index 0 starts the list at +1920, index 1 at -1920, and any other index in place.
        // OnOpen then animates it to the origin.
        switch (BrirelioMenuManager.GetSideIndex(BaseApplication.GetInstance().MenuMgr.CurrentUrl))
        {
            case 0:
                RectTr.offsetMin = new Vector2(1920, 0);
                RectTr.offsetMax = new Vector2(1920, 0);
                break;
            case 1:
                RectTr.offsetMin = new Vector2(-1920, 0);
                RectTr.offsetMax = new Vector2(-1920, 0);
                break;
            default:
                RectTr.offsetMin = new Vector2(0, 0);
                RectTr.offsetMax = new Vector2(0, 0);
                break;
        }

        RectTr.localScale = Vector3.one;

        StartCoroutine(CreateAllItems());
    }


    protected virtual IEnumerator CreateAllItems()
    {
        mCurrentItems.Clear();
        // The base class returns the children grouped under string keys. Items are created group
        // by group, in the dictionary's order.
        Dictionary<string, List<DataNode>> organizedChildren = FilterSortAndPackChildren(CurrentData);
        foreach (KeyValuePair<string, List<DataNode>> kvp in organizedChildren)
        {
            List<DataNode> lPack = kvp.Value;
            foreach (DataNode child in lPack)
            {
                // Check if not already existing
                if (mCurrentItemsByData.ContainsKey(child))
                {
                    Debug.LogWarning("AlbFirstPageList : The same data is defined twice : " + child.Url);
                    continue;
                }

                // Instanciate item
                mCurrentItemsByData.Add(child, CreateItem(child, RectTr));
                // Each item's opening animation runs in a parallel group named after the current
                // data's name.
                CoroutineObject.StartCoroutineInParallel(CurrentData.Name, mCurrentItemsByData[child].OnOpen());

                // Creation pauses, one frame at a time, while more than five coroutines in this
                // group are still running. This spreads item creation across frames.
                while(CoroutineObject.GetParallelCoroutine(CurrentData.Name) > 5)
                {
                    yield return null;
                }
            }
        }
    }

    public IEnumerator OnOpen()
    {
        UIAnim_GoToPosition lAnim = new UIAnim_GoToPosition(0.3f, RectTr, new Vector3(0f, 0f, 0f), InterpolationType.Lerp, 0f);
        yield return lAnim.DoAnimation();
    }

    public IEnumerator OnClose()
    {
        // NextUrl is the destination, so the list exits toward the side of the page being opened.
        // Side 0 exits to +1920, side 1 to -1920, and any other side animates to the origin.
        string url = BaseApplication.GetInstance().MenuMgr.NextUrl;
                
        Vector3 pos = Vector3.zero;
        switch (BrirelioMenuManager.GetSideIndex(url))
        {
            case 0:
                pos = new Vector2(1920, 0);
                break;
            case 1:
                pos = new Vector2(-1920, 0);
                break;
        }

        UIAnim_GoToPosition lAnim = new UIAnim_GoToPosition(0.3f, RectTr, pos, InterpolationType.Lerp, 0f);
        yield return lAnim.DoAnimation();
        try
        {
            Destroy(gameObject);
        }
        catch { }
    }

    public void Select(DataNode pNode) { }

    public void Deselect(DataNode pNode) { }

    #endregion

    #region Properties and members

    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();
    /// <summary>
    /// Holds one entry per child node created by CreateAllItems. The entries are used to detect
    /// duplicates.
    /// </summary>
    protected Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>> mCurrentItemsByData = new Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>>();

    #endregion
}
