/*
 * Declares the style and data keys a line menu item can be configured with, and the item itself,
 * which shows one transport line. Init fills the item from a DataNode: the name, a badge coloured
 * from the content's "color" and "textColor" fields, and a separator tinted from the style. It
 * then restores the saved height. Clicking the item navigates to the node's Url, and closing the
 * menu hides the node's children in the 3D display under the "mobility" key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LineMenuItemStyle : InfosEnum
{
    /// <summary>
    /// Each key ties a style name to its value type and a French description, and is registered as
    /// a MenuItem style for the "LineMenuItem" class.
    /// </summary>
    public static LineMenuItemStyle BackgroundColor = new LineMenuItemStyle("LineMenuItem_background_color", InfosType.Color, "Couleur de fond");
    public static LineMenuItemStyle HighlightColor = new LineMenuItemStyle("LineMenuItem_highlight_color", InfosType.Color, "Couleur de séléction");
    public static LineMenuItemStyle TextColor = new LineMenuItemStyle("LineMenuItem_text_color", InfosType.Color, "Couleur du texte");
    public static LineMenuItemStyle Arrow = new LineMenuItemStyle("LineMenuItem_menuItemArrow", InfosType.Image, "Flèche du menu");
    public static LineMenuItemStyle ArrowColor = new LineMenuItemStyle("LineMenuItem_menuItemArrow_color", InfosType.Color, "Couleur de la flèche du menu");
    public static LineMenuItemStyle SeparatorColor = new LineMenuItemStyle("LineMenuItem_separator_color", InfosType.Color, "Couleur de séparation");

    public LineMenuItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex)
    { }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "LineMenuItem";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }
}

/// <summary>
/// Declares no static keys; its overrides register it as data for the "LineMenuItem" class.
/// </summary>
public class LineMenuItemData : InfosEnum
{
    public LineMenuItemData(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex)
    { }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "LineMenuItem";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }
}

public class LineMenuItem : MonoBehaviour, IMenu<LineMenuItemStyle, LineMenuItemData>
{
    private Text mNameTxt;
    private GameObject separator;
    private Style currentStyle;
    /// <summary>
    /// Measured only on the first Init, while still 0, so a reused item returns to its original
    /// height after later layout changes.
    /// </summary>
    private float itemHeight;
    private float dirHeight;
    private bool isOpen;

    public DataNode CurrentData { get; set; }
    public string Url { get; set; }
    public RectTransform RectTr { get; set; }
    /// <summary>
    /// Always false: this item never acts as a popup.
    /// </summary>
    public bool IsPopup { get { return false; } }
    public bool IsSelected { get; set; }

    public virtual void Init(DataNode pData, Transform pParent, Style pStyle)
    {
        CurrentData = pData;
        currentStyle = pStyle;

        RectTr = GetComponent<RectTransform>();
        RectTr.SetParent(pParent);

        mNameTxt = transform.Find("ItemName").GetComponent<Text>();
        // save height item
        if (itemHeight == 0) itemHeight = RectTr.rect.height;

        Url = pData.Url;
        mNameTxt.text = pData.Name;
        mNameTxt.color = pStyle.GetColor(LineMenuItemStyle.TextColor);

        // background with color :  CurrentData.ContentNode["color"]
        Image bg = transform.Find("LineBackground").GetComponent<Image>();
        // The content colour may arrive with or without '#'; ColorFromHTML handles both forms.
        bg.color = ColorFromHTML((string)CurrentData.ContentNode["color"]);
        // text for name (CurrentData.ContentNode["sName"]) and color
        Text txt = bg.GetComponentInChildren<Text>();
        txt.text = (string)CurrentData.ContentNode["sName"];
        txt.color = ColorFromHTML(CurrentData.ContentNode["textColor"].Value);
        // callbacks & memoryzation events
        transform.Find("FakeButton").GetComponent<Button>().onClick.AddListener(ItemClicked);

        CreateSeparator();

        // change height
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight);
    }

    private Color ColorFromHTML(string htmlColor)
    {
        // Adds the missing prefix, so "FF0000" is parsed as "#FF0000".
        if (!htmlColor.StartsWith("#"))
            htmlColor = "#" + htmlColor;

        ColorUtility.TryParseHtmlString(htmlColor, out Color color);
        return color;
    }

    private void ItemClicked()
    {
        // Navigation goes to the Url of the node the item was initialised with.
        BaseApplication.GetInstance().MenuMgr.NavigateTo(CurrentData.Url);
    }

    protected void CreateSeparator()
    {
        // The separator is created only once per item; later calls only recolour it.
        if (separator == null)
        {
            GameObject obj = Instantiate(Resources.Load<GameObject>("Separator"));
            obj.transform.SetParent(transform);
            separator = obj;
            separator.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
        separator.GetComponent<Image>().color = currentStyle.GetColor(LineMenuItemStyle.SeparatorColor);
    }

    virtual public void Select(DataNode pNode)
    { }

    virtual public void Deselect(DataNode pNode)
    { }

    /// <summary>
    /// Coroutine for opening Menu
    /// </summary>
    /// <returns></returns>
    virtual public IEnumerator OnOpen()
    {
        yield return null;
    }

    /// <summary>
    /// Coroutine for closing Menu
    /// </summary>
    /// <returns></returns>
    virtual public IEnumerator OnClose()
    {
        // Hides the node's children from the 3D display under the "mobility" key before the close
        // coroutine ends.
        BaseApplication.GetInstance().Disp3D.HideData(CurrentData.Children, "mobility");
        yield return null;
    }
}
