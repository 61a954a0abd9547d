/*
 * Declares the fields of the AlbFicheService as a fixed set of static AlbFicheServiceData
 * instances. Each instance is built from a key, an InfosType and a French description, and is tied
 * to Template.Brirelio. The three overrides give the same answers for every instance: the Data
 * enumeration type, the "AlbFicheService" reference class name and the Main menu. The static
 * fields are created when the type is first initialized.
 */
using UnityEngine;

public class AlbFicheServiceData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "AlbFicheService";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// Field names and key strings differ in places: DescriptionCard uses "description", TypeCard
    /// uses "type" and Images uses "images". The first constructor argument is the key, not the C#
    /// field name.
    /// </summary>
    public static AlbFicheServiceData DescriptionCard = new AlbFicheServiceData("description", InfosType.String, "Description du parcours");
    public static AlbFicheServiceData city = new AlbFicheServiceData("city", InfosType.String, "Ville du service");
    public static AlbFicheServiceData postal = new AlbFicheServiceData("postal", InfosType.String, "Code postale de la ville du service");
    public static AlbFicheServiceData address = new AlbFicheServiceData("address", InfosType.String, "Adresse du service, complète si les champs 'city' et 'postal' sont remplis, numéro et rue sinon");
    public static AlbFicheServiceData TypeCard = new AlbFicheServiceData("type", InfosType.String, "Type de service, affiché sous le nom et la ville");
    public static AlbFicheServiceData web = new AlbFicheServiceData("web", InfosType.String, "Url du site web lié au service");
    public static AlbFicheServiceData phone = new AlbFicheServiceData("phone", InfosType.String, "Numéro(s) de téléphone lié au service");
    public static AlbFicheServiceData opening = new AlbFicheServiceData("opening", InfosType.String, "Ouverture du service");
    public static AlbFicheServiceData prices = new AlbFicheServiceData("prices", InfosType.String, "Prix du service");
    /// <summary>
    /// From here the value types vary: languages, service and equipment are StringArray, Images is
    /// ImageArray, Medias is NodeArray and notation is Integer. Every field outside this range is
    /// String.
    /// </summary>
    public static AlbFicheServiceData languages = new AlbFicheServiceData("languages", InfosType.StringArray, "Langues parlées");
    public static AlbFicheServiceData service = new AlbFicheServiceData("service", InfosType.StringArray, "Services");
    public static AlbFicheServiceData equipment = new AlbFicheServiceData("equipment", InfosType.StringArray, "Equipements");
    public static AlbFicheServiceData Images = new AlbFicheServiceData("images", InfosType.ImageArray, "Urls des images");
    public static AlbFicheServiceData Medias = new AlbFicheServiceData("medias", InfosType.NodeArray, "Listes des médias liés au poi, seule la première image est affiché pour le moment");
    public static AlbFicheServiceData notation = new AlbFicheServiceData("notation", InfosType.Integer, "Notation du service (les étoiles pour un hôtel par exemple)");
    public static AlbFicheServiceData mails = new AlbFicheServiceData("mails", InfosType.String, "Mails de contact");

    /// <summary>
    /// Every instance passes Template.Brirelio to the base, so callers cannot choose the template.
    /// </summary>
    public AlbFicheServiceData(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio)
    {
    }
}
