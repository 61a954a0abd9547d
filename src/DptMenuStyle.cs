/// <summary>
/// Template-root style of the departemental menu. DepartementalMenuManager.Setup reads mainColor to
/// tint its Back and Home buttons.
/// </summary>
public class DptMenuStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "DepartementalMenu"; }
    public override MenuType GetMenuType() { return MenuType.TemplateRoot; }

    public static DptMenuStyle mainColor = new DptMenuStyle("DepartementalMenu_mainColor", InfosType.Color, "Couleur principale");

    public DptMenuStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental) { }
}
