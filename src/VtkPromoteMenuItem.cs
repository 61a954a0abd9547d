/*
 * Defines the style keys for a promoted menu entry and builds it, like the image menu item: a
 * tinted 60x60 icon with the node name, wrapped at 350, over a background texture. Missing icon or
 * background settings fall back to the VtkImageMenuItemStyle values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VtkPromoteMenuItemStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "VtkPromoteMenuItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }

    public VtkPromoteMenuItemStyle(string name, InfosType type, string desc) :
        base(name, type, desc, Template.Valvovo)
    { }

    public static VtkPromoteMenuItemStyle icon = new VtkPromoteMenuItemStyle("VtkPromoteMenu_Icon", InfosType.Image, "(60x60) Icone à gauche du texte");
    /// <summary>
    /// Tint passed to IconAndTextCenter for the icon.
    /// </summary>
    public static VtkPromoteMenuItemStyle iconColor = new VtkPromoteMenuItemStyle("VtkPromoteMenu_IconColor", InfosType.Color, "Couleur de l'icone à gauche du texte");
    public static VtkPromoteMenuItemStyle bgImage = new VtkPromoteMenuItemStyle("VtkPromoteMenu_BgImage", InfosType.Image, "(480x270) Image de fond (on agrandit l'image pour remplir et ça crop sur les côtés pour conserver le ratio)");
}

//---------------------------------------------------------------------------------------------

public class VtkPromoteMenuItemData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public VtkPromoteMenuItemData(string name, InfosType type, string desc) :
        base(name, type, desc, Template.Valvovo)
    { }
    public override string GetRefClassName() { return "VtkPromoteMenuItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }
}

public class VtkPromoteMenuItem : MonoBehaviour, IMenu<VtkPromoteMenuItemStyle, VtkPromoteMenuItemData>
{
    public RectTransform RectTr { get; set; }
    public DataNode      CurrentData { get; set; }
    public bool IsSelected { get; set; }
    public bool IsPopup { get { return false; } }
    
    private Style        currentStyle;

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();

        CurrentData = pDesc;

        RectTr.SetParent(pParent);
        
        currentStyle = pStyle;

        SetInfos();
    }

    private void SetInfos()
    {
        IconAndTextCenter lObject = RectTr.GetComponentInChildren<IconAndTextCenter>();

        Sprite lIcon = currentStyle.GetSprite(VtkPromoteMenuItemStyle.icon);
        if (lIcon == null)
        {
            // Falls back to the image menu item's icon. If that is also missing, IconAndTextCenter
            // hides the icon slot.
            lIcon = currentStyle.GetSprite(VtkImageMenuItemStyle.icon);
        }

        Style.ApplyOnText("PromoteItem_Title", lObject.GetComponentInChildren<Text>());
        lObject.SetIconAndText(lIcon, new Vector2(60f, 60f), CurrentData.Name, 350, currentStyle.GetColor(VtkPromoteMenuItemStyle.iconColor));

        Texture2D lImage = currentStyle.GetTexture2D(VtkPromoteMenuItemStyle.bgImage, FilterMode.Trilinear, TextureWrapMode.Clamp);
        RawImage lItemImage = GetComponentInChildren<RawImage>();
        // The background image is left untinted, unlike the image menu item, which applies a style
        // color.
        lItemImage.color = Color.white;

        if (lImage == null)
        {
            // Falls back to the image menu item's background. If neither exists, the RawImage
            // keeps whatever texture it already had, and the item's own Image color is left
            // unchanged.
            lImage = currentStyle.GetTexture2D(VtkImageMenuItemStyle.bgImage, FilterMode.Trilinear, TextureWrapMode.Clamp);
        }

        if (lImage != null)
        {
            lItemImage.texture = lImage;
            lItemImage.FitRectTr(RectTr);
            GetComponent<Image>().color = Color.white;
        }
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }

    public IEnumerator OnClose()
    {
        try
        {
            // Closing destroys the item; any exception from the call is swallowed.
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
