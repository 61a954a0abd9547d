/// <summary>
/// Data enumeration for the AlbBreadcrumb menu, typed as a breadcrumb menu under the Brirelio
/// template, with no entries of its own.
/// </summary>
public class AlbBreadcrumbData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "AlbBreadcrumb";
    }
    public override MenuType GetMenuType()
    {
        return MenuType.Breadcrumb;
    }
    public AlbBreadcrumbData(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}
