/// <summary>
/// Declares the Jalrobex data key "openclose_id": a string naming the item in the openings/closings
/// feed, registered as a data enumeration of the SkiMenuItem class.
/// </summary>
public class SkiMenuItemData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "SkiMenuItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }

    public static SkiMenuItemData OpenCloseId = new SkiMenuItemData("openclose_id", InfosType.String, "Identifiant de l'élément dans le flux des ouvertures/fermetures");

    public SkiMenuItemData(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex) { }
}
