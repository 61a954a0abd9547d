/// <summary>
/// Style keys for AlbBreadcrumb under the Brirelio template: an image for the crumb icon, and one
/// color that AlbBreadcrumb puts on the text and icon or on the background, depending on whether
/// the crumb is the current page.
/// </summary>
public class AlbBreadcrumbStyle : InfosEnum
{


    public static AlbBreadcrumbStyle icon = new AlbBreadcrumbStyle("AlbBreadcrumbStyle_icon", InfosType.Image, "Icone");
    public static AlbBreadcrumbStyle color = new AlbBreadcrumbStyle("AlbBreadcrumbStyle_color", InfosType.Color, "Couleur de l'icone");
    

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "AlbBreadcrumb";
    }
    public override MenuType GetMenuType()
    {
        return MenuType.Breadcrumb;
    }
    public AlbBreadcrumbStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}
