/*
 * Declares the configuration keys for a network menu item. NetworkMenuItemStyle lists nine style
 * keys covering image, image colour, height, margins, padding, fit and text style.
 * NetworkMenuItemData lists one data key, "images". Each key pairs a name with a value type and a
 * French description and is registered with Template.Jalrobex. The overrides file them as style or
 * data of a MenuItem for the "NetworkMenuItem" class.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkMenuItemStyle : InfosEnum
{
    //DECLARE VALUE
    public static NetworkMenuItemStyle Image = new NetworkMenuItemStyle("NetworkMenuItem_image", InfosType.Image, "Référence de l'image");
    /// <summary>
    /// A boolean that decides whether the image comes from this style key or from the content's
    /// "images" data key.
    /// </summary>
    public static NetworkMenuItemStyle ImageInContent = new NetworkMenuItemStyle("NetworkMenuItem_useImageContent", InfosType.Boolean, "Si vrai on utilise l'image du content");
    public static NetworkMenuItemStyle Image_Color = new NetworkMenuItemStyle("NetworkMenuItem_imageColor", InfosType.Color, "Couleur de l'image");
    public static NetworkMenuItemStyle Height = new NetworkMenuItemStyle("NetworkMenuItem_height", InfosType.Integer, "Hauteur de l'item");
    /// <summary>
    /// The four components are read in left, top, right, bottom order.
    /// </summary>
    public static NetworkMenuItemStyle Item_Margin = new NetworkMenuItemStyle("NetworkMenuItem_margin", InfosType.Vector4, "Margin de l'item (left, top, right, bottom),utilisé pour ajouter de l'espace au dessus et en dessous");
    public static NetworkMenuItemStyle Image_Padding = new NetworkMenuItemStyle("NetworkMenuItem_padding_image", InfosType.Vector4, "Padding de l'image dans l'item (left, top, right, bottom)");
    /// <summary>
    /// When true the image fills its area and is cropped; when false it keeps its ratio and may
    /// leave empty borders.
    /// </summary>
    public static NetworkMenuItemStyle ImageFit = new NetworkMenuItemStyle("NetworkMenuItem_imageFit", InfosType.Boolean, "Si vrai, l'image est redimensionnée pour prendre toute la zone d'image cela zoom donc dans l'image et coupe les bords. Si faux l'image conserve son ratio,, des bords vides seront alors apparent");
    public static NetworkMenuItemStyle Text_Padding = new NetworkMenuItemStyle("NetworkMenuItem_padding_text", InfosType.Vector4, "Padding du Text dans l'item (left, top, right, bottom)");
    public static NetworkMenuItemStyle TextStyle = new NetworkMenuItemStyle("NetworkMenuItem_textStyle", InfosType.String, "Réference sur le style du text");
    //CONSTRUCTOR
    public NetworkMenuItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex)
    {

    }

    public override string GetRefClassName()
    {
        return "NetworkMenuItem";
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }
}

public class NetworkMenuItemData : InfosEnum
{
    //DECLARE VALUE
    public static NetworkMenuItemData Image = new NetworkMenuItemData("images", InfosType.ImageArray, "Image utilisée si NetworkMenuItem_useImageContent est vrai");
 


    //CONSTRUCTOR
    public NetworkMenuItemData(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex)
    {

    }

    public override string GetRefClassName()
    {
        return "NetworkMenuItem";
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }
}
