/*
 * Declares the style keys for SimpleListMenu: Style kind, Main menu type and Jalrobex template.
 * The three color keys are static instances. SimpleListMenu always reads the background color in
 * Init, and reads the two separator colors only when the style defines them.
 */
using UnityEngine;

public class SimpleListMenuStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "SimpleListMenu";
    }
    public override InfosEnum.MenuType GetMenuType()
    {
        return MenuType.Main;
    }
    public SimpleListMenuStyle(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }


    public static SimpleListMenuStyle BackgroundColor = new SimpleListMenuStyle("SimpleListMenu_background_color", InfosType.Color, "Couleur de fond");
    public static SimpleListMenuStyle SeparatorColor = new SimpleListMenuStyle("SimpleListMenu_separator_color", InfosType.Color, "Couleur des séparateurs");
    public static SimpleListMenuStyle SeparatorTextColor = new SimpleListMenuStyle("SimpleListMenu_separator_textColor", InfosType.Color, "Couleur du texte des séparateurs");
}
