/*
 * Declares the fixed set of style keys for the template-root menu of Template.Jalrobex. Each
 * public static field is one instance carrying a lookup name, a value kind (Image, Color or
 * Vector2) and a French description giving the expected pixel size or how the value is read. The
 * three overrides tag every key alike, as a Style entry tied to the JalrobexMenu reference name
 * and to MenuType.TemplateRoot.
 */
using UnityEngine;

public class JalrobexMenuStyle : InfosEnum
{
    /// <summary>
    /// Every key is bound to Template.Jalrobex through the base constructor; only the name, value
    /// kind and description vary from field to field.
    /// </summary>
    public JalrobexMenuStyle(string name, InfosType type, string description) : base(name, type, description,Template.Jalrobex)
    {
    }

    /// <summary>
    /// The three overrides return constants, so every instance reports the same category, reference
    /// name and menu type whichever field it is.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    /// <summary>
    /// The reference name is a string literal rather than a typeof expression, so it does not
    /// follow a class rename.
    /// </summary>
    public override string GetRefClassName()
    {
        return "JalrobexMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.TemplateRoot;
    }

    /// <summary>
    /// Summer and winter versions come in pairs (logo/logo_winter, header/header_winter) with the
    /// same sizes; the sizes in the descriptions read as width x height in pixels.
    /// </summary>
    public static JalrobexMenuStyle logo = new JalrobexMenuStyle("JalrobexMenu_logo", InfosType.Image, "(500x380) Image affichée sur la page d'accueil ");
    /// <summary>
    /// The header height may differ from 120 px; in that case the description requires the real
    /// height to be given in a JalrobexMenu_headerHeight value.
    /// </summary>
    public static JalrobexMenuStyle header = new JalrobexMenuStyle("JalrobexMenu_header", InfosType.Image, "(500x120) Image d'en tête présente sur tous les menus de navigation (la hauteur peut être différente de 120 px elle doit être spécifié dans JalrobexMenu_headerHeight)");
    /// <summary>
    /// Vector2 keys carry a position or a pair of numbers rather than an image or a colour.
    /// </summary>
    public static JalrobexMenuStyle LanguageBlocPosition = new JalrobexMenuStyle("JalrobexMenu_LanguageBlocPosition", InfosType.Vector2, "Position du bloc language");
    public static JalrobexMenuStyle logo_winter = new JalrobexMenuStyle("JalrobexMenu_logo_winter", InfosType.Image, "(500x380) Image d'accueil utilisée en hiver");
    public static JalrobexMenuStyle header_winter = new JalrobexMenuStyle("JalrobexMenu_header_winter", InfosType.Image, "(500x120) Image d'en tête présente sur tous les menus de navigation (la hauteur peut être différente de 120 px elle doit être spécifié dans JalrobexMenu_headerHeight)");
    public static JalrobexMenuStyle homeColor = new JalrobexMenuStyle("JalrobexMenu_home-color", InfosType.Color, "Couleur icon accueil");
    public static JalrobexMenuStyle backColor = new JalrobexMenuStyle("JalrobexMenu_back-color", InfosType.Color, "Couleur Icone retour");
    /// <summary>
    /// The partner image must be 500 px wide and either 145 or 530 px tall; at 530 px only the top
    /// 100 px show at first, and a click reveals the rest over the start buttons.
    /// </summary>
    public static JalrobexMenuStyle partners = new JalrobexMenuStyle("JalrobexMenu_partners", InfosType.Image, "Image des partenaires doit respectés les règles : 500px de large et soit 145 de hauteur, soit 530px, dans ce cas on affichera les 100px du haut de base, et on devra cliquer pour afficher le reste de l'image qui se superposera sur les boutons de démarrage");
    public static JalrobexMenuStyle partnersColor = new JalrobexMenuStyle("JalrobexMenu_partners-color", InfosType.Color, "Couleur du bouton partenaire");
    public static JalrobexMenuStyle partners_fgColor = new JalrobexMenuStyle("JalrobexMenu_partners_fg-color", InfosType.Color, "Couleur du texte du bouton partenaire");
    public static JalrobexMenuStyle byEvlarel = new JalrobexMenuStyle("JalrobexMenu_byEvlarel", InfosType.Image, "(500x40) Image du bas de l'accueil avec logo Evlarel en général");
    public static JalrobexMenuStyle home = new JalrobexMenuStyle("JalrobexMenu_home-icon", InfosType.Image, "(50x50) Icone Accueil");
    public static JalrobexMenuStyle back = new JalrobexMenuStyle("JalrobexMenu_back-icon", InfosType.Image, "(50x50) Icone retour");
    public static JalrobexMenuStyle HomeBackgroundColor = new JalrobexMenuStyle("JalrobexMenu_homBgColor", InfosType.Color, "Couleur de fond de la page d'accueil");
    public static JalrobexMenuStyle ButtonsBackgroundColor = new JalrobexMenuStyle("JalrobexMenu_ButtonsBgColor", InfosType.Color, "Couleur de fond des boutons accueil et retour");
    /// <summary>
    /// Packs two numbers into one Vector2: x is the height of the first-menu-item zone and y its
    /// vertical position; DptMenuInfo below uses the same layout for the department button.
    /// </summary>
    public static JalrobexMenuStyle FirstMenuInfo = new JalrobexMenuStyle("JalrobexMenu_FirstMenuInfo", InfosType.Vector2, "x = hauteur de la zone du first menu item, y = position y de la zone du first menu. Cette valeur est utilisée pour gérer le cas du départemental");
    public static JalrobexMenuStyle DptMenuInfo = new JalrobexMenuStyle("JalrobexMenu_DptMenuInfo", InfosType.Vector2, "x = hauteur du bouton dpt, y = position y du bouton dpt. Cette valeur est utilisée pour gérer le cas du départemental");
    /// <summary>
    /// Two alternative images for the department button, one for the department and one for the
    /// office.
    /// </summary>
    public static JalrobexMenuStyle DptMenuInfo_Dpt = new JalrobexMenuStyle("JalrobexMenu_DptMenuInfo_Dpt", InfosType.Image, "Image du département");
    public static JalrobexMenuStyle DptMenuInfo_Office = new JalrobexMenuStyle("JalrobexMenu_DptMenuInfo_Office", InfosType.Image, "Image de l'office");
    /// <summary>
    /// Background (53x118) and arrow (20x24) of the button that shrinks or enlarges the menu when
    /// mobility is available.
    /// </summary>
    public static JalrobexMenuStyle SwitchButton = new JalrobexMenuStyle("JalrobexMenu_switchSizeButton", InfosType.Image, "(53x118) Image de fond du bouton pour réduire/agrandir le menu quand on a de la mobilité");
    public static JalrobexMenuStyle SwitchArrow = new JalrobexMenuStyle("JalrobexMenu_switchSizeArrow", InfosType.Image, "(20x24) Fléche dans le bouton pour réduire/agrandir le menu quand on a de la mobilité");
    public static JalrobexMenuStyle navigationButtonBorderColor = new JalrobexMenuStyle("JalrobexMenu_navigationButtonBorderColor", InfosType.Color, "Couleur des bordures des boutons de navigations");
    public static JalrobexMenuStyle header_bgColor = new JalrobexMenuStyle("JalrobexMenu_header_bgColor", InfosType.Color, "Couleur de fond du header, utilisée dans le cas où l'image de header à de la transparence");

    /// <summary>
    /// Summer/winter toggle keys: selected text colour is described as winter and unselected as
    /// summer, while icons, diamond colours and backgrounds each come as a winter/summer pair.
    /// </summary>
    public static JalrobexMenuStyle toggleTextColor_selected = new JalrobexMenuStyle("JalrobexMenu_toggleText_selected", InfosType.Color, "Couleur text hiver du switch été/hiver");
    public static JalrobexMenuStyle toggleTextColor_unselected = new JalrobexMenuStyle("JalrobexMenu_toggleText_unselected", InfosType.Color, "Couleur text été switch été/hiver");
    public static JalrobexMenuStyle toggleImage_winter = new JalrobexMenuStyle("JalrobexMenu_toggleImage_winter", InfosType.Image, "(65x65) Icone hiver du switch été/hiver");
    public static JalrobexMenuStyle toggleImage_summer = new JalrobexMenuStyle("JalrobexMenu_toggleImage_summer", InfosType.Image, "(65x65) Icone été du switch été/hiver");
    public static JalrobexMenuStyle toggleColor_winter = new JalrobexMenuStyle("JalrobexMenu_toggleColor_winter", InfosType.Color, "Couleur hiver du losange du switch été/hiver");
    public static JalrobexMenuStyle toggleColor_summer = new JalrobexMenuStyle("JalrobexMenu_toggleColor_summer", InfosType.Color, "Couleur été du losange du switch été/hiver");
    public static JalrobexMenuStyle toggleBgColor_winter = new JalrobexMenuStyle("JalrobexMenu_toggleBgColor_winter", InfosType.Color, "Couleur hiver du fond switch été/hiver");
    public static JalrobexMenuStyle toggleBgColor_summer = new JalrobexMenuStyle("JalrobexMenu_toggleBgColor_summer", InfosType.Color, "Couleur été du fond switch été/hiver");
    /// <summary>
    /// The name ends in an underscore because it is meant to be completed with a language code, as
    /// in JalrobexMenu_LanguageIcon_fr; LanguageName follows the same rule.
    /// </summary>
    public static JalrobexMenuStyle LanguageIcon = new JalrobexMenuStyle("JalrobexMenu_LanguageIcon_", InfosType.Vector2,"le nom doit être suffixé, ex : 'JalrobexMenu_LanguageIcon_fr'");
    public static JalrobexMenuStyle LanguageName = new JalrobexMenuStyle("JalrobexMenu_LanguageName_", InfosType.Vector2, "le nom doit être suffixé, ex : 'JalrobexMenu_LanguageIcon_fr'");

}
