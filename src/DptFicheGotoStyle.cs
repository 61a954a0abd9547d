/// <summary>
/// Abstract base for Departemental go-to styles; passes every argument unchanged to InfosEnum.
/// </summary>
public abstract class DptFicheGotoStyle : InfosEnum
{
    protected DptFicheGotoStyle(string name, InfosType type, string desc, Template template) : base(name, type, desc, template) { }
}
