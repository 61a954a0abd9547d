/*
 * Declares the content-key enumeration for SimpleListMenu: Data kind, Main menu type and Jalrobex
 * template. It declares no keys, so instances come only from the constructor.
 */
using UnityEngine;

public class SimpleListMenuData : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "SimpleListMenu";
    }
    public override InfosEnum.MenuType GetMenuType()
    {
        return MenuType.Main;
    }
    public SimpleListMenuData(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }
}
