/*
 * Defines the catalogue of configuration keys as static ConfigInfos instances. Each instance pairs
 * a key string with a value kind from InfosType, a description and an optional parent entry. Three
 * parentless entries of kind Node act as groups, and every other entry names one of them as
 * parent, which builds a two-level tree when the type is initialized. The overrides give every
 * instance EnumerationType.Config, MenuType.Other and the reference class name "Configuration".
 * Because static initializers run in source order, the group nodes must stay declared above the
 * entries that point to them.
 */
using System;

/// <summary>
/// Instances are created only through the constructor below and serve as enumeration values,
/// referenced by field. The key each one carries is its first string, which often differs from the
/// field name.
/// </summary>
public class ConfigInfos : InfosEnum
{
    /// <summary>
    /// Returns the same constant for every instance, whatever its key or parent.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Config;
    }

    /// <summary>
    /// Same constant for all entries, so every configuration key reports the same menu type.
    /// </summary>
    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    /// <summary>
    /// A fixed string shared by every instance; it does not vary with the entry's key.
    /// </summary>
    public override string GetRefClassName()
    {
        return "Configuration";
    }

    /// <summary>
    /// Passes name, type, description and parent through unchanged and always supplies
    /// Template.All. No entry can be narrowed to one template through this constructor. A null
    /// parent, which is the default, makes an entry top-level; in this class only the three group
    /// nodes rely on it.
    /// </summary>
    public ConfigInfos(string name, InfosType type, string desc, ConfigInfos parent = null) : base(name, type, desc, Template.All, parent)
    {
    }

    /// <summary>
    /// Group node for optional settings. It holds no value of its own (kind Node) and is the parent
    /// of most entries below.
    /// </summary>
    public static ConfigInfos notRequired = new ConfigInfos("Not required info", InfosType.Node, "Paramètres à régler par les développeurs");
    /// <summary>
    /// Group node for settings the application needs. In this class only timeout,
    /// configDownloadDelay and template point to it.
    /// </summary>
    public static ConfigInfos required = new ConfigInfos("Required info", InfosType.Node, "Paramètres nécessaire au fonctionnement de l'application");

    /// <summary>
    /// Group node for entries such as coord, the language list and the flux and style URL lists.
    /// Moving an entry to another group only changes its parent reference, not its key.
    /// </summary>
    public static ConfigInfos hiddenInBO = new ConfigInfos("Modules infos", InfosType.Node, "Infos cachés dans le BO");

    /// <summary>
    /// An integer count of seconds; for example, 120 means two minutes before the automatic return
    /// home.
    /// </summary>
    public static ConfigInfos timeout = new ConfigInfos("timeout",
        InfosType.Integer, "Temps en secondes pour revenir automatiquement à l'accueil", required);

    /// <summary>
    /// Declared after required, so the parent reference is already set when this initializer runs.
    /// Declaring it above required would leave its parent null.
    /// </summary>
    public static ConfigInfos configDownloadDelay = new ConfigInfos("ConfigDownloadDelay",
        InfosType.Integer, "Temps en secondes entre les 3 tentatives de téléchargement de config.json", required);

    public static ConfigInfos dpt_landmarks = new ConfigInfos("dpt_landmarks",
      InfosType.StringArray, "Liste des départements contenant les villes à afficher", notRequired);

    public static ConfigInfos landmarks_url = new ConfigInfos("landmarks_url",
      InfosType.String, "Adresse du serveur des fichiers de villes des départements (le serveur de médias par défaut)", notRequired);

    public static ConfigInfos office_mail = new ConfigInfos("office_mail",
                                                               InfosType.String,
                                                               "L’adresse courrielle à laquelle seront envoyé les pdf et gpx depuis le module d'envoi.",
                                                                notRequired);
    /// <summary>
    /// Host and port are packed into one string in host:port form. This class stores it as a single
    /// value and does not split or check it.
    /// </summary>
    public static ConfigInfos smtp = new ConfigInfos("smtp",
                                                               InfosType.String,
                                                               "Le serveur SMTP (hôte:port) par lequel le module d'envoi envoie les courriels.",
                                                               notRequired);
    /// <summary>
    /// The configuration key is "POIClusterModule", without the modules_ prefix of the field name,
    /// so lookups must use the string and not the field name.
    /// </summary>
    public static ConfigInfos modules_POIClusterModule = new ConfigInfos("POIClusterModule",
                                                           InfosType.Boolean, "Utilisation du module permettant de regrouper les pois trop proches ", notRequired);

    public static ConfigInfos modules_BorderingCloudsModule = new ConfigInfos("BorderingCloudsModule",
                                                           InfosType.Boolean, "Affiche des nuages autour du terrain ", notRequired);
    /// <summary>
    /// The start and end flags are separate Boolean keys, so either can be enabled without the
    /// other.
    /// </summary>
    public static ConfigInfos module_flags_start = new ConfigInfos("UseDefaultFlags_start",
                                                           InfosType.Boolean, "Afficher des drapeaux aux départs des traces", notRequired);
    public static ConfigInfos module_flags_end = new ConfigInfos("UseDefaultFlags_end",
                                                          InfosType.Boolean, "Afficher des drapeaux aux arrivées des traces", notRequired);
    /// <summary>
    /// A list of menu identifiers kept under hiddenInBO. Only menus whose identifier appears in it
    /// are tied to forced snow mode by the description.
    /// </summary>
    public static ConfigInfos snow_menus = new ConfigInfos("snow_menus",
                                                          InfosType.StringArray, "Liste des identifiants de menus pour lesquels on force le passage du terrain en mode neige (Départemental seulement actuellement)", hiddenInBO);
    /// <summary>
    /// WGS coordinates, unlike the Lambert93 Vector2 entries just below. The two systems are not
    /// interchangeable, so each value must be given in the system its description names.
    /// </summary>
    public static ConfigInfos coordWeatherWGS = new ConfigInfos("coordWeatherWGS",
                                                            InfosType.Vector2, "Coordonnées WGS pour surcharger le lieu de la météo", hiddenInBO);
    public static ConfigInfos iso_coord = new ConfigInfos("iso_coord",
                                                   InfosType.Vector2, "Coordonnnées Lambert93 du centre utilisé pour le calcul des isochrones", hiddenInBO);
    public static ConfigInfos centerForJourney_coord = new ConfigInfos("centerForJourney_coord",
                                                   InfosType.Vector2, "Coordonnnées Lambert93 du point de départ de la recherche d'itinéraire", hiddenInBO);

    /// <summary>
    /// The mobility entries are plain strings, stored as given with no format validation in this
    /// class.
    /// </summary>
    public static ConfigInfos mobility_Here = new ConfigInfos("Mobility_Here",
                                                           InfosType.String, "Info récupérer de InstantSystem permettant de définir le point de départ par défaut", notRequired);
    public static ConfigInfos mobility_IS_URL = new ConfigInfos("Mobility_IS_URL",
                                                           InfosType.String, "Url de base InstantSystem", notRequired);
    public static ConfigInfos mobility_IS_Key = new ConfigInfos("Mobility_IS_Key",
                                                           InfosType.String, "Clé InstantSystem", notRequired);
    public static ConfigInfos ors_url = new ConfigInfos("ors_url",
                                                           InfosType.String, "Url de base openrouteservice (itinéraires et isochrones)", notRequired);
    public static ConfigInfos OrderingWithDistance = new ConfigInfos("OrderingWithDistance",
                                                            InfosType.Boolean, "Si vrai, les listes de fiches seront triés de manière isochrone", notRequired);
    public static ConfigInfos Thumbnails = new ConfigInfos("Thumbnails",
                                                             InfosType.Boolean, "Si vrai, on génére des miniatures pour les images", notRequired);
    public static ConfigInfos Paging = new ConfigInfos("Paging",
                                                             InfosType.Boolean, "(Jalrobex only) Si vrai, les listes à scroll se transforme en liste paginé", notRequired);
    public static ConfigInfos Companion = new ConfigInfos("Companion",
                                                         InfosType.Boolean, "(Jalrobex only) Si vrai, on affiche les QRCode en liaison avec l'appli compagnon", notRequired);
    /// <summary>
    /// A template name in parentheses in a description only notes where the switch applies. The
    /// constructor still registers every entry with Template.All, so that restriction is
    /// informational here.
    /// </summary>
    public static ConfigInfos MobilityModule = new ConfigInfos("MobilityModule",
                                                              InfosType.Boolean, "(Jalrobex only) Active le module de mobilité, attention cependant le flux correspondant à la mobilité doit exister", notRequired);
    public static ConfigInfos UsefullInfoModule = new ConfigInfos("UsefullInfoModule",
                                                          InfosType.Boolean, "Active le module d'infos pratique (bouton permettant d'afficher/cacher des pins à n'importe quels moments dans la navigations", notRequired);
    public static ConfigInfos DynamicScreenModule = new ConfigInfos("DynamicScreenModule",
                                                        InfosType.Boolean, "Active le module d'écran dynamique, le flux dynamique doit être renseigné", notRequired);

    public static ConfigInfos WebcamModule = new ConfigInfos("WebcamModule",
                                               InfosType.Boolean, "Active le module de webcam, le flux webcam doit être renseigné", notRequired);

    public static ConfigInfos IsochroneModule = new ConfigInfos("IsochroneModule",
                                                     InfosType.Boolean, "(Departemental & Valvovo?) Active le module isochrone permettant l'affichage d'une estimation des trajets à pied, en vélo et en voiture", notRequired);

    public static ConfigInfos JourneyModule = new ConfigInfos("JourneyModule",
                                                     InfosType.Boolean, "(Departemental & Valvovo?) Active le module permettant d'afficher le trajet", notRequired);

    public static ConfigInfos SnowModule = new ConfigInfos("SnowModule",
                                                   InfosType.Boolean, "(Jalrobex) Active le module permettant le bouton de neige customisable", notRequired);

    public static ConfigInfos SearchEngineModule = new ConfigInfos("SearchEngineModule",
                                                InfosType.Boolean, "(Departemental) Active le module permettant d'afficher le moteur de recherche", notRequired);
    public static ConfigInfos SatisfactionModule = new ConfigInfos("SatisfactionModule",
                                            InfosType.Boolean, "(Departemental) Active le module permettant d'afficher le module de satisfaction", notRequired);
    public static ConfigInfos Carto2D = new ConfigInfos("Carto2D",
                                        InfosType.Boolean, "(Departemental & Montclar seulement) Active le module permettant d'afficher la carto 2d IGN Plan du département", notRequired);

    public static ConfigInfos modules_WeatherModule = new ConfigInfos("WeatherModule",
                                                        InfosType.Boolean, "Module météo", notRequired);

    /// <summary>
    /// Key is "Weather_position", in lower case, unlike the field name. Position entries are
    /// Vector2 offsets from the top-right corner, the same convention as Minimap_position and
    /// Satisfaction_position.
    /// </summary>
    public static ConfigInfos Weather_Position = new ConfigInfos("Weather_position", InfosType.Vector2,
                                                "Position du bloc, à partir du top right", notRequired);

    /// <summary>
    /// Key is "Weather_city_override", which shares no wording with the field name.
    /// </summary>
    public static ConfigInfos Weather_OverrrideCityName = new ConfigInfos("Weather_city_override", InfosType.String,
                                                          "Si renseigné, remplace le nom de la ville récupérée via le geocoding", notRequired);
    public static ConfigInfos Weather_Url = new ConfigInfos("Weather_url", InfosType.String,
                                                          "Adresse de l'API des prévisions météo", notRequired);
    public static ConfigInfos PdfMap2D_pdf = new ConfigInfos("PDFMap2D_pdf",
                                                             InfosType.String,
                                                              "url du pdf servant de map 2D", notRequired);

    public static ConfigInfos PdfMap2D_pdfButton = new ConfigInfos("PDFMap2D_buttonImage",
                                                           InfosType.Image,
                                                            "url de l'image de bouton permettant d'ouvrir la carte, en fonction de la taille il faudra ajuster le padding",
                                                             notRequired);

    /// <summary>
    /// Vector4 ordered left, top, right, bottom; for example, (0,0,20,20) keeps the button 20 units
    /// from the right and bottom edges. Minimap_boundaries uses a different component order.
    /// </summary>
    public static ConfigInfos PdfMap2D_pdfButtonPadding = new ConfigInfos("PDFMap2D_buttonImagePadding",
                                                   InfosType.Vector4,
                                                    "(left,top,right,bottom) padding du bouton par rapport à l'écran. Permet de placer le bouton de map n'importe où sur l'écran.",
                                                     notRequired);

    public static ConfigInfos Minimap_image = new ConfigInfos("Minimap_image", InfosType.Image,
                                                "url du du fond de carte de la mini map", notRequired);

    /// <summary>
    /// Vector4 ordered xmin, xmax, ymin, ymax, unlike the left, top, right, bottom order of the
    /// button padding. For example, (0,1000,0,500) spans 1000 units in x and 500 in y.
    /// </summary>
    public static ConfigInfos Minimap_boundaries = new ConfigInfos("Minimap_boundaries", InfosType.Vector4,
                                                    "(xmin,xmax,ymin,ymax)", notRequired);
    public static ConfigInfos Minimap_Position = new ConfigInfos("Minimap_position", InfosType.Vector2,
                                                "Position de la minimap, à partir du top right", notRequired);

    public static ConfigInfos Satisfaction_Position = new ConfigInfos("Satisfaction_position", InfosType.Vector2,
                                                "Position du bouton de satisfaction, à partir du top right", notRequired);

    public static ConfigInfos Satisfaction_TimeBeforeHighlight = new ConfigInfos("Satisfaction_timeBeforeHighlight", InfosType.Integer,
                                "Temps (en secondes) avant qu'on déclenche l'animation sur le bouton de satisfaction", notRequired);

    /// <summary>
    /// A required string naming the global template. The accepted names appear only in the
    /// description text, and nothing here checks the value against them.
    /// </summary>
    public static ConfigInfos template = new ConfigInfos("template",
                                                        InfosType.String, "(Jalrobex|Departemental|Evlalin|Valvovo) template global utilisé", required);

    public static ConfigInfos theme = new ConfigInfos("theme",
                                                        InfosType.String, "Thème par défaut de template à utiliser", notRequired);

    /// <summary>
    /// Uses FloatArray rather than Vector2, unlike iso_coord and centerForJourney_coord, so its
    /// value is a list of floats and not a two-component vector.
    /// </summary>
    public static ConfigInfos coord = new ConfigInfos("coord",
                                                        InfosType.FloatArray, "Coordonnées Lambert93 du lieu d'installation et de la pin Vous êtes ici", hiddenInBO);

    public static ConfigInfos screenResolution = new ConfigInfos("screenResolution",
                                                        InfosType.Vector2, "Résolution forcée par l'application", notRequired);

    /// <summary>
    /// Chooses between two height-difference calculations. Take a track climbing from 100 to 300,
    /// dropping to 150, then rising to 400: false gives max minus min, 400 - 100 = 300; true gives
    /// the cumulative climb, 200 + 250 = 450.
    /// </summary>
    public static ConfigInfos use_cumulative_height = new ConfigInfos("use_cumulative_height", InfosType.Boolean,
                                                    "Si vrai, le calcul de dénivelé est un vrai dénivelé cumulé (de base on fait du hauteur max - hauteur min)",
                                                    notRequired);

    /// <summary>
    /// Both distances are Float values measured around the "you are here" point. They are
    /// independent keys, so the stop-area radius and the around-me filter radius can differ.
    /// </summary>
    public static ConfigInfos ISStopAreas_Distance = new ConfigInfos("ISStopAreas_Distance", InfosType.Float,
                                                    "Distance autour du vous êtes ici utilisée pour récupérer les arrêts pour lesquelles on souhaite afficher les horaires des départs", notRequired);
    public static ConfigInfos AroundMeDistance = new ConfigInfos("AroundMeDistance", InfosType.Float,
                                                    "Distance autour du vous êtes ici utilisée pour filtrer les menus pour le autour de moi", notRequired);

    /// <summary>
    /// Kind Node, yet no entry in this class names it as parent. Its value is a nested array of
    /// coordinates, not a set of child entries.
    /// </summary>
    public static ConfigInfos camera_limit = new ConfigInfos("cam_limit",
                                                  InfosType.Node, "tableau de tableau de coordonnées GPS en lambert93 définissant le polygone dans lequel la camera peut se déplacer", notRequired);

    /// <summary>
    /// The defaults quoted in the camera descriptions are text only; this class stores no default
    /// value for any key.
    /// </summary>
    public static ConfigInfos camera_povDistance = new ConfigInfos("povDistance", InfosType.Integer,
                                                   "(default : 800) Distance en mètre à laquelle la caméra va se placer pour voir un POI", notRequired);

    /// <summary>
    /// Keep this below maxAltitudeAboveTerrain. With the quoted defaults, the zoom spans 200 to
    /// 3000 metres, a range of 2800.
    /// </summary>
    public static ConfigInfos camera_minAltitudeAboveTerrain = new ConfigInfos("minAltitudeAboveTerrain", InfosType.Integer,
                                                   "(default : 200) Distance en mètre du zoom camera au plus proche", notRequired);

    public static ConfigInfos camera_maxAltitudeAboveTerrain = new ConfigInfos("maxAltitudeAboveTerrain", InfosType.Integer,
                                                        "(default : 3000) Distance en mètre du zoom camera au plus loin", notRequired);

    /// <summary>
    /// A Vector3 of angles in degrees: x is the tilt (10 to 80) and y the north-south rotation (0
    /// to 360). The quoted default (30,0,0) tilts the camera 30 degrees with no rotation.
    /// </summary>
    public static ConfigInfos camera_rotation = new ConfigInfos("camRotation", InfosType.Vector3,
                                                "(default : (30,0,0)) Angles initiaux (en degré) de caméra (inclinaison haut/bas (entre 10 et 80), rotation nord sud (entre 0 et 360), ne pas toucher) ", notRequired);

    /// <summary>
    /// The near plane must stay below the far plane, as with the quoted 0.3 and 5000; otherwise the
    /// camera's depth range is inverted.
    /// </summary>
    public static ConfigInfos camera_near = new ConfigInfos("nearPlane",
                                                  InfosType.Float, "(default : 0.3) Near plane de la camera", notRequired);

    public static ConfigInfos camera_far = new ConfigInfos("farPlane",
                                                  InfosType.Float, "(default : 5000) Far plane de la camera", notRequired);

    /// <summary>
    /// The three snow tuning values share one description, so only their keys tell them apart.
    /// </summary>
    public static ConfigInfos terrain_snowGradientLength = new ConfigInfos("snowGradientLength",
                                                            InfosType.Float, "Paramètre de réglage sur la neige", notRequired);

    public static ConfigInfos terrain_snowHeightThreshold = new ConfigInfos("snowHeightThreshold",
                                                              InfosType.Float, "Paramètre de réglage sur la neige", notRequired);

    public static ConfigInfos terrain_snowDarkness = new ConfigInfos("snowDarkness",
                                                              InfosType.Float, "Paramètre de réglage sur la neige", notRequired);

    public static ConfigInfos activate_snow_by_default = new ConfigInfos("activate_snow_by_default",
                                                              InfosType.Boolean, "Activation par défaut lors du boot et de la veille de la neige si module actif", notRequired);

    /// <summary>
    /// The description lists two values, Auto and Manual, and the string is stored without being
    /// checked against them.
    /// </summary>
    public static ConfigInfos terrain_format = new ConfigInfos("terrainFormat", InfosType.String,
                                                               "(Auto | Manual) Format du terrain, manual dans le cas où le terrain est un prefab (cas Brisval), Auto par défaut", notRequired);

    /// <summary>
    /// Both obsolete terrain entries sit under hiddenInBO. The key for terrain_offset is just
    /// "offset".
    /// </summary>
    public static ConfigInfos terrain_limits = new ConfigInfos("terrain_limits",
                                              InfosType.FloatArray, "Obsolète, utilisé sur les anciens terrains pour limite le rendus du terrain", hiddenInBO);

    public static ConfigInfos terrain_offset = new ConfigInfos("offset",
                                        InfosType.FloatArray, "Obsolète, utilisé sur les anciens terrains pour calculer l'offset du terrain pour obtenir une géoréférencement correct", hiddenInBO);

    /// <summary>
    /// Each code in this list requires a matching data_urls_ key, as described on flux_urls.
    /// </summary>
    public static ConfigInfos flux_languages = new ConfigInfos("languages",
                                                InfosType.StringArray, "Liste des langues gérer par l'application au format type 'fr','en','de','it','es',...", hiddenInBO);

    public static ConfigInfos flux_openclose_urls = new ConfigInfos("openclose_urls",
                                                InfosType.StringArray, "Liste des urls pour l'ouverture/fermeture de piste", notRequired);

    /// <summary>
    /// The key ends with an underscore because a language code is appended. With languages
    /// ['fr','en'], lookups use data_urls_fr and data_urls_en, so this entry stands for a family of
    /// keys rather than one key.
    /// </summary>
    public static ConfigInfos flux_urls = new ConfigInfos("data_urls_",
                                            InfosType.StringArray, "Liste des urls des flux, la valeur doit être suffixée par la langue, et chaque langue renseigné dans 'languages' doit être définies. Exemple : si 'languages' contient 'fr' et 'en' on aura 'data_urls_fr' et data_urls_en'. ", hiddenInBO);

    public static ConfigInfos flux_custom = new ConfigInfos("flux_custom",
                                            InfosType.StringArray, "Liste des urls de flux personalisés", notRequired);

    /// <summary>
    /// Style URLs are split like the flux lists: style_urls sits under hiddenInBO and style_custom
    /// under notRequired.
    /// </summary>
    public static ConfigInfos style_urls = new ConfigInfos("style_urls",
                                                InfosType.StringArray, "Liste des urls des styles", hiddenInBO);
    public static ConfigInfos style_custom = new ConfigInfos("style_custom",
                                                         InfosType.StringArray, "Liste des urls de styles personalisés", notRequired);
}
