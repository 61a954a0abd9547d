/// <summary>
/// Registers a style enumeration entry, available for all templates, that refers to JourneyModule
/// and appears in the module menu.
/// </summary>
public class JourneyModuleStyle : InfosEnum
{
    public JourneyModuleStyle(string name, InfosType type, string description) : base(name, type, description, Template.All) {}
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "JourneyModule"; }
    public override MenuType GetMenuType() { return MenuType.Module;}
}
