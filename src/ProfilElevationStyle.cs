/*
 * Declares the style entries that the profile panels read through
 * Style.GetStyle("ProfilElevation"). Each static instance names a key, a value type (Color or
 * Image) and a French description. Each is registered with Template.All and a null final argument.
 * The three overrides mark the class as a Style enumeration for a Module, with "ProfilElevation"
 * as its reference class name.
 */
using UnityEngine;

public class ProfilElevationStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return MenuType.Module;
    }

    public override string GetRefClassName()
    {
        // Must match the name passed to Style.GetStyle by the profile panels.
        return "ProfilElevation";
    }

    /// <summary>
    /// mainColor, bottomColorA and bottomColorB go into the chart material as _CurveColor,
    /// _BottomColorA and _BottomColorB.
    /// </summary>
    public static ProfilElevationStyle mainColor = new ProfilElevationStyle("ProfilElevation_profil-line-color", InfosEnum.InfosType.Color, "Couleur de la ligne du profil");
    public static ProfilElevationStyle bottomColorA = new ProfilElevationStyle("ProfilElevation_bottomColorA", InfosEnum.InfosType.Color, "Couleur du degradé de la surface");
    public static ProfilElevationStyle bottomColorB = new ProfilElevationStyle("ProfilElevation_bottomColorB", InfosEnum.InfosType.Color, "Couleur du degradé de la surface");
    /// <summary>
    /// bgColor tints the "Speed" image; speed, demarrer, pause and stop supply the button sprites.
    /// </summary>
    public static ProfilElevationStyle bgColor = new ProfilElevationStyle("ProfilElevation_bg-color", InfosEnum.InfosType.Color, "Couleur de l'image de fond");
    public static ProfilElevationStyle bgImg = new ProfilElevationStyle("ProfilElevation_bg-img", InfosEnum.InfosType.Image, "image de fond");
    public static ProfilElevationStyle bgImgSpeed = new ProfilElevationStyle("ProfilElevation_bg-img_speed", InfosEnum.InfosType.Image, "image de fond du speed");
    public static ProfilElevationStyle speed = new ProfilElevationStyle("ProfilElevation_speed", InfosEnum.InfosType.Image, "icone speed");
    public static ProfilElevationStyle demarrer = new ProfilElevationStyle("ProfilElevation_demarrer", InfosEnum.InfosType.Image, "icone demarrer");
    public static ProfilElevationStyle pause = new ProfilElevationStyle("ProfilElevation_pause", InfosEnum.InfosType.Image, "icone pause");
    public static ProfilElevationStyle stop = new ProfilElevationStyle("ProfilElevation_stop", InfosEnum.InfosType.Image, "icone stop");

    public static ProfilElevationStyle labelColor = new ProfilElevationStyle("ProfilElevation_labelColor", InfosEnum.InfosType.Color, "Couleur des labels(utilisé seulement pour le départemental à l'heure actuelle)");

    /// <summary>
    /// Every entry shares Template.All and a null last argument; only the key, type and description
    /// vary.
    /// </summary>
    public ProfilElevationStyle(string name, InfosEnum.InfosType type, string desc)
        : base(name, type, desc, InfosEnum.Template.All, null)
    {
    }
}
