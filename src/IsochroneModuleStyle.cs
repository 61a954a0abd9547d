/*
 * Describes the isochrone module's style entry: an InfosEnum built with the All template and no
 * extra data. It reports itself as a Style enumeration tied to "IsochroneModule" in the Module
 * menu.
 */
using UnityEngine;

public class IsochroneModuleStyle : InfosEnum
{
    public IsochroneModuleStyle(string name, InfosEnum.InfosType type, string description) : base(name, type, description, InfosEnum.Template.All, null)
    {
    }

    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "IsochroneModule";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.Module;
    }
}
