/// <summary>
/// Declares the image style entry for the page chips under a paged list: a Style entry of the main
/// menu for reference class PagedListMenu, valid for all templates.
/// </summary>
public class PagedListMenuStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "PagedListMenu"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public static PagedListMenuStyle PageChip = new PagedListMenuStyle("PagedListMenu_pageChip", InfosType.Image, "(20x20) Pastille d'une page");

    public PagedListMenuStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
}
