/// <summary>
/// Style entries for DptFicheListItem menu items under the Departemental template. Color, named
/// "DptFicheListItem_color", holds the colour of the item.
/// </summary>
public class DptFicheListItemStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "DptFicheListItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }

    public static DptFicheListItemStyle Color = new DptFicheListItemStyle("DptFicheListItem_color", InfosType.Color, "Couleur de l'élément");

    public DptFicheListItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental) { }
}
