/*
 * Sets up "AlbMobMenuItem" menu items with three parts: a style class whose one key is a
 * placeholder string, a data descriptor, and the IMenu component. Init only parents the item and
 * shows the data node's name. OnClose destroys it, and the remaining members do nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AlbMobMenuItemStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "AlbMobMenuItem";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.MenuItem;
    }

    /// <summary>
    /// The only style key, declared with a String value type; Init does not look it up.
    /// </summary>
    public static AlbMobMenuItemStyle toDefine = new AlbMobMenuItemStyle("AlbMobMenuItem_todefine", InfosEnum.InfosType.String, "not defined");

    public AlbMobMenuItemStyle(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }
}

public class AlbMobMenuItemData : InfosEnum {
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "AlbMobMenuItem";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.MenuItem;
    }

    public AlbMobMenuItemData(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }
}

public class AlbMobMenuItem : MonoBehaviour, IMenu<AlbMobMenuItemStyle,AlbMobMenuItemData>{
    public RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }

    public bool IsPopup => false;

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);

        // GetComponentInChildren searches this object first, then its children, and the first Text
        // found gets the node's name.
        GetComponentInChildren<Text>().text = CurrentData.Name;
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }

    public IEnumerator OnClose()
    {
        // Exceptions from Destroy are caught and ignored, so the enumerator always completes.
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
}
