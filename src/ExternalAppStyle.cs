/*
 * Declares the three style keys ExternalAppModule reads: button offset, button image and DLL file
 * name. They are grouped under the "ExternalApp" reference name that its Setup passes to
 * Style.GetStyle.
 */
using UnityEngine;

public class ExternalAppStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "ExternalApp"; }
    public override MenuType GetMenuType() { return MenuType.Other; }

    public ExternalAppStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
    /// <summary>
    /// Components are left, top, right, bottom insets from the fully stretched button rect.
    /// </summary>
    public static ExternalAppStyle Offset = new ExternalAppStyle("ExtApp_offset", InfosType.Vector4, @"Offset du bouton (on part du principe que le bouton prend tout l'espace écran), offset left,top,right,bottom");
    public static ExternalAppStyle Image = new ExternalAppStyle("ExtApp_image", InfosType.Image, @"Image du bouton à afficher");
    public static ExternalAppStyle DllName = new ExternalAppStyle("ExtApp_dll", InfosType.String, @"Nom de la dll executant le code qui va bien qui sera copié dans Pritetro_Data/Managed");
}
