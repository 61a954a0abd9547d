/// <summary>
/// Data enumeration for the DptFicheList main menu under the Departemental template; it declares no
/// entries of its own.
/// </summary>
public class DptFicheListData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "DptFicheList"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public DptFicheListData(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental) { }
}
