/*
 * Defines the style keys and data descriptor for "AlbMenuItem" entries, plus the IMenu component
 * that displays one. Init parents the item, writes the data node's name into its label, and
 * applies the style's BackgroundColor and Icon values. The other IMenu members do nothing, except
 * OnClose, which destroys the GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AlbMenuItemStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "AlbMenuItem";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.MenuItem;
    }

    /// <summary>
    /// Both keys are static, so each exists once per type and is what Init passes to GetColor and
    /// GetSprite.
    /// </summary>
    public static AlbMenuItemStyle Icon = new AlbMenuItemStyle("AlbMenuItem_icon", InfosEnum.InfosType.Image, "(95x95) Icone sur le menu item");
    public static AlbMenuItemStyle BackgroundColor = new AlbMenuItemStyle("AlbMenuItem_color", InfosEnum.InfosType.Color, "Couleur de fond du menu item");

    public AlbMenuItemStyle(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }
}

public class AlbMenuItemData : InfosEnum {
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "AlbMenuItem";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.MenuItem;
    }

    public AlbMenuItemData(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }
}

public class AlbMenuItem : MonoBehaviour, IMenu<AlbMenuItemStyle,AlbMenuItemData>{
    public RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }

    public bool IsPopup => false;

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);

        // The first Text on this object or its children receives the name; CurrentData must
        // already be set, which the line above does.
        GetComponentInChildren<Text>().text = CurrentData.Name;
        GetComponent<Image>().color = pStyle.GetColor(AlbMenuItemStyle.BackgroundColor);
        // Needs an IconWrapper/Icon child carrying an Image, relative to this item; without it
        // Find returns null and the call throws.
        RectTr.Find("IconWrapper/Icon").GetComponent<Image>().sprite = pStyle.GetSprite(AlbMenuItemStyle.Icon);
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }

    public IEnumerator OnClose()
    {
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
