/// <summary>
/// Data entries of the DptFicheService main menu under the Departemental template. DescriptionCard
/// is the string named "description", which is the service's description text.
/// </summary>
public class DptFicheServiceData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "DptFicheService"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public static DptFicheServiceData DescriptionCard = new DptFicheServiceData("description", InfosType.String, "Description du service");

    public DptFicheServiceData(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental) { }
}
