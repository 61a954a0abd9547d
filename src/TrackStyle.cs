/// <summary>
/// Declares the style keys read for map tracks, registered as style enumerations of the Track class
/// for every template. They set the line colour and the number of lines (one for a path, two for
/// chairlift cables, zero for object segments), plus the height above the terrain and the width.
/// Other keys name the styles of objects placed at the start, at the end and along the track, of
/// objects that travel it, and of the simulation walker.
/// </summary>
public class TrackStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "Track"; }
    public override MenuType GetMenuType() { return MenuType.MapObject; }

    public static TrackStyle mainColor = new TrackStyle("Track_mainColor", InfosType.Color, "Couleur de la trace");
    public static TrackStyle lineCount = new TrackStyle("Track_lineCount", InfosType.Integer, "Nombre de lignes de la trace : 1 pour une trace, 2 pour les câbles d'un télésiège, 0 pour des segments d'objet");
    public static TrackStyle deltaHeight = new TrackStyle("Track_deltaHeight", InfosType.Float, "Hauteur de la trace au-dessus du terrain");
    public static TrackStyle deltaWidth = new TrackStyle("Track_deltaWidth", InfosType.Float, "Largeur de la trace");
    public static TrackStyle startObj = new TrackStyle("Track_startObj", InfosType.String, "Nom du style de l'objet placé au départ");
    public static TrackStyle endObj = new TrackStyle("Track_endObj", InfosType.String, "Nom du style de l'objet placé à l'arrivée");
    public static TrackStyle middleObj = new TrackStyle("Track_middleObj", InfosType.String, "Nom du style des objets placés le long de la trace");
    public static TrackStyle moveableObj = new TrackStyle("Track_moveableObj", InfosType.String, "Nom du style des objets qui parcourent la trace");
    public static TrackStyle simulationObject = new TrackStyle("Track_simulationObject", InfosType.String, "Objet 3D du marcheur de la simulation");

    public TrackStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
}
