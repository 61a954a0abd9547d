/*
 * Declares the style entries of a markup icon: a colour and a background image. Both are reported
 * as Style entries of the Markup reference class under the Other menu.
 */
using UnityEngine;

public class MarkupStyle : InfosEnum
{
    public MarkupStyle(string name, InfosType type, string description) : base(name, type, description, Template.Jalrobex) { }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Markup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public static MarkupStyle Balisage_Color = new MarkupStyle("Markup_color_balisage", InfosType.Color, "Couleur du balisage");
    public static MarkupStyle Balisage_Type = new MarkupStyle("Markup_type_balisage", InfosType.Image, "Image en fond de l'icone");
}
