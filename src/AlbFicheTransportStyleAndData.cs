/// <summary>
/// Declares the named keys for the "AlbFicheTransport" menu as InfosEnum instances, each built with
/// a name, a value type, a description and the Brirelio template. The style class has one colour
/// key, the sheet's main colour. The data class has five string keys: direction, description,
/// sName, color and textColor, the last two holding the line label's colours. Both classes report
/// the Main menu type and the same reference class name, and they differ only in the enumeration
/// type they return: Style for the first and Data for the second.
/// </summary>
public class AlbFicheTransportStyle : InfosEnum
{
    public static AlbFicheTransportStyle color = new AlbFicheTransportStyle("AlbFicheTransport_color",InfosType.Color,"Couleur principale de la fiche");

    public AlbFicheTransportStyle(string name,InfosType type,string desc) : base(name,type,desc,Template.Brirelio) {}

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "AlbFicheTransport";
    }
    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }
}

public class AlbFicheTransportData : InfosEnum
{
    public static AlbFicheTransportData direction = new AlbFicheTransportData("direction",InfosType.String,"Nom indiquant la direction de la ligne");
    public static AlbFicheTransportData description = new AlbFicheTransportData("description",InfosType.String,"Description de la ligne");
    public static AlbFicheTransportData sName = new AlbFicheTransportData("sName",InfosType.String,"Nom court de la ligne, généralement le numéro");
    public static AlbFicheTransportData color = new AlbFicheTransportData("color",InfosType.String,"Couleur associée à la ligne pour le cartouche ");
    public static AlbFicheTransportData textColor = new AlbFicheTransportData("textColor",InfosType.String,"Couleur de texte associée à la ligne pour le cartouche");


    public AlbFicheTransportData(string name,InfosType type,string desc) : base(name,type,desc,Template.Brirelio) {}

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }
    public override string GetRefClassName()
    {
        return "AlbFicheTransport";
    }
    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }
}
