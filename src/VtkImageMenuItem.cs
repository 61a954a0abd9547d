/*
 * Defines the style keys for an image-backed menu entry and builds that entry. It shows a centered
 * 60x60 icon with the node name, wrapped at 350, over a background texture tinted by a style
 * color. When no background texture is set, the tint becomes a flat fill on the item's own Image
 * and the RawImage is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VtkImageMenuItemStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "VtkImageMenuItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }

    public VtkImageMenuItemStyle(string name, InfosType type, string desc) :
        base(name, type, desc, Template.Valvovo)
    { }

    /// <summary>
    /// Each entry pairs a style key with its value type and an editor description.
    /// </summary>
    public static VtkImageMenuItemStyle icon = new VtkImageMenuItemStyle("VtkImageMenu_Icon", InfosType.Image, "(60x60) Icone à gauche du texte");
    public static VtkImageMenuItemStyle bgImage = new VtkImageMenuItemStyle("VtkImageMenu_BgImage", InfosType.Image, "(480x270) Image de fond (on agrandit l'image pour remplir et ça crop sur les côtés pour conserver le ratio)");
    public static VtkImageMenuItemStyle bgImageColor = new VtkImageMenuItemStyle("VtkImageMenu_BgImageColor", InfosType.Color, "Couleur appliquée sur l'image de fond (blanc par défaut");
}

//---------------------------------------------------------------------------------------------

public class VtkImageMenuItemData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public VtkImageMenuItemData(string name, InfosType type, string desc) :
        base(name, type, desc, Template.Valvovo)
    { }
    public override string GetRefClassName() { return "VtkImageMenuItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }
}

public class VtkImageMenuItem : MonoBehaviour, IMenu<VtkImageMenuItemStyle, VtkImageMenuItemData>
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
        Style.ApplyOnText("ImageMenuMenu_Title", lObject.GetComponentInChildren<Text>());
        lObject.SetIconAndText(currentStyle.GetSprite(VtkImageMenuItemStyle.icon), new Vector2(60f, 60f), CurrentData.Name, 350);

        Texture2D lImage = currentStyle.GetTexture2D(VtkImageMenuItemStyle.bgImage, FilterMode.Trilinear, TextureWrapMode.Clamp);
        RawImage lItemImage = GetComponentInChildren<RawImage>();

        Color lColor = currentStyle.GetColor(VtkImageMenuItemStyle.bgImageColor);
        // The tint is set before the branch, so it applies to the texture when one exists.
        lItemImage.color = lColor;

        if (lImage != null)
        {
            lItemImage.texture = lImage;
            lItemImage.FitRectTr(RectTr);
            GetComponent<Image>().color = Color.white;
        }
        else
        {
            GetComponent<Image>().color = lColor;
            // Removes the empty RawImage so only the flat color shows.
            Destroy(lItemImage.gameObject);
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
