/*
 * Style keys for the Brirelio root template. They provide a logo image and a main color for each
 * of the two sides under home, which the menu manager picks by side index, plus key prefixes for
 * per-language entries.
 */
using SimpleJSON;

public class BrirelioMenuStyle : InfosEnum
{
    /// <summary>
    /// UpdateStyle uses the mobility keys for side index 0 and the tourism keys for any other
    /// index.
    /// </summary>
    public static BrirelioMenuStyle MobiliteLogo = new BrirelioMenuStyle("BrirelioMenu_logoMob", InfosType.Image, "(480x320) Image du logo en bas à gauche pour la partie mobilité");
    public static BrirelioMenuStyle TourismeLogo = new BrirelioMenuStyle("BrirelioMenu_logoTourisme", InfosType.Image, "(480x320) Image du logo en bas à gauche pour la partie tourisme");

    public static BrirelioMenuStyle MobiliteColor = new BrirelioMenuStyle("BrirelioMenu_colorMob", InfosType.Color, "Couleur principale pour la partie mobilité");
    public static BrirelioMenuStyle TourismeColor = new BrirelioMenuStyle("BrirelioMenu_colorTourisme", InfosType.Color, "Image principale pour la partie tourisme");

    /// <summary>
    /// This name is a prefix. The menu manager appends a language code, so the language "fr" is
    /// read from the key BrirelioMenu_LanguageIcon_fr.
    /// </summary>
    public static BrirelioMenuStyle LanguageIcon = new BrirelioMenuStyle("BrirelioMenu_LanguageIcon_", InfosType.Vector2, "le nom doit être suffixé, ex : 'BrirelioMenu_LanguageIcon_fr'");
    public static BrirelioMenuStyle LanguageName= new BrirelioMenuStyle("BrirelioMenu_LanguageName_", InfosType.Vector2, "le nom doit être suffixé, ex : 'BrirelioMenu_LanguageIcon_fr'");

    public BrirelioMenuStyle(string name, InfosType type, string description) : base(name, type, description, Template.Brirelio) { }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "BrirelioStyle";
    }
    public override MenuType GetMenuType()
    {
        return MenuType.TemplateRoot;
    }
}
