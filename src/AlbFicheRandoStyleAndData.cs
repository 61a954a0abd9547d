/*
 * Declares the keys that the hike card reads. The style class gives one color key, and the data
 * class gives the content fields, each static instance pairing a key name with its type and a
 * description under Template.Brirelio. Fields built with a parent, such as those under Medias and
 * Difficulty, are keys nested inside that parent's node. AlbFicheRando reads these values through
 * ContentNode[field.Value].
 */
using Paroxe.PdfRenderer;
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlbFicheRandoStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbFicheRando";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.Main;
    }

    public AlbFicheRandoStyle(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }

    /// <summary>
    /// The main color. It tints the card's images, texts, active tab, QR block, paging and
    /// difficulty elements.
    /// </summary>
    public static AlbFicheRandoStyle mainColor = new AlbFicheRandoStyle("AlbFicheRando_color", InfosEnum.InfosType.Color, "Couleur principal");
}

public class AlbFicheRandoData : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "AlbFicheRando";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.Main;
    }

    /// <summary>
    /// pParent is set only for keys nested inside another field's node.
    /// </summary>
    public AlbFicheRandoData(string name, InfosEnum.InfosType type, string desc, InfosEnum pParent = null) : base(name, type, desc, InfosEnum.Template.Brirelio, pParent)
    {
    }

    public static AlbFicheRandoData DescriptionCard = new AlbFicheRandoData("description", InfosEnum.InfosType.String, "Description du parcours");
    public static AlbFicheRandoData city = new AlbFicheRandoData("city", InfosEnum.InfosType.String, "Ville de la rando");
    public static AlbFicheRandoData postal = new AlbFicheRandoData("postal", InfosEnum.InfosType.String, "Code postale de la ville de la rando");
    public static AlbFicheRandoData address = new AlbFicheRandoData("address", InfosEnum.InfosType.String, "Adresse de la rando, compl�te si les champs 'city' et 'postal' sont remplis, num�ro et rue sinon");
    public static AlbFicheRandoData Images = new AlbFicheRandoData("images", InfosEnum.InfosType.ImageArray, "Urls des images");
    /// <summary>
    /// An array of media nodes. The card keeps only the entries whose type resolves to an image.
    /// </summary>
    public static AlbFicheRandoData Medias = new AlbFicheRandoData("medias", InfosEnum.InfosType.NodeArray, "Listes des m�dias li�s au poi, seule la premi�re image est affich� pour le moment");
    public static AlbFicheRandoData Medias_URL = new AlbFicheRandoData("url", InfosEnum.InfosType.String, "url du media, doit se termin� par l'extension du fichier", Medias);
    public static AlbFicheRandoData Medias_Type = new AlbFicheRandoData("type", InfosEnum.InfosType.String, "type de media, pas utilis� c�t� application pour le moment", Medias);
    public static AlbFicheRandoData Medias_Credits = new AlbFicheRandoData("credits", InfosEnum.InfosType.String, "Credits li�s au m�dia. Pas encore affich�s dans l'application.", Medias);
    /// <summary>
    /// Shown with " km" appended, while the elevation value gets " m".
    /// </summary>
    public static AlbFicheRandoData Distance = new AlbFicheRandoData("distance", InfosEnum.InfosType.Float, "Distance du parcours, en kilom�tres");
    public static AlbFicheRandoData Elevation = new AlbFicheRandoData("denivele", InfosEnum.InfosType.Integer, "D�nivel� de la randonn�e, en m�tres");
    public static AlbFicheRandoData DurationStr = new AlbFicheRandoData("durationStr", InfosEnum.InfosType.String, "Dur�e de randonn�e au format d'affichage. (ex : 2h30, 1jour, 30min, 6h)");
    public static AlbFicheRandoData TripType = new AlbFicheRandoData("type_trajet", InfosEnum.InfosType.String, "type du trajet : Boucle | Aller | Aller-Retour");
    /// <summary>
    /// A node holding text, value and max_value. The card treats value as one-based: value 1 puts
    /// the arrow at the start of the gauge.
    /// </summary>
    public static AlbFicheRandoData Difficulty = new AlbFicheRandoData("difficulty", InfosEnum.InfosType.Node, "Difficult� du parcours");
    public static AlbFicheRandoData DifficultyTitle = new AlbFicheRandoData("text", InfosEnum.InfosType.String, "Difficult� du parcours", Difficulty);
    public static AlbFicheRandoData DifficultyValue = new AlbFicheRandoData("value", InfosEnum.InfosType.Integer, "Valeur de difficult�", Difficulty);
    public static AlbFicheRandoData DifficultyMaxValue = new AlbFicheRandoData("max_value", InfosEnum.InfosType.Integer, "Valeur de difficult� maximale possible", Difficulty);
    /// <summary>
    /// PDF and GPX are read as plain strings and turned into QR popups. An empty value hides the
    /// matching button.
    /// </summary>
    public static AlbFicheRandoData PDF = new AlbFicheRandoData("pdf", InfosEnum.InfosType.String, "Url du pdf li� � la fiche");
    public static AlbFicheRandoData GPX = new AlbFicheRandoData("gpx", InfosEnum.InfosType.String, "Url du gpx de la trace");
}
