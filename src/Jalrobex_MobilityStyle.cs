/// <summary>
/// Declares the style entries of the Jalrobex mobility menu. Each static instance pairs a key with
/// an InfosType and a description, and the constructor tags every entry with Template.Jalrobex. The
/// three overrides report the entries as a Style enumeration of a module menu, with
/// "Jalrobex_Mobility" as the reference class name.
/// </summary>
public class Jalrobex_MobilityStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "Jalrobex_Mobility"; }
    public override MenuType GetMenuType() { return MenuType.Module; }

    /// <summary>
    /// Each key is the "Jalrobex_Mobility_" prefix followed by the field name, except that
    /// SwitchButton and SwitchArrow start with a lower-case letter in their keys.
    /// </summary>
    public static Jalrobex_MobilityStyle logoHome = new Jalrobex_MobilityStyle("Jalrobex_Mobility_logoHome", InfosType.Image, "Logo de l'accueil");
    public static Jalrobex_MobilityStyle logoHeader = new Jalrobex_MobilityStyle("Jalrobex_Mobility_logoHeader", InfosType.Image, "Logo de l'en-tête");
    public static Jalrobex_MobilityStyle partners = new Jalrobex_MobilityStyle("Jalrobex_Mobility_partners", InfosType.Image, "Logos des partenaires");
    public static Jalrobex_MobilityStyle imageDeco = new Jalrobex_MobilityStyle("Jalrobex_Mobility_imageDeco", InfosType.Image, "Image de décoration de l'accueil");
    public static Jalrobex_MobilityStyle byEvlarel = new Jalrobex_MobilityStyle("Jalrobex_Mobility_byEvlarel", InfosType.Image, "Signature");
    public static Jalrobex_MobilityStyle backButton = new Jalrobex_MobilityStyle("Jalrobex_Mobility_backButton", InfosType.Image, "Bouton retour");
    public static Jalrobex_MobilityStyle homeButton = new Jalrobex_MobilityStyle("Jalrobex_Mobility_homeButton", InfosType.Image, "Bouton accueil");
    public static Jalrobex_MobilityStyle SwitchButton = new Jalrobex_MobilityStyle("Jalrobex_Mobility_switchButton", InfosType.Image, "Bouton afficher/cacher");
    public static Jalrobex_MobilityStyle SwitchArrow = new Jalrobex_MobilityStyle("Jalrobex_Mobility_switchArrow", InfosType.Image, "Flèche du bouton afficher/cacher");
    /// <summary>
    /// The last two entries hold colors; all the others hold images.
    /// </summary>
    public static Jalrobex_MobilityStyle mainColor = new Jalrobex_MobilityStyle("Jalrobex_Mobility_mainColor", InfosType.Color, "Couleur principale");
    public static Jalrobex_MobilityStyle secondColor = new Jalrobex_MobilityStyle("Jalrobex_Mobility_secondColor", InfosType.Color, "Couleur secondaire");

    public Jalrobex_MobilityStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex) { }
}
