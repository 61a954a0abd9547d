/// <summary>
/// Declares the style keys read for objects on a track, registered as style enumerations of the
/// Track_Object class for every template. They cover height above the track, sideways offset and
/// speed of moving objects. They also set the placement mode (points, regular or auto), the spacing
/// between objects and their number. The last keys give the circuit type (loop or there-and-back)
/// and the camera distance beyond which an object is hidden.
/// </summary>
public class Track_ObjectStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "Track_Object"; }
    public override MenuType GetMenuType() { return MenuType.MapObject; }

    public static Track_ObjectStyle deltaHeight = new Track_ObjectStyle("Track_Object_deltaHeight", InfosType.Float, "Hauteur de l'objet au-dessus de la trace");
    public static Track_ObjectStyle deltaWidth = new Track_ObjectStyle("Track_Object_deltaWidth", InfosType.Float, "Décalage de l'objet sur le côté de la trace");
    public static Track_ObjectStyle speed = new Track_ObjectStyle("Track_Object_speed", InfosType.Float, "Vitesse des objets mobiles");
    public static Track_ObjectStyle placement = new Track_ObjectStyle("Track_Object_placement", InfosType.String, "points | regular | auto");
    public static Track_ObjectStyle distance = new Track_ObjectStyle("Track_Object_distance", InfosType.Float, "Distance entre deux objets");
    public static Track_ObjectStyle nbObjs = new Track_ObjectStyle("Track_Object_nbObjs", InfosType.Integer, "Nombre d'objets");
    public static Track_ObjectStyle typeCircuit = new Track_ObjectStyle("Track_Object_typeCircuit", InfosType.String, "loop | aller_retour");
    public static Track_ObjectStyle LOD = new Track_ObjectStyle("Track_Object_LOD", InfosType.Float, "Distance de la caméra au-delà de laquelle l'objet est caché");

    public Track_ObjectStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
}
