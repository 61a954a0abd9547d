/// <summary>
/// Declares the style entries of the Valvovo template's VtkFicheItem menu item. Three content keys
/// choose what each of the three text lines shows, and each line has its own 30x30 icon and icon
/// color. There is a fallback image for items without an image, a title color, a 30x30 availability
/// icon and three availability colors for unknown, open and closed. Every entry name starts with
/// VtkFicheItem_, and its InfosType (String, Image or Color) says what kind of value the style must
/// supply.
/// </summary>
public class VtkFicheItemStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "VtkFicheItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }

    public static VtkFicheItemStyle Key1 = new VtkFicheItemStyle("VtkFicheItem_Key1", InfosType.String, "Clé du contenu affichée en première ligne");
    public static VtkFicheItemStyle Key2 = new VtkFicheItemStyle("VtkFicheItem_Key2", InfosType.String, "Clé du contenu affichée en deuxième ligne");
    public static VtkFicheItemStyle Key3 = new VtkFicheItemStyle("VtkFicheItem_Key3", InfosType.String, "Clé du contenu affichée en troisième ligne");
    public static VtkFicheItemStyle Icon1 = new VtkFicheItemStyle("VtkFicheItem_Icon1", InfosType.Image, "(30x30) Icone de la première ligne");
    public static VtkFicheItemStyle Icon2 = new VtkFicheItemStyle("VtkFicheItem_Icon2", InfosType.Image, "(30x30) Icone de la deuxième ligne");
    public static VtkFicheItemStyle Icon3 = new VtkFicheItemStyle("VtkFicheItem_Icon3", InfosType.Image, "(30x30) Icone de la troisième ligne");
    public static VtkFicheItemStyle Icon_Color1 = new VtkFicheItemStyle("VtkFicheItem_IconColor1", InfosType.Color, "Couleur de l'icone de la première ligne");
    public static VtkFicheItemStyle Icon_Color2 = new VtkFicheItemStyle("VtkFicheItem_IconColor2", InfosType.Color, "Couleur de l'icone de la deuxième ligne");
    public static VtkFicheItemStyle Icon_Color3 = new VtkFicheItemStyle("VtkFicheItem_IconColor3", InfosType.Color, "Couleur de l'icone de la troisième ligne");
    public static VtkFicheItemStyle NoImage = new VtkFicheItemStyle("VtkFicheItem_NoImage", InfosType.Image, "Image affichée quand la fiche n'a pas d'image");
    public static VtkFicheItemStyle TitleColor = new VtkFicheItemStyle("VtkFicheItem_TitleColor", InfosType.Color, "Couleur du titre");
    public static VtkFicheItemStyle Dispo = new VtkFicheItemStyle("VtkFicheItem_Dispo", InfosType.Image, "(30x30) Icone de disponibilité");
    public static VtkFicheItemStyle availabilityColorUnknown = new VtkFicheItemStyle("VtkFicheItem_AvailabilityColorUnknown", InfosType.Color, "Couleur de la disponibilité inconnue");
    public static VtkFicheItemStyle availabilityColorOpen = new VtkFicheItemStyle("VtkFicheItem_AvailabilityColorOpen", InfosType.Color, "Couleur de la disponibilité ouverte");
    public static VtkFicheItemStyle availabilityColorClose = new VtkFicheItemStyle("VtkFicheItem_AvailabilityColorClose", InfosType.Color, "Couleur de la disponibilité fermée");

    public VtkFicheItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }
}
