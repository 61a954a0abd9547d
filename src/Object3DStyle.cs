/*
 * Declares the style entry naming the 3D mesh a map point shows: a Style entry for map objects of
 * reference class Object3D, valid for all templates.
 */
using System;

public class Object3DStyle : InfosEnum
{
    public Object3DStyle(String name, InfosEnum.InfosType type, String desc) : base(name, type, desc, Template.All) { }

    /// <summary>
    /// Read by Object3DModule.Setup.
    /// </summary>
    public static Object3DStyle model = new Object3DStyle("Object3D_model", InfosEnum.InfosType.Mesh, "Modèle 3D posé à la place du point");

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
        return "Object3D";
    }
}
