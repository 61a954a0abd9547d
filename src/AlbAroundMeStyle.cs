/*
 * Style enumeration for the AlbAroundMe main menu under the Brirelio template; like its data
 * counterpart, it declares no entries.
 */
using SimpleJSON;

public class AlbAroundMeStyle : InfosEnum
{

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "AlbAroundMe";
    }
    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }
    public AlbAroundMeStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}
