/// <summary>
/// Declares the settings a node's modules block can carry. Each setting is a static instance with a
/// key, a value type and a description, listed as a data entry of the reference class "Modules"
/// under the Other menu type.
/// </summary>
public class ModulesInfos : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "Modules"; }
    public override MenuType GetMenuType() { return MenuType.Other; }

    public static ModulesInfos selectable = new ModulesInfos("selectable", InfosType.Boolean, "Si faux, l'objet du nœud sur la carte ne peut pas être sélectionné");
    public static ModulesInfos menusToDisplayOnMap = new ModulesInfos("menusToDisplayOnMap", InfosType.StringArray, "Identifiants des menus dont les objets s'affichent sur la carte avec ce menu");
    public static ModulesInfos alwaysDisplay = new ModulesInfos("alwaysDisplay", InfosType.Boolean, "Si vrai, la trace reste toujours affichée");
    public static ModulesInfos activateSnow = new ModulesInfos("activateSnow", InfosType.Boolean, "Passe le terrain en mode neige (true) ou non (false) à l'ouverture du menu");
    public static ModulesInfos qrcode = new ModulesInfos("qrcode", InfosType.Boolean, "Si faux, les fiches du menu n'affichent pas le QR code de l'appli compagnon");

    /// <summary>
    /// Every setting applies to all templates, because the constructor always passes Template.All.
    /// </summary>
    public ModulesInfos(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
}
