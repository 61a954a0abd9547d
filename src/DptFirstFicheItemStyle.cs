/// <summary>
/// Style entries for DptFirstFicheItem menu items under the Departemental template: an icon image
/// and the background colour behind that icon, each named with the DptFirstFicheItem_ prefix.
/// </summary>
public class DptFirstFicheItemStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "DptFirstFicheItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }

    public static DptFirstFicheItemStyle icon = new DptFirstFicheItemStyle("DptFirstFicheItem_icon", InfosType.Image, "Icone de l'élément");
    public static DptFirstFicheItemStyle bgColor = new DptFirstFicheItemStyle("DptFirstFicheItem_bgColor", InfosType.Color, "Couleur de fond de l'icone");

    public DptFirstFicheItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental) { }
}
