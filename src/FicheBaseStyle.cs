/// <summary>
/// Main style entries of every fiche, tied to Template.All rather than one template. They are the
/// fiche background colour and the background image behind the companion app's QR code.
/// </summary>
public class FicheBaseStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "Fiche"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public static FicheBaseStyle FicheBackgroundColor = new FicheBaseStyle("Fiche_backgroundColor", InfosType.Color, "Couleur de fond de la fiche");
    public static FicheBaseStyle qr_back = new FicheBaseStyle("Fiche_qr_back", InfosType.Image, "Image de fond du QR code de l'appli compagnon");

    public FicheBaseStyle(string name, InfosType type, string description) : base(name, type, description, Template.All) { }
}
