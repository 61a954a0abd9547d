/// <summary>
/// Style enumeration for FicheDomaine main menus under the Jalrobex template; it declares no
/// entries of its own.
/// </summary>
public class FicheDomaineStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "FicheDomaine"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public FicheDomaineStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex) { }
}
