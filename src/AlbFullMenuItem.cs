/*
 * Declares the style keys and data descriptor for "AlbFullMenuItem" menu items, plus the IMenu
 * component that renders one. Init places the item under its parent, shows the data node's name,
 * and paints the background color and icon taken from the style under the BackgroundColor and Icon
 * keys. Opening and selection do nothing; OnClose destroys the item's GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AlbFullMenuItemStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "AlbFullMenuItem";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.MenuItem;
    }

    /// <summary>
    /// Static style keys, each built once with its lookup name, value type and editor description;
    /// the icon hint asks for a 95x95 image.
    /// </summary>
    public static AlbFullMenuItemStyle Icon = new AlbFullMenuItemStyle("AlbFullMenuItem_icon", InfosEnum.InfosType.Image, "(95x95) Icone sur le menu item");
    public static AlbFullMenuItemStyle BackgroundColor = new AlbFullMenuItemStyle("AlbFullMenuItem_color", InfosEnum.InfosType.Color, "Couleur de fond du menu item");

    public AlbFullMenuItemStyle(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }
}

public class AlbFullMenuItemData : InfosEnum {
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "AlbFullMenuItem";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.MenuItem;
    }

    public AlbFullMenuItemData(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }
}

public class AlbFullMenuItem : MonoBehaviour, IMenu<AlbFullMenuItemStyle,AlbFullMenuItemData>{
    public RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }

    public bool IsPopup => false;

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);

        // Takes the first Text found on this object or its children, so the label must come before
        // any other Text in that search order.
        GetComponentInChildren<Text>().text = CurrentData.Name;
        GetComponent<Image>().color = pStyle.GetColor(AlbFullMenuItemStyle.BackgroundColor);
        // The prefab must hold an IconWrapper/Icon child with an Image; otherwise Find returns
        // null and this line throws.
        RectTr.Find("IconWrapper/Icon").GetComponent<Image>().sprite = pStyle.GetSprite(AlbFullMenuItemStyle.Icon);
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
