/*
 * Declares the icon and text style entries for a label, as Style entries of the Label reference
 * class under the Other menu.
 */
using UnityEngine;

public class LabelStyle : InfosEnum
{
    public LabelStyle(string name, InfosType type, string description) : base(name, type, description, Template.Jalrobex) { }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Label";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public static LabelStyle Icon = new LabelStyle("Label_icon", InfosType.Image, "Icon du label");
    public static LabelStyle Text = new LabelStyle("Label_text", InfosType.String, "Text du label");
}
