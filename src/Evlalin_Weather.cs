/*
 * Fills a row of forecast blocks, one per child of this object, with a day label, an icon and a
 * rounded temperature for today and the following days. Evlalin_WeatherStyle declares one style
 * entry for this menu. Init caches each child's text and image components and subscribes to the
 * module's WeatherUpdated event. Each event then refreshes every block from the shared
 * WeatherInfos.CurrentWeather.
 */
using Evlarel;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Evlalin_WeatherStyle : InfosEnum
{
    public override string GetRefClassName() { return "Evlalin_Weather"; }
    public override MenuType GetMenuType() { return MenuType.Other; }

    public override EnumerationType GetEnumType() { return EnumerationType.Style; }

    public Evlalin_WeatherStyle(string name, InfosType type, string desc) :
        base(name, type, desc, Template.Evlalin, null) { }

    public static Evlalin_WeatherStyle IconBgColor = new Evlalin_WeatherStyle("Jalrobex_Weather_IconBgColor", InfosType.Color, "Couleur de fond des blocs des jours suivants");
}

public class Evlalin_Weather : MonoBehaviour, IWeatherMenu
{

    WeatherModule refModule;
    public void Init(WeatherModule pModule)
    {
        refModule = pModule;
        refModule.WeatherUpdated += OnWeatherUpdated;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Block order follows child order, so child i becomes the forecast for i days from
            // now.
            forecastInfo.Add(new ForecastInfos(transform.GetChild(i)));
        }

        Utils.DisableMaskEffect(GetComponent<RectTransform>(), true);
    }

    List<ForecastInfos> forecastInfo = new List<ForecastInfos>();

    void OnWeatherUpdated(System.Object sender, EventArgs e)
    {

        // Nothing is refreshed until a forecast has been stored, and the earlier values stay on
        // screen.
        if (WeatherInfos.CurrentWeather != null)
        {
            for (int i = 0; i < forecastInfo.Count; i++)
            {
                // Each block shows the stored entry nearest to the same clock time i days ahead.
                DateTime date = DateTime.Now.AddDays(i);
                WeatherInfos.Weather actualWeather = WeatherInfos.CurrentWeather.GetClosestWeather(date);
                string day = "Time_Today";
                // Only the first three blocks get their own label key; a fourth or later block
                // keeps the "Time_Today" default.
                switch (i)
                {
                    case 0:
                        day = "Time_Today";
                        break;
                    case 1:
                        day = "Time_Tomorrow";
                        break;
                    case 2:
                        day = "Time_AfterTomorrow";
                        break;
                }
                forecastInfo[i].Day.text = LanguageManager.GetValue(day);
                forecastInfo[i].Icon.sprite = WeatherInfos.GetIcon(actualWeather);
                // The "0" format rounds to a whole degree, e.g. 12.6 gives "13°C".
                forecastInfo[i].Temp.text = WeatherInfos.GetTempFloat(actualWeather).ToString("0") + "°C";
            }
        }

    }

    private class ForecastInfos
    {

        public UnityEngine.UI.Text Day { get; set; }
        public Text Temp { get; set; }
        public UnityEngine.UI.Image Icon { get; set; }

        /// <summary>
        /// The block must have children named Text, Icon and Temp carrying the matching UI
        /// components.
        /// </summary>
        public ForecastInfos(Transform father)
        {
            Day = father.Find("Text").GetComponent<UnityEngine.UI.Text>();
            Icon = father.Find("Icon").GetComponent<UnityEngine.UI.Image>();
            Temp = father.Find("Temp").GetComponent<UnityEngine.UI.Text>();
        }
    }
}
