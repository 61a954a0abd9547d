/*
 * Declares five minimal text style keys as static InfosEnum entries covering color, font, size and
 * a min/max size range, tagged as style entries under the reference class "Text" with
 * Template.All.
 */
using UnityEngine;
using UnityEngine.UI;
public class MinimalTextStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "Text"; }
    public override MenuType GetMenuType() { return MenuType.Other; }
    public static MinimalTextStyle TextColor = new MinimalTextStyle("Text_color", InfosType.Color, "Couleur du texte");
    public static MinimalTextStyle Font = new MinimalTextStyle("Text_font", InfosType.Font, "Font");
    /// <summary>
    /// The rule that this size is ignored when min and max are set is stated only in the
    /// description; nothing here enforces it.
    /// </summary>
    public static MinimalTextStyle FontSize = new MinimalTextStyle("Text_size", InfosType.Integer, "Taille du texte, n'est pas pris en compte si Text_minSize et Text_maxSize sont définie");

    public static MinimalTextStyle MinSize = new MinimalTextStyle("Text_minSize", InfosType.Integer, "Taille minimal du texte");
    public static MinimalTextStyle MaxSize = new MinimalTextStyle("Text_maxSize", InfosType.Integer, "Taille maximal du texte");

    public MinimalTextStyle(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.All) { }

}
