/*
 * Shows the current weather icon and rounded temperature in a block stretched over the WeatherZone
 * area of the main canvas. Valvovo_WeatherStyle declares this menu's style entries, including
 * colours, a marker image and an optional city-name override. Init reads the "Valvovo_Weather"
 * style, looks up its child elements, subscribes to the module's WeatherUpdated event and
 * re-parents the block. Each event then refreshes the icon and temperature from the shared
 * WeatherInfos state.
 */
using Evlarel;
using System;
using UnityEngine;

public class Valvovo_WeatherStyle : InfosEnum
{
    public override string GetRefClassName() { return "Valvovo_Weather"; }
    public override MenuType GetMenuType() { return MenuType.Other; }

    public override EnumerationType GetEnumType() { return EnumerationType.Style; }

    public Valvovo_WeatherStyle(string name, InfosType type, string desc) :
        base(name, type, desc, Template.Valvovo, null) { }

    /// <summary>
    /// Each static instance describes one configurable entry of this menu's style: its key, the
    /// kind of value it holds and a description.
    /// </summary>
    public static Valvovo_WeatherStyle IconBgColor = new Valvovo_WeatherStyle("Valvovo_Weather_IconBgColor", InfosType.Color, "Couleur de fond des blocs des jours suivants");
    public static Valvovo_WeatherStyle lineColor = new Valvovo_WeatherStyle("Valvovo_Weather_profil-line-color", InfosType.Color, "Couleur de la ligne du profil");
    public static Valvovo_WeatherStyle markupImg = new Valvovo_WeatherStyle("Valvovo_Weather_markupImg", InfosType.Image, "Puce affichée sur le graphe");
    public static Valvovo_WeatherStyle markupColor = new Valvovo_WeatherStyle("Valvovo_Weather_markupColor", InfosType.Color, "Couleur de la puce affichée sur le graphe");
    public static Valvovo_WeatherStyle Position = new Valvovo_WeatherStyle("Valvovo_Weather_position", InfosType.Vector2, "Position du bloc, à partir du top right");
    /// <summary>
    /// When set and non-empty, this string replaces the city name taken from the weather data.
    /// </summary>
    public static Valvovo_WeatherStyle OverrrideCityName = new Valvovo_WeatherStyle("Valvovo_Weather_city_override", InfosType.String, "Si renseigné, remplace le nom de la ville récupérée via le geocoding");
}

public class Valvovo_Weather : MonoBehaviour, IWeatherMenu
{
    Style currentStyle;

    UnityEngine.UI.Text DateTxt = null;
    UnityEngine.UI.Image WeatherIcon = null;
    UnityEngine.UI.Text Temp = null;

    public void Init(WeatherModule module)
    {
        // The style is read once here and reused for every update.
        currentStyle = Style.GetStyle("Valvovo_Weather");

        // DateTxt, WeatherIcon and Temp must be direct children of this object.
        DateTxt = transform.Find("DateTxt").GetComponent<UnityEngine.UI.Text>();
        WeatherIcon = transform.Find("WeatherIcon").GetComponent<UnityEngine.UI.Image>();
        Temp = transform.Find("Temp").GetComponent<UnityEngine.UI.Text>();

        module.WeatherUpdated += UpdateInfo;
        // Moving the block under WeatherZone and setting its anchors to 0..1 with zero offsets
        // makes it fill that zone, whatever its original layout.
        Transform parentTransf = BaseApplication.GetInstance().MainCanvas.transform.Find("WeatherZone");
        RectTransform trans = (RectTransform)transform;
        trans.SetParent(parentTransf);
        trans.anchorMin = Vector2.zero;
        trans.anchorMax = Vector2.one;
        trans.offsetMax = trans.offsetMin = Vector2.zero;
    }

    private string city = "";

    private void UpdateInfo(System.Object sender, EventArgs e)
    {
        if (WeatherInfos.CurrentWeather != null)
        {
            WeatherIcon.sprite = WeatherInfos.GetIcon();
            // Mathf.RoundToInt rounds halves to even, so 12.5 shows "12°" and 13.5 shows "14°".
            Temp.text = Mathf.RoundToInt(WeatherInfos.GetTempFloat()).ToString() + "°";
            city = WeatherInfos.CurrentWeather.cityName;
            // The override is checked after the city name is read from the data, so a non-empty
            // style value always wins.
            if (currentStyle.InfoExistAndNotNullOrEmpty(Valvovo_WeatherStyle.OverrrideCityName))
            {
                city = currentStyle.GetString(Valvovo_WeatherStyle.OverrrideCityName);
            }
        }
    }

    void OnClick()
    {
    }
}
