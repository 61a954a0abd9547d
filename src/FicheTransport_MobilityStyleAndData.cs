/*
 * Declares two sets of named entries for the base InfosEnum class. One is a single colour style
 * entry and the other is five string data fields describing a line. Both sets report the same
 * reference class name and the main menu. The only override that separates them is GetEnumType,
 * which returns Style for one set and Data for the other.
 */
using UnityEngine;

public class FicheTransport_MobilityStyle : InfosEnum
{
    /// <summary>
    /// The style set's only entry, and the only entry in this file typed as InfosType.Color.
    /// </summary>
    public static FicheTransport_MobilityStyle color = new FicheTransport_MobilityStyle("AlbFicheTransport_color", InfosType.Color, "Couleur principale de la fiche");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "FicheTransport_Mobility";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// Each entry goes through this constructor, which fixes the template and passes null as the
    /// last base argument, so callers supply only name, type and description.
    /// </summary>
    public FicheTransport_MobilityStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex, null)
    {
    }
}

public class FicheTransport_MobilityData : InfosEnum
{
    public static FicheTransport_MobilityData direction = new FicheTransport_MobilityData("direction", InfosType.String, "Nom indiquant la direction de la ligne");
    public static FicheTransport_MobilityData description = new FicheTransport_MobilityData("description", InfosType.String, "Description de la ligne");
    public static FicheTransport_MobilityData sName = new FicheTransport_MobilityData("sName", InfosType.String, "Nom court de la ligne, généralement le numéro");
    /// <summary>
    /// Unlike the style entry, the line's cartouche colour and text colour are declared as
    /// InfosType.String.
    /// </summary>
    public static FicheTransport_MobilityData color = new FicheTransport_MobilityData("color", InfosType.String, "Couleur associée à la ligne pour le cartouche ");
    public static FicheTransport_MobilityData textColor = new FicheTransport_MobilityData("textColor", InfosType.String, "Couleur de texte associée à la ligne pour le cartouche");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "FicheTransport_Mobility";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// Same forwarding as the style constructor, so both sets share the template and the null last
    /// argument.
    /// </summary>
    public FicheTransport_MobilityData(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex, null)
    {
    }
}
