/*
 * Declares the style entries (colors and images) and data fields (text, numbers, media,
 * difficulty, file links) that both report the class name "DptFicheRando", tied to the
 * Departemental template and the Main menu type. Each entry is a static instance built from a
 * name, an InfosType and a French description, and the image descriptions give the expected pixel
 * size.
 */
using UnityEngine;

#region Style
/// <summary>
/// Style entries for this screen, inheriting from DptFicheGotoStyle with the template fixed to
/// Departemental.
/// </summary>
public class DptFicheRandoStyle : DptFicheGotoStyle
{
    /// <summary>
    /// Three colors, by their descriptions: the main one for separators and items, a second one for
    /// the separator under the title, and one for icons.
    /// </summary>
    public static DptFicheRandoStyle mainColor = new DptFicheRandoStyle("DptFicheRando_color", InfosEnum.InfosType.Color, "Couleur principale utilisée (separateur, item, etc.)");
    public static DptFicheRandoStyle secondColor = new DptFicheRandoStyle("DptFicheRando_color2", InfosEnum.InfosType.Color, "Couleur secondaire utilisée pour le séparateur sous le titre");
    public static DptFicheRandoStyle iconColor = new DptFicheRandoStyle("DptFicheRando_iconColor", InfosEnum.InfosType.Color, "Couleur utilisée pour le icônes (gris foncé par défaut)");
    
    /// <summary>
    /// Icons for duration, distance and elevation, each 50x50 by its description.
    /// </summary>
    public static DptFicheRandoStyle Duration = new DptFicheRandoStyle("DptFicheRando_durationIcon", InfosEnum.InfosType.Image, "(50x50) Image utilisée pour la durée");
    public static DptFicheRandoStyle Distance = new DptFicheRandoStyle("DptFicheRando_distanceIcon", InfosEnum.InfosType.Image, "(50x50) Image utilisée pour la distance");
    public static DptFicheRandoStyle Denivelation = new DptFicheRandoStyle("DptFicheRando_denivelationIcon", InfosEnum.InfosType.Image, "(50x50) Image utilisée pour le dénivelé");

    /// <summary>
    /// On and off pair of 30x58 rating images; by its description the off image lets the maximum
    /// rating be seen.
    /// </summary>
    public static DptFicheRandoStyle Notation = new DptFicheRandoStyle("DptFicheRando_notation_icon", InfosEnum.InfosType.Image, "(30x58) Image utilisée pour la notation");
    public static DptFicheRandoStyle Notation_off = new DptFicheRandoStyle("DptFicheRando_notation_icon_off", InfosEnum.InfosType.Image, "(30x58) Image utilisée pour la notation (version 'éteinte' permettant de visualiser la notation maximale)");

    /// <summary>
    /// Background and icons for the pdf and gpx buttons.
    /// </summary>
    public static DptFicheRandoStyle pdfBgButton = new DptFicheRandoStyle("DptFicheRando_pdfBgButton", InfosEnum.InfosType.Image, "(220x35) Image de fond de texte des boutons pdf & gpx");
    public static DptFicheRandoStyle pdfIcon = new DptFicheRandoStyle("DptFicheRando_pdfIcon", InfosEnum.InfosType.Image, "(50x50) Icone bouton pdf");
    public static DptFicheRandoStyle gpxIcon = new DptFicheRandoStyle("DptFicheRando_gpxIcon", InfosEnum.InfosType.Image, "(50x50) Icone bouton gpx");

    /// <summary>
    /// Images and colors for the simulation controls: play, pause, stop, the background bar and a
    /// graph pointer whose image center is placed on the curve, per its description.
    /// </summary>
    public static DptFicheRandoStyle simu_decoIcon = new DptFicheRandoStyle("DptFicheRando_simu_decoIcon", InfosEnum.InfosType.Image, "(20x59) Image de deco pour afficher le bouton simu");
    public static DptFicheRandoStyle simu_playIcon = new DptFicheRandoStyle("DptFicheRando_simu_playIcon", InfosEnum.InfosType.Image, "(45x59) Image du bouton de play");
    public static DptFicheRandoStyle simu_pauseIcon = new DptFicheRandoStyle("DptFicheRando_simu_pauseIcon", InfosEnum.InfosType.Image, "(65x65) Icone pause");
    public static DptFicheRandoStyle simu_stopIcon = new DptFicheRandoStyle("DptFicheRando_simu_stopIcon", InfosEnum.InfosType.Image, "(65x65) Icone stop");

    public static DptFicheRandoStyle simu_color1 = new DptFicheRandoStyle("DptFicheRando_simu_color1", InfosEnum.InfosType.Color, "Couleur des boutons play et pause");
    public static DptFicheRandoStyle simu_color2 = new DptFicheRandoStyle("DptFicheRando_simu_color2", InfosEnum.InfosType.Color, "Couleur du bouton stop");
    public static DptFicheRandoStyle simu_color3 = new DptFicheRandoStyle("DptFicheRando_simu_color3", InfosEnum.InfosType.Color, "Couleur de la barre de fond");
    public static DptFicheRandoStyle simu_graphPointer = new DptFicheRandoStyle("DptFicheRando_simu_graphPointer", InfosEnum.InfosType.Image, "(40x40) Icone pour le pointer du graphe, le centre de l'image est positionnée au niveua de la courbe");

    /// <summary>
    /// Marks these entries as style; the data class below returns Data with the same class name and
    /// menu type.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    
    public override string GetRefClassName()
    {
        return "DptFicheRando";
    }
    
    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }
    
    public DptFicheRandoStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental)
    {
    }
}
#endregion

#region Data
/// <summary>
/// Data fields for the same screen class, built directly on InfosEnum.
/// </summary>
public class DptFicheRandoData : InfosEnum
{
    /// <summary>
    /// Top-level text fields for description, city, postal code and address; by its description,
    /// the address is complete when city and postal are filled and only number and street
    /// otherwise.
    /// </summary>
    public static DptFicheRandoData DescriptionCard = new DptFicheRandoData("description", InfosType.String, "Description du parcours");
    public static DptFicheRandoData city = new DptFicheRandoData("city", InfosType.String, "Ville de la rando");
    public static DptFicheRandoData postal = new DptFicheRandoData("postal", InfosType.String, "Code postale de la ville de la rando");
    public static DptFicheRandoData address = new DptFicheRandoData("address", InfosType.String, "Adresse de la rando, complète si les champs 'city' et 'postal' sont remplis, numéro et rue sinon");
    public static DptFicheRandoData Images = new DptFicheRandoData("images", InfosType.ImageArray, "Urls des images");
    /// <summary>
    /// Media is a node array, and the three fields after it are given Medias as parent; their
    /// descriptions place url, type and credits inside each media entry. By its description only
    /// the first image is shown.
    /// </summary>
    public static DptFicheRandoData Medias = new DptFicheRandoData("medias", InfosType.NodeArray, "Listes des médias liés au poi, seule la première image est affiché pour le moment");
    /// <summary>
    /// By its description the url must end with the file's extension.
    /// </summary>
    public static DptFicheRandoData Medias_URL = new DptFicheRandoData("url", InfosType.String, "url du media, doit se terminé par l'extension du fichier", Medias);
    public static DptFicheRandoData Medias_Type = new DptFicheRandoData("type", InfosType.String, "type de media, pas utilisé côté application pour le moment", Medias);
    public static DptFicheRandoData Medias_Credits = new DptFicheRandoData("credits", InfosType.String, "Credits liés au média. Pas encore affichés dans l'application.", Medias);
    /// <summary>
    /// Numbers with units in their descriptions: distance as a float in kilometres and elevation as
    /// an integer in metres, while duration is a display string such as 2h30.
    /// </summary>
    public static DptFicheRandoData Distance = new DptFicheRandoData("distance", InfosType.Float, "Distance du parcours, en kilomètres");
    public static DptFicheRandoData Elevation = new DptFicheRandoData("denivele", InfosType.Integer, "Dénivelé de la randonnée, en mètres");
    public static DptFicheRandoData DurationStr = new DptFicheRandoData("durationStr", InfosType.String, "Durée de randonnée au format d'affichage. (ex : 2h30, 1jour, 30min, 6h)");
    /// <summary>
    /// Trip type as a string: Boucle, Aller or Aller-Retour.
    /// </summary>
    public static DptFicheRandoData TripType = new DptFicheRandoData("type_trajet", InfosType.String, "type du trajet : Boucle | Aller | Aller-Retour");
    /// <summary>
    /// Difficulty is a node, and the next three fields pass it as parent for its text, value and
    /// max_value.
    /// </summary>
    public static DptFicheRandoData Difficulty = new DptFicheRandoData("difficulty", InfosType.Node, "Difficulté du parcours");
    public static DptFicheRandoData DifficultyTitle = new DptFicheRandoData("text", InfosType.String, "Difficulté du parcours", Difficulty);
    public static DptFicheRandoData DifficultyValue = new DptFicheRandoData("value", InfosType.Integer, "Valeur de difficulté", Difficulty);
    public static DptFicheRandoData DifficultyMaxValue = new DptFicheRandoData("max_value", InfosType.Integer, "Valeur de difficulté maximale possible", Difficulty);
    /// <summary>
    /// Urls of the linked pdf and of the gpx track file.
    /// </summary>
    public static DptFicheRandoData PDF = new DptFicheRandoData("pdf", InfosType.String, "Url du pdf lié à la fiche");
    public static DptFicheRandoData GPX = new DptFicheRandoData("gpx", InfosType.String, "Url du gpx de la trace");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "DptFicheRando";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// pParent defaults to null for top-level fields; the template is always Departemental.
    /// </summary>
    public DptFicheRandoData(string name, InfosType type, string desc, InfosEnum pParent = null) : base(name, type, desc, Template.Departemental, pParent)
    {
    }
}
#endregion
