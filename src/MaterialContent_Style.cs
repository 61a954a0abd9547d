/*
 * Declares a single image style key as a static InfosEnum entry under the reference class
 * "_Material", tagged as a style with menu type Other and Template.All.
 */
using UnityEngine;
public class MaterialContent_Style : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "_Material"; }
    public override MenuType GetMenuType() { return MenuType.Other; }

    public static MaterialContent_Style image = new MaterialContent_Style("_Material_img", InfosType.Image, ""); // URL de l'image, ou nom de la couleur

    public MaterialContent_Style(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.All) { }
}
