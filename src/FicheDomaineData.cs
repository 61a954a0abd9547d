/// <summary>
/// Data entries of the domain fiche under the Jalrobex template. They are: a node array of
/// activities; the description and city strings; the minimum and maximum altitudes as integers in
/// metres; the slope length, which is kept as a string, not a number; and a boolean that shows the
/// pdf button when true.
/// </summary>
public class FicheDomaineData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "FicheDomaine"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public static FicheDomaineData activities = new FicheDomaineData("activities", InfosType.NodeArray, "Activités du domaine");
    public static FicheDomaineData description = new FicheDomaineData("description", InfosType.String, "Description du domaine");
    public static FicheDomaineData city = new FicheDomaineData("city", InfosType.String, "Ville du domaine");
    public static FicheDomaineData altMin = new FicheDomaineData("altMin", InfosType.Integer, "Altitude minimale, en mètres");
    public static FicheDomaineData altMax = new FicheDomaineData("altMax", InfosType.Integer, "Altitude maximale, en mètres");
    public static FicheDomaineData slope_distance = new FicheDomaineData("slope_distance", InfosType.String, "Longueur des pistes");
    public static FicheDomaineData pdf = new FicheDomaineData("pdf", InfosType.Boolean, "Si vrai, affiche le bouton des pdf");

    public FicheDomaineData(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex) { }
}
