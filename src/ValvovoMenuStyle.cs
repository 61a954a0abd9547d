/*
 * Declares the style entries of the Valvovo template menu. Each static field builds one entry from
 * a key, a value type and a description, and the constructor passes them to the InfosEnum base
 * with Template.Valvovo. The overrides report these entries as Style-type, with reference class
 * "Valvovo" and menu type TemplateRoot.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Redéfinition des styles crées automatiquement depuis les branches quizzMenu pour pouvoir spécifier
/// une description. L'enum doit imperativement avoir le même nom que ce qui est dans la config
/// </summary>
public class ValvovoMenuStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Valvovo";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.TemplateRoot;
    }

    /// <summary>
    /// Every entry built here is tied to Template.Valvovo, so callers choose only the key, value
    /// type and description.
    /// </summary>
    public ValvovoMenuStyle(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, Template.Valvovo)
    {
    }

    //Styles
    public static ValvovoMenuStyle mainColor = new ValvovoMenuStyle("ValvovoMenu_mainColor", InfosEnum.InfosType.Color, "Couleur principale");
    public static ValvovoMenuStyle backgroundImage = new ValvovoMenuStyle("ValvovoMenu_backgroundImage", InfosEnum.InfosType.Image, "(1080x1920) Image de fond sur la première page et dans les headers");
    public static ValvovoMenuStyle backgroundMenu = new ValvovoMenuStyle("ValvovoMenu_backgroundMenu", InfosEnum.InfosType.Image, "(1080x1920) Image de fond de la zone de menu");
    public static ValvovoMenuStyle logo = new ValvovoMenuStyle("ValvovoMenu_logo", InfosEnum.InfosType.Image, "(1080x130) Logo utilisé aussi comme séparateur");
    public static ValvovoMenuStyle BackButton = new ValvovoMenuStyle("ValvovoMenu_backButton", InfosEnum.InfosType.Image, "(80x80) Icone du bouton retour sans texte");
    public static ValvovoMenuStyle partners = new ValvovoMenuStyle("ValvovoMenu_partners", InfosEnum.InfosType.Image, "(1080x350) Image des partenaires, affichée uniquement sur la page d'accueil");
    /// <summary>
    /// This key ends with an underscore and acts as a prefix: its description says a language
    /// suffix such as fr must follow. Unlike the other image entries, it is typed Vector2.
    /// </summary>
    public static ValvovoMenuStyle LanguageIcon = new ValvovoMenuStyle("ValvovoMenu_LanguageIcon_", InfosEnum.InfosType.Vector2, "le nom doit être suffixé, ex : 'ValvovoMenu_LanguageIcon_fr'");
}
