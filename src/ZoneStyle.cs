/*
 * Declares the style keys a Zone can carry: a palette color index stored as an integer and an
 * override color. Each key is registered with Template.All under the Style enumeration and listed
 * in the MapObject menu.
 */
using System;
using System.Linq;

public class ZoneStyle : InfosEnum
{
    public ZoneStyle(String name, InfosEnum.InfosType type, String desc) : base(name, type, desc, Template.All) { }

    public static ZoneStyle colorIndex = new ZoneStyle("Zone_colorIndex", InfosEnum.InfosType.Integer, "Couleur choisies parmis la palette enregistrée dans le shader");
    public static ZoneStyle zoneColor = new ZoneStyle("Zone_mainColor", InfosEnum.InfosType.Color, "Couleur de surcharge de la zone");

    public override EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MapObject;
    }

    public override string GetRefClassName()
    {
        return "Zone";
    }
}
