/// <summary>
/// Declares the weather module's condition icons, available to every template: clear sky, few
/// clouds, cloudy, overcast, showers, rain, storm, snow and fog. Each entry is an Image style
/// belonging to the Module menu type. Its name is WeatherModule_ followed by a condition code.
/// </summary>
public class WeatherModuleStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "WeatherModule"; }
    public override MenuType GetMenuType() { return MenuType.Module; }

    public static WeatherModuleStyle _01d = new WeatherModuleStyle("WeatherModule_01d", InfosType.Image, "Icone météo : ciel dégagé");
    public static WeatherModuleStyle _02d = new WeatherModuleStyle("WeatherModule_02d", InfosType.Image, "Icone météo : peu nuageux");
    public static WeatherModuleStyle _03d = new WeatherModuleStyle("WeatherModule_03d", InfosType.Image, "Icone météo : nuageux");
    public static WeatherModuleStyle _04d = new WeatherModuleStyle("WeatherModule_04d", InfosType.Image, "Icone météo : couvert");
    public static WeatherModuleStyle _09d = new WeatherModuleStyle("WeatherModule_09d", InfosType.Image, "Icone météo : averses");
    public static WeatherModuleStyle _10d = new WeatherModuleStyle("WeatherModule_10d", InfosType.Image, "Icone météo : pluie");
    public static WeatherModuleStyle _11d = new WeatherModuleStyle("WeatherModule_11d", InfosType.Image, "Icone météo : orage");
    public static WeatherModuleStyle _13d = new WeatherModuleStyle("WeatherModule_13d", InfosType.Image, "Icone météo : neige");
    public static WeatherModuleStyle _50d = new WeatherModuleStyle("WeatherModule_50d", InfosType.Image, "Icone météo : brouillard");

    public WeatherModuleStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
}
