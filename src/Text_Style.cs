/*
 * Declares the text style keys as static InfosEnum entries: each pairs a key name with a value
 * type and a description, and all pass Template.All to the base. The overrides tag the set as
 * style entries under the reference class name "_Text".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class Text_Style : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "_Text"; }
    public override MenuType GetMenuType() { return MenuType.Other; }

    public static Text_Style TextColor = new Text_Style("_Text_text-color", InfosType.Color, "Couleur du texte");
    /// <summary>
    /// The allowed values appear only in the pipe-separated description; the String type itself
    /// does not restrict them.
    /// </summary>
    public static Text_Style VerticalAlign = new Text_Style("_Text_vertical-align", InfosType.String, "top | middle | bottom");
    public static Text_Style HorizontalAlign = new Text_Style("_Text_horizontal-align", InfosType.String, "left | center | right | justify | flush");
    public static Text_Style Font = new Text_Style("_Text_font", InfosType.Font, "Font");
    public static Text_Style FontStyle = new Text_Style("_Text_font-style", InfosType.String, "Font-Style : bold | italic | underlined | strikethrough | normal");
    public static Text_Style FontSize = new Text_Style("_Text_font-size", InfosType.Integer, "Taille du texte");
    public static Text_Style Overflow = new Text_Style("_Text_overflow", InfosType.Boolean, "Si vrai le texte dépassera de la zone prévue s'il est plus long");
    /// <summary>
    /// Overflow and AutoSize are separate boolean keys, so both can be set at the same time.
    /// </summary>
    public static Text_Style AutoSize = new Text_Style("_Text_autosize", InfosType.Boolean, "Ajustement automatique de la taille du texte");
    public static Text_Style Case = new Text_Style("_Text_case", InfosType.String, "Casse :  lower | upper");
    public Text_Style(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.All) { }
}
