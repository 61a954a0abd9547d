/*
 * Declares the content keys for StationPopup: Data kind, Popup menu type and Jalrobex template.
 * City, phone and mails are string keys; StationPopup.SetInfoLine reads each one into the City,
 * Phone and Mail text lines.
 */
using UnityEngine;

public class StationPopupData : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "StationPopup";
    }
    public override InfosEnum.MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public StationPopupData(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }

    public static StationPopupData mails = new StationPopupData("mails", InfosType.String, "Mails de contact");
    public static StationPopupData city = new StationPopupData("city", InfosType.String, "Commune");
    public static StationPopupData phone = new StationPopupData("phone", InfosType.String, "Numéro(s) de téléphone lié au service");
}
