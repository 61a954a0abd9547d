/// <summary>
/// Main style entries of DptFicheList under the Departemental template. They are a main colour and
/// two 50x50 images, the icons for switching the list to mosaic view and back to list view.
/// </summary>
public class DptFicheListStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "DptFicheList"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public static DptFicheListStyle Color = new DptFicheListStyle("DptFicheList_color", InfosType.Color, "Couleur principale");
    public static DptFicheListStyle MosaicIcon = new DptFicheListStyle("DptFicheList_mosaicIcon", InfosType.Image, "(50x50) Icone du passage en mosaïque");
    public static DptFicheListStyle ListIcon = new DptFicheListStyle("DptFicheList_listIcon", InfosType.Image, "(50x50) Icone du passage en liste");

    public DptFicheListStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental) { }
}
