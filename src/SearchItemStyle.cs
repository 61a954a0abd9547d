/// <summary>
/// The style counterpart of SearchItemData for SearchItem in the Departemental template: it reports
/// the Style kind and the menu item category, and declares no entries.
/// </summary>
public class SearchItemStyle : InfosEnum
{
    #region Constructor
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "SearchItem";
    }
    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }
    public SearchItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental, null)
    {
    }
    #endregion
}
