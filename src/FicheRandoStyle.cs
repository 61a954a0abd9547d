/*
 * Declares the style entries of the hike sheet: a lit and an unlit rating icon, plus a block
 * colour. All three are reported as Style entries of FicheRando under the Main menu.
 */
using UnityEngine;

public class FicheRandoStyle : FicheBaseStyle
{
    /// <summary>
    /// Unlike the InfosEnum-based classes here, no template is passed; the FicheBaseStyle
    /// constructor receives only name, type and description.
    /// </summary>
    public FicheRandoStyle(string name, InfosType type, string description) : base(name, type, description) { }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "FicheRando";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }


    public static FicheRandoStyle Notation = new FicheRandoStyle("FicheRando_notation_icon", InfosType.Image, "(30x58) Image utilisée pour la notation");
    /// <summary>
    /// By its description, this unlit icon keeps the maximum rating visible alongside the lit ones.
    /// </summary>
    public static FicheRandoStyle Notation_off = new FicheRandoStyle("FicheRando_notation_icon_off", InfosType.Image, "(30x58) Image utilisée pour la notation (version 'éteinte' permettant de visualiser la notation maximale)");
    public static FicheRandoStyle FicheBlocColor = new FicheRandoStyle("FicheRando_blocColor", InfosType.Color, "Couleur des blocs");
}
