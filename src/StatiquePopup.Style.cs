/*
 * Declares the style keys for StatiquePopup: Style kind, Popup menu type. StatiquePopup.Init reads
 * width and height as integers for the panel size, and position as a Vector3 for its anchored
 * position, all from the node behaviour's main style.
 */
using UnityEngine;

public class StatiquePopupStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "StatiquePopup";
    }
    public override InfosEnum.MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public StatiquePopupStyle(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }


    public static StatiquePopupStyle width = new StatiquePopupStyle("StatiquePopup_width", InfosType.Integer, "largeur de la popup");
    public static StatiquePopupStyle height = new StatiquePopupStyle("StatiquePopup_height", InfosType.Integer, "Hauteur de la popup");
    public static StatiquePopupStyle position = new StatiquePopupStyle("StatiquePopup_position", InfosType.Vector3, "position de la popup");

}
