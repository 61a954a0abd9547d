/// <summary>
/// Style entries for DptMenuListItem menu items under the Departemental template: an icon image and
/// the background colour behind that icon, each named with the DptMenuListItem_ prefix.
/// </summary>
public class DptMenuListItemStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "DptMenuListItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }

    public static DptMenuListItemStyle icon = new DptMenuListItemStyle("DptMenuListItem_icon", InfosType.Image, "Icone de l'élément");
    public static DptMenuListItemStyle bgColor = new DptMenuListItemStyle("DptMenuListItem_bgColor", InfosType.Color, "Couleur de fond de l'icone");

    public DptMenuListItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental) { }
}
