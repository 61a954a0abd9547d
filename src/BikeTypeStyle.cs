/*
 * Declares the style entries for bike-trip icons: two image entries, each built with the Jalrobex
 * template. Both are reported as Style entries of the BikeType reference class under the Other
 * menu.
 */
using UnityEngine;

public class BikeTypeStyle : InfosEnum
{
    public BikeTypeStyle(string name, InfosType type, string description) : base(name, type, description, Template.Jalrobex) { }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "BikeType";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public static BikeTypeStyle VTT = new BikeTypeStyle("BikeType_vtt", InfosType.Image, "(60x60) Icone VTT");
    public static BikeTypeStyle Cyclo = new BikeTypeStyle("BikeType_cyclo", InfosType.Image, "(60x60) Icone cyclotourisme");
}
