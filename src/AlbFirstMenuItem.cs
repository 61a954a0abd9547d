/*
 * Pairs a data descriptor for "AlbFirstMenuItem" menu items with a menu item component
 * implementing IMenu. Init parents the item and applies two style values, a minimum width and a
 * background sprite. OnOpen and the selection methods do nothing, and OnClose destroys the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AlbFirstMenuItemData : InfosEnum {
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "AlbFirstMenuItem";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.MenuItem;
    }

    /// <summary>
    /// All descriptor settings come from the overrides; the constructor only forwards name, type
    /// and description with the Brirelio template.
    /// </summary>
    public AlbFirstMenuItemData(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }
}

public class AlbFirstMenuItem : MonoBehaviour, IMenu<AlbFirstMenuItemStyle,AlbFirstMenuItemData>{
    public RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }

    public bool IsPopup => false;

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);

        GetComponent<LayoutElement>().minWidth = pStyle.GetInteger(AlbFirstMenuItemStyle.minWidth);
        // GetComponentInChildren checks this object before its children, so the first Image found
        // in that order gets the sprite.
        GetComponentInChildren<Image>().sprite = pStyle.GetSprite(AlbFirstMenuItemStyle.bgImage);
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }

    public IEnumerator OnClose()
    {
        // Any exception from Destroy is swallowed so the coroutine still ends normally.
        try
        {
            Destroy(gameObject);
        }
        catch { }

        yield break;
    }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }

    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();
    protected Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>> mCurrentItemsByData = new Dictionary<DataNode, IMenu<InfosEnum, InfosEnum>>();
}
