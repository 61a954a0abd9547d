/// <summary>
/// Lists the data fields of a hike sheet. Each static entry pairs a JSON key with its value type
/// and a description, under the FicheRando reference class and the Main menu. Entries built with a
/// parent describe keys nested inside that parent node, as with the markup, difficulty and media
/// sub-keys.
/// </summary>
public class FicheRandoData : InfosEnum
{
    /// <summary>
    /// The optional parent links a child key to the node entry that contains it; top-level fields
    /// leave it null.
    /// </summary>
    public FicheRandoData(string name, InfosType type, string desc, FicheRandoData parent = null) : base(name, type, desc, Template.Jalrobex, parent) { }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "FicheRando";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public static FicheRandoData DescriptionTrack = new FicheRandoData("description", InfosType.String, "Description du parcours");

    /// <summary>
    /// A plain-text field that, by its description, can be used instead of the structured balisage
    /// node.
    /// </summary>
    public static FicheRandoData MarkupPrecision = new FicheRandoData("precision_balisage", InfosType.String, "Informations précises sur le balisage, peut être utilisé en lieu et place du balisage");
    public static FicheRandoData Markup = new FicheRandoData("balisage", InfosType.Node, "Noeud contenant les information de balisage");
    /// <summary>
    /// The title and color keys are read inside the balisage node, not at the top level of the
    /// sheet.
    /// </summary>
    public static FicheRandoData MarkupTitle = new FicheRandoData("title", InfosType.String, "Nom du balisage (ex : Jaune, Vert, Bleu n°5, Papillon)", Markup);
    public static FicheRandoData MarkupColor = new FicheRandoData("color", InfosType.String, "Couleur de balisage. Il s'agit d'un mot clé qui permet de récupérer une icône ou de créé l'icone à la volée.", Markup);

    public static FicheRandoData Images = new FicheRandoData("images", InfosType.ImageArray, "Urls des images");

    public static FicheRandoData Departure = new FicheRandoData("departure", InfosType.String, "Texte du bloc \"Lieu de départ\", descriptif d'accès au lieu de départ de la randonnée");
    public static FicheRandoData City = new FicheRandoData("city", InfosType.String, "Commune de départ");
    public static FicheRandoData Topo = new FicheRandoData("ref_topoguide", InfosType.String, "Référence  des topoguides liés à la randonnée");

    /// <summary>
    /// Per its description, each string in this array selects a label style, which is what
    /// LabelStyle's icon and text entries supply.
    /// </summary>
    public static FicheRandoData Labels = new FicheRandoData("labels", InfosType.StringArray, "Liste des labels liés à la rando, chaque item de la liste est lié à un style qui permet d'afficher un texte et une icône pour chaque label");

    /// <summary>
    /// The handled values, Cyclo and VTT, match the two icons declared in BikeTypeStyle.
    /// </summary>
    public static FicheRandoData BikeType = new FicheRandoData("type_velo", InfosType.String, "Valeurs gérées : Cyclo | VTT. Affiche le type de trajet pour les parcours vélo");
    /// <summary>
    /// Distance is a float in kilometres and elevation is an integer in metres. Duration is kept as
    /// ready-to-show text rather than as a number.
    /// </summary>
    public static FicheRandoData Distance = new FicheRandoData("distance", InfosType.Float, "Distance du parcours, en kilomètres");
    public static FicheRandoData Elevation = new FicheRandoData("denivele", InfosType.Integer, "Dénivelé de la randonnée, en mètres");
    public static FicheRandoData DurationStr = new FicheRandoData("durationStr", InfosType.String, "Durée de randonnée au format d'affichage. (ex : 2h30, 1jour, 30min, 6h)");
    /// <summary>
    /// Once lower-cased, these values match the cases in JourneyStyle.GetTripTypeSprite:
    /// Aller-Retour becomes aller-retour.
    /// </summary>
    public static FicheRandoData TripType = new FicheRandoData("type_trajet", InfosType.String, "type du trajet : Boucle | Aller | Aller-Retour");

    /// <summary>
    /// The difficulty node holds display text plus value and max_value; for example, value 3 with
    /// max_value 5 is a rating of three out of five.
    /// </summary>
    public static FicheRandoData Difficulty = new FicheRandoData("difficulty", InfosType.Node, "Difficulté du parcours");
    public static FicheRandoData DifficultyTitle = new FicheRandoData("text", InfosType.String, "Difficulté du parcours", Difficulty);
    public static FicheRandoData DifficultyValue = new FicheRandoData("value", InfosType.Integer, "Valeur de difficulté", Difficulty);
    public static FicheRandoData DifficultyMaxValue = new FicheRandoData("max_value", InfosType.Integer, "Valeur de difficulté maximale possible", Difficulty);

    /// <summary>
    /// Uses the same medias key as FicheMediaData.Medias, with url, type and credits declared as
    /// its sub-keys. The url must end with the media's file extension.
    /// </summary>
    public static FicheRandoData Medias = new FicheRandoData("medias", InfosType.NodeArray, "Listes des médias (images & videos) liées au poi");
    public static FicheRandoData Medias_URL = new FicheRandoData("url", InfosType.String, "Url du media (doit se terminée par le nom de l'extension du media)", Medias);
    public static FicheRandoData Medias_Type = new FicheRandoData("type", InfosType.String, "Type de media, pas utilisé pour le moment", Medias);
    public static FicheRandoData Medias_Credits = new FicheRandoData("credits", InfosType.String, "Credits liés au média, pas affichés côté application pour le moment", Medias);
}
