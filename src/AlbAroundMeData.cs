/// <summary>
/// Data enumeration for the AlbAroundMe main menu under the Brirelio template; no entries are
/// declared in this class.
/// </summary>
public class AlbAroundMeData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "AlbAroundMe";
    }
    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }
    public AlbAroundMeData(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}
