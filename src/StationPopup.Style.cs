/*
 * Declares the style enumeration for StationPopup: Style kind, Popup menu type and Jalrobex
 * template. It declares no keys, and StationPopup reads none from it.
 */
using UnityEngine;

public class StationPopupStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "StationPopup";
    }
    public override InfosEnum.MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public StationPopupStyle(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }
}
