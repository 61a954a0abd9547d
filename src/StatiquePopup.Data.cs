/*
 * Declares the only content key of StatiquePopup, html, a string entry of Data kind for the Popup
 * menu type with the Jalrobex template.
 */
using UnityEngine;

public class StatiquePopupData : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "StatiquePopup";
    }
    public override InfosEnum.MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public StatiquePopupData(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }

    public static StatiquePopupData HTML = new StatiquePopupData("html", InfosType.String, "texte html servant à générer le html");

}
