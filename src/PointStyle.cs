/*
 * Declares the style entries of a map point: marker size in metres, plus images for the normal and
 * selected states. All are Style entries for map objects of reference class Point, valid for all
 * templates.
 */
using System;

public class PointStyle : InfosEnum
{
    public PointStyle(String name, InfosEnum.InfosType type, String desc) : base(name, type, desc, Template.All) { }

    /// <summary>
    /// Point.CreateGameObject multiplies this by the coordinate system scale, and uses 60 by 60
    /// when it is absent.
    /// </summary>
    public static PointStyle size = new PointStyle("Point_size", InfosEnum.InfosType.Vector2, "Taille du repère du point sur la carte, en mètres (largeur, hauteur)");
    public static PointStyle poi = new PointStyle("Point_poi", InfosEnum.InfosType.Image, "Image du repère");
    public static PointStyle poi_selected = new PointStyle("Point_poi_selected", InfosEnum.InfosType.Image, "Image du repère sélectionné");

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
        return "Point";
    }
}
