/*
 * Declares the one style option of AlbFicheService: a Color keyed "AlbFicheService_color". It
 * reports the Style enumeration type, the "AlbFicheService" reference class and the Main menu.
 */
using UnityEngine;

public class AlbFicheServiceStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbFicheService";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public static AlbFicheServiceStyle mainColor = new AlbFicheServiceStyle("AlbFicheService_color", InfosType.Color, "Couleur principale utilisée (separateur, item, etc.)");

    /// <summary>
    /// The template is fixed to Brirelio, as in AlbFicheServiceData.
    /// </summary>
    public AlbFicheServiceStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio)
    {
    }

}
