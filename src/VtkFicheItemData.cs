/// <summary>
/// Declares the data fields a VtkFicheItem menu item reads in the Valvovo template: the medias node
/// array, of which the first image is displayed, and beneath Medias, each media's url string.
/// </summary>
public class VtkFicheItemData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "VtkFicheItem"; }
    public override MenuType GetMenuType() { return MenuType.MenuItem; }

    public static VtkFicheItemData Medias = new VtkFicheItemData("medias", InfosType.NodeArray, "Listes des médias liés à la fiche, la première image est affichée");
    public static VtkFicheItemData Medias_URL = new VtkFicheItemData("url", InfosType.String, "Url du média", Medias);

    public VtkFicheItemData(string name, InfosType type, string desc, InfosEnum pParent = null) : base(name, type, desc, Template.Valvovo, pParent) { }
}
