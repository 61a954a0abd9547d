/// <summary>
/// Data entries of service fiches, tied to Template.All. Medias is the node array of media linked
/// to the fiche.
/// </summary>
public class FicheServiceBaseData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "FicheService"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public static FicheServiceBaseData Medias = new FicheServiceBaseData("medias", InfosType.NodeArray, "Listes des médias liés à la fiche");

    public FicheServiceBaseData(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
}
