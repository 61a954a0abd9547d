/// <summary>
/// Declares two groups of named descriptors for the "VtkFicheRando" screen. VtkFicheRandoStyle
/// covers colors and images, and VtkFicheRandoData covers strings, numbers, nodes and arrays. Each
/// descriptor is a static field built once through the InfosEnum constructor with the Valvovo
/// template. Both classes return "VtkFicheRando" from GetRefClassName and Main from GetMenuType,
/// and differ only in returning Style or Data as their enumeration type. Data descriptors may name
/// a parent descriptor, which nests keys such as url or value under a node entry.
/// </summary>
public class VtkFicheRandoStyle : InfosEnum {
    public override InfosEnum.EnumerationType GetEnumType() {
        return InfosEnum.EnumerationType.Style;
    }
    public override string GetRefClassName() {
        return "VtkFicheRando";
    }
    public override InfosEnum.MenuType GetMenuType() {
        return InfosEnum.MenuType.Main;
    }

    /// <summary>
    /// Passes no parent argument to the base constructor, so style descriptors cannot be nested the
    /// way data descriptors can.
    /// </summary>
    public VtkFicheRandoStyle(string name, InfosType type, string desc ) : base(name, type, desc, InfosEnum.Template.Valvovo) {
    }

    /// <summary>
    /// The two color entries use InfosType.Color, while every later style entry uses
    /// InfosType.Image.
    /// </summary>
    public static VtkFicheRandoStyle mainColor = new VtkFicheRandoStyle("VtkFicheRando_mainColor", InfosType.Color, "Couleur principal (separation, scrollbar, .. )");
    public static VtkFicheRandoStyle secondaryColor = new VtkFicheRandoStyle("VtkFicheRando_secondaryColor", InfosType.Color, "Couleur secondaire (icones, .. )");

    /// <summary>
    /// Each image description begins with a parenthesised pixel size, such as 25x25 here or 50x50
    /// for the stat icons below.
    /// </summary>
    public static VtkFicheRandoStyle cityIcon = new VtkFicheRandoStyle("VtkFicheRando_cityIcon", InfosType.Image, "(25x25) Icone de l'adresse dans l'onglet 'Comment s'y rendre'");
    public static VtkFicheRandoStyle Duration = new VtkFicheRandoStyle("VtkFicheRando_durationIcon", InfosType.Image, "(50x50) Image utilis�e pour la dur�e");
    public static VtkFicheRandoStyle Distance = new VtkFicheRandoStyle("VtkFicheRando_distanceIcon", InfosType.Image, "(50x50) Image utilis�e pour la distance");
    public static VtkFicheRandoStyle Denivelation = new VtkFicheRandoStyle("VtkFicheRando_denivelationIcon", InfosType.Image, "(50x50) Image utilis�e pour le d�nivel�");
    /// <summary>
    /// Notation and Notation_off share the 30x58 size, so the on and off images are interchangeable
    /// in the same slot.
    /// </summary>
    public static VtkFicheRandoStyle Notation = new VtkFicheRandoStyle("VtkFicheRando_notation_icon", InfosType.Image, "(30x58) Image utilis�e pour la notation");
    public static VtkFicheRandoStyle Notation_off = new VtkFicheRandoStyle("VtkFicheRando_notation_icon_off", InfosType.Image, "(30x58) Image utilis�e pour la notation (version '�teinte' permettant de visualiser la notation maximale)");

    public static VtkFicheRandoStyle dlAndGotoBg = new VtkFicheRandoStyle("VtkFicheRando_dlAndGotoBg", InfosType.Image, "(34x140) Image de fond");
    public static VtkFicheRandoStyle dlIcon = new VtkFicheRandoStyle("VtkFicheRando_downloadIcon", InfosType.Image, "(50x50) Icon pour le bouton de download");
    public static VtkFicheRandoStyle gotoIcon = new VtkFicheRandoStyle("VtkFicheRando_gotoIcon", InfosType.Image, "(50x50) Icon pour le bouton 'Y aller'");

    /// <summary>
    /// Unlike the other images, this description also fixes the anchor: the image's center is
    /// placed on the curve.
    /// </summary>
    public static VtkFicheRandoStyle simu_graphPointer = new VtkFicheRandoStyle("VtkFicheRando_simu_graphPointer", InfosType.Image, "(40x40) Icone pour le pointer du graphe, le centre de l'image est positionn�e au niveua de la courbe");
}


/// <summary>
/// Same overrides as the style class except GetEnumType, which returns Data.
/// </summary>
public class VtkFicheRandoData : InfosEnum {
    public override InfosEnum.EnumerationType GetEnumType() {
        return InfosEnum.EnumerationType.Data;
    }
    public override string GetRefClassName() {
        return "VtkFicheRando";
    }

    public override InfosEnum.MenuType GetMenuType() {
        return InfosEnum.MenuType.Main;
    }

    /// <summary>
    /// pParent defaults to null, so top-level entries omit it and child entries pass their node
    /// descriptor as the last argument.
    /// </summary>
    public VtkFicheRandoData(string name, InfosType type, string desc, InfosEnum pParent = null) : base(name, type, desc, InfosEnum.Template.Valvovo, pParent) { }

    /// <summary>
    /// The key "description" differs from the field name DescriptionCard; the key string is what
    /// the descriptor carries.
    /// </summary>
    public static VtkFicheRandoData DescriptionCard = new VtkFicheRandoData("description", InfosType.String, "Description du parcours");

    public static VtkFicheRandoData city = new VtkFicheRandoData("city", InfosType.String, "Ville de la rando");
    public static VtkFicheRandoData postal = new VtkFicheRandoData("postal", InfosType.String, "Code postale de la ville de la rando");
    public static VtkFicheRandoData address = new VtkFicheRandoData("address", InfosType.String, "Adresse de la rando, compl�te si les champs 'city' et 'postal' sont remplis, num�ro et rue sinon");

    /// <summary>
    /// Images is a flat ImageArray of URLs, whereas Medias below is a NodeArray whose items each
    /// hold the url, type and credits children.
    /// </summary>
    public static VtkFicheRandoData Images = new VtkFicheRandoData("images", InfosType.ImageArray, "Urls des images");
    public static VtkFicheRandoData Medias = new VtkFicheRandoData("medias", InfosType.NodeArray, "Listes des m�dias li�s au poi, seule la premi�re image est affich� pour le moment");
    /// <summary>
    /// Child keys such as "url" and "type" are short and are tied to Medias only through the parent
    /// argument; the top-level trip type uses the separate key "type_trajet".
    /// </summary>
    public static VtkFicheRandoData Medias_URL = new VtkFicheRandoData("url", InfosType.String, "url du media, doit se termin� par l'extension du fichier", Medias);
    public static VtkFicheRandoData Medias_Type = new VtkFicheRandoData("type", InfosType.String, "type de media, pas utilis� c�t� application pour le moment", Medias);
    public static VtkFicheRandoData Medias_Credits = new VtkFicheRandoData("credits", InfosType.String, "Credits li�s au m�dia. Pas encore affich�s dans l'application.", Medias);

    /// <summary>
    /// Distance is a Float in kilometres, while Elevation is an Integer in metres.
    /// </summary>
    public static VtkFicheRandoData Distance = new VtkFicheRandoData("distance", InfosType.Float, "Distance du parcours, en kilom�tres");
    public static VtkFicheRandoData Elevation = new VtkFicheRandoData("denivele", InfosType.Integer, "D�nivel� de la randonn�e, en m�tres");
    /// <summary>
    /// Duration is kept as a ready-to-display string, for example 2h30, rather than as a number.
    /// </summary>
    public static VtkFicheRandoData DurationStr = new VtkFicheRandoData("durationStr", InfosType.String, "Dur�e de randonn�e au format d'affichage. (ex : 2h30, 1jour, 30min, 6h)");
    public static VtkFicheRandoData TripType = new VtkFicheRandoData("type_trajet", InfosType.String, "type du trajet : Boucle | Aller | Aller-Retour");

    /// <summary>
    /// Difficulty is a single Node, not an array; its three children below pass it as their parent.
    /// </summary>
    public static VtkFicheRandoData Difficulty = new VtkFicheRandoData("difficulty", InfosType.Node, "Difficult� du parcours");
    public static VtkFicheRandoData DifficultyTitle = new VtkFicheRandoData("text", InfosType.String, "Difficult� du parcours", Difficulty);
    public static VtkFicheRandoData DifficultyValue = new VtkFicheRandoData("value", InfosType.Integer, "Valeur de difficult�", Difficulty);
    public static VtkFicheRandoData DifficultyMaxValue = new VtkFicheRandoData("max_value", InfosType.Integer, "Valeur de difficult� maximale possible", Difficulty);

    /// <summary>
    /// PDF and GPX are plain String entries holding URLs, not image or node types.
    /// </summary>
    public static VtkFicheRandoData PDF = new VtkFicheRandoData("pdf", InfosType.String, "Url du pdf li� � la fiche");
    public static VtkFicheRandoData GPX = new VtkFicheRandoData("gpx", InfosType.String, "Url du gpx de la trace");
}
