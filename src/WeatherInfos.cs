/*
 * Parses weather forecast JSON into per-city WeatherData records, keeps them in static state, and
 * supplies values and a temperature chart to the weather menus. UpdateWeather builds a WeatherData
 * from the "city" node and makes it CurrentWeather. It then converts each "list" entry into a
 * Weather through CreateWeather and caches the record in Weathers under its city name. When no
 * Weather is passed, most static getters fall back to the CurrentWeather entry nearest to
 * DateTime.Now, so UpdateWeather must have run first. CreateWeatherGraph turns temperatures into
 * normalised points for a Weather_ShaderChart component and asks it to render.
 */
using Evlarel;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class WeatherInfos
{
    /// <summary>
    /// Lazy creates the single instance on first access to Instance, and the private constructor
    /// allows no other.
    /// </summary>
    private static readonly Lazy<WeatherInfos> _lazy = new Lazy<WeatherInfos>(() => new WeatherInfos());

    public static Style currentStyle;

    /// <summary>
    /// Only day codes are keys; GetIcon maps night codes onto them before the lookup.
    /// </summary>
    static readonly Dictionary<string, WeatherModuleStyle> icons = new System.Collections.Generic.Dictionary<string, WeatherModuleStyle>
    {
        { "01d",WeatherModuleStyle._01d },
        { "02d",WeatherModuleStyle._02d },
        { "03d",WeatherModuleStyle._03d },
        { "04d",WeatherModuleStyle._04d },
        { "09d",WeatherModuleStyle._09d },
        { "10d",WeatherModuleStyle._10d },
        { "11d",WeatherModuleStyle._11d },
        { "13d",WeatherModuleStyle._13d },
        { "50d",WeatherModuleStyle._50d },
    };

    /// <summary>
    /// Cache of parsed forecasts by city name; UpdateWeather replaces an existing entry instead of
    /// adding a duplicate key.
    /// </summary>
    public static Dictionary<string, WeatherData> Weathers = new System.Collections.Generic.Dictionary<string, WeatherData>();
    /// <summary>
    /// Most recent parsed forecast, shared by the static getters and by both weather menus.
    /// </summary>
    public static WeatherData CurrentWeather = null;

    public static WeatherInfos Instance { get { return _lazy.Value; } }

    private WeatherInfos()
    {

    }

    public void UpdateWeather(JSONNode weatherNode)
    {
        WeatherData weatherDatum = new WeatherData();
        weatherDatum.Setup(weatherNode["city"]);

        // CurrentWeather is replaced even when the response has no "list". In that case it keeps
        // the empty list from Setup and is not added to Weathers.
        WeatherInfos.CurrentWeather = weatherDatum;

        var item = weatherNode["list"];
        if (item != null)
        {
            List<Weather> weathers = new System.Collections.Generic.List<Weather>();
            for (int i = 0; i < item.Count; i++)
            {
                // dt is a Unix time in seconds; e.g. 86400 gives 2 January 1970 00:00 UTC before
                // conversion.
                Int64 unixTimeStamp = item[i]["dt"].AsInt;
                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                dt = dt.AddSeconds(unixTimeStamp);
                // The epoch DateTime has an unspecified kind, which ToLocalTime treats as UTC, so
                // stored dates are local times.
                System.DateTime currentDay = dt.ToLocalTime();
                // Store an item of weather infos
                weathers.Add(CreateWeather(currentDay, item[i]));
            }
            // The list keeps response order, and GetClosestWeather relies on that order when it
            // stops early.
            CurrentWeather.weathers = weathers;
            if (Weathers.ContainsKey(CurrentWeather.cityName))
                Weathers[CurrentWeather.cityName] = WeatherInfos.CurrentWeather;
            else Weathers.Add(CurrentWeather.cityName, WeatherInfos.CurrentWeather);
        }
    }

    private Weather CreateWeather(DateTime pDate, JSONNode weatherlist)
    {
        // Sections absent from the entry leave the constructor's zero or null defaults.
        Weather newDatum = new Weather(pDate);

        var item = weatherlist["main"];
        if (item != null)
        {
            newDatum.temp = item["temp"].AsFloat;
            newDatum.feels_like = item["feels_like"].AsFloat;
            newDatum.temp_min = item["temp_min"].AsFloat;
            newDatum.temp_max = item["temp_max"].AsFloat;
            newDatum.humidity = item["humidity"].AsFloat;
            newDatum.grnd_level = item["grnd_level"].AsFloat;
        }
        // Only the first condition object of the "weather" array is read.
        var condition = weatherlist["weather"][0];
        if (condition != null)
        {
            newDatum.main = condition["main"].Value;
            newDatum.description = condition["description"].Value;
            newDatum.icon = condition["icon"].Value;
        }
        var cloud = weatherlist["clouds"];
        if (cloud != null)
        {
            newDatum.cloud_density = cloud["all"].AsFloat;
        }
        var wind = weatherlist["wind"];
        if (wind != null)
        {
            newDatum.wind_speed = wind["speed"].AsFloat;
            newDatum.wind_deg = wind["deg"].AsFloat;
        }
        var rain = weatherlist["rain"];
        if (rain != null)
        {
            newDatum.rain_volume = rain["3h"].AsFloat;
        }
        var snow = weatherlist["snow"];
        if (snow != null)
        {
            newDatum.snow_volume = snow["3h"].AsFloat;
        }

        return newDatum;
    }

    public static void DownloadWeather(DateTime pDate, GPSCoords coords, string lang = null)
    {
        // A download is requested only when no cached forecast exists under the key derived from
        // coords.
        if (!WeatherInfos.WeatherExist(WeatherInfos.GPSToCityName(coords)))
        {
            WeatherModule weatherModule;
            BaseApplication.GetModule(out weatherModule);
            weatherModule.DownloadWeather(coords, lang);
        }
    }

    /// <summary>
    /// A null coords maps to the current city's name; any other value maps to the fixed key "gps".
    /// </summary>
    private static string GPSToCityName(GPSCoords? coords)
    {
        if (coords == null)
            return CurrentWeather.cityName;
        else return "gps";
    }

    public static bool WeatherExist(string city)
    {
        if (Weathers.ContainsKey(city))
        {
            return true;
        }
        return false;
    }

    public static WeatherInfos.Weather GetWeather(DateTime pDate, GPSCoords coords)
    {
        return GetWeather(pDate, GPSToCityName(coords));
    }

    /// <summary>
    /// Returns null for an unknown city; GetClosestWeather also returns null for a city whose list
    /// is empty.
    /// </summary>
    public static WeatherInfos.Weather GetWeather(DateTime pDate, string cityname)
    {
        if (Weathers.ContainsKey(cityname))
        {
            return Weathers[cityname].GetClosestWeather(pDate);
        }
        return null;
    }

    /// <summary>
    /// GetTemp, GetTempFloat, GetWind and GetWindRot share one pattern: a null argument means the
    /// CurrentWeather entry nearest to DateTime.Now, and otherwise the given entry is formatted.
    /// </summary>
    public static string GetTemp(WeatherInfos.Weather current = null)
    {
        string res = null;
        if (current == null)
        {
            res = CurrentWeather.GetClosestWeather(DateTime.Now).temp.ToString() + " °C";
        }
        else
        {
            res = current.temp.ToString() + " °C";
        }

        return res;
    }

    public static float GetTempFloat(WeatherInfos.Weather current = null)
    {
        float res = float.MinValue;
        if (current == null)
        {
            res = CurrentWeather.GetClosestWeather(DateTime.Now).temp;
        }
        else
        {
            res = current.temp;
        }

        return res;
    }

    public static string GetWind(WeatherInfos.Weather current = null)
    {
        string res = null;
        if (current == null)
        {
            res = CurrentWeather.GetClosestWeather(DateTime.Now).wind_speed.ToString() + " m/s";
        }
        else
        {
            res = current.wind_speed.ToString() + " m/s";
        }

        return res;
    }

    public static Quaternion GetWindRot(WeatherInfos.Weather current = null)
    {
        Quaternion res = Quaternion.identity;
        if (current == null)
        {
            // wind_deg becomes a rotation about Z, so a sprite turns with the wind direction; e.g.
            // 90 gives a quarter turn.
            res = Quaternion.Euler(0, 0, CurrentWeather.GetClosestWeather(DateTime.Now).wind_deg);
        }
        else
        {
            res = Quaternion.Euler(0, 0, current.wind_deg);
        }

        return res;
    }

    public static Sprite GetIcon(WeatherInfos.Weather current = null)
    {
        Style currentStyle = Style.GetStyle("WeatherModule");
        Sprite res = null;
        // Night codes contain 'n' and become day codes, e.g. "10n" becomes "10d". The entry
        // nearest to now is read first even when current is given, so CurrentWeather must be set.
        string iconName = CurrentWeather.GetClosestWeather(DateTime.Now).icon.Replace('n', 'd');
        if (current != null)
        {
            iconName = current.icon.Replace('n', 'd');
        }
        // Codes that are not in the table give a null sprite.
        if (icons.ContainsKey(iconName))
        {
            res = currentStyle.GetSprite(icons[iconName]);
        }
        return res;
    }

    public static (float, float) GetMinimumMaximumTemp(List<Weather> pInfo)
    {
        // Because both start at the opposite extremes, an empty list returns (float.MaxValue,
        // float.MinValue).
        float minTemp = float.MaxValue, maxTemp = float.MinValue;
        for (int i = 0; i < pInfo.Count; i++)
        {
            maxTemp = Math.Max(pInfo[i].temp_max, maxTemp);
            minTemp = Math.Min(pInfo[i].temp_min, minTemp);
        }

        return (minTemp, maxTemp);
    }

    /// <summary>
    /// Crée l'affichage graphique de la météo
    /// </summary>
    public void CreateWeatherGraph(GameObject ProfilMeteo, Color curveColor, Sprite markupChart, Color markupColor, List<Weather> pInfo = null, int markerFontSize = 14, float textDeltaX = 0.12F, float textDeltaY = 0.11F, float m_Max_X_Divisions = 2, float m_Max_Y_Divisions = 5, float markupSize = 10, Color? xColor = null, Color? yColor = null)
    {
        // Axis colours default to white when not given.
        if (xColor == null)
            xColor = Color.white;
        if (yColor == null)
            yColor = Color.white;

        Evlarel.Weather_ShaderChart sc = ProfilMeteo.GetComponent<Evlarel.Weather_ShaderChart>();
        if (sc == null)
        {
            sc = ProfilMeteo.AddComponent<Evlarel.Weather_ShaderChart>();
        }

        // Without pInfo, the chart uses a new list holding every entry of CurrentWeather.
        if (pInfo == null)
        {
            pInfo = new List<Weather>();
            for (int i = 0; i < CurrentWeather.weathers.Count; i++)
            {
                pInfo.Add(CurrentWeather.weathers[i]);
            }
        }

        // A new material is created on every call and assigned to the chart, and later to the
        // image.
        Material mat = new Material(Shader.Find("Unlit/Weather_ShaderChart"));
        sc.m_Material = mat;
        sc.m_LineType = Evlarel.Weather_ShaderChart.LineType.CubicSpline;
        sc.m_DrawLineType = Evlarel.Weather_ShaderChart.DrawLineType.DrawLine1;
        sc.m_UseTransparency = true;
        sc.m_XRes = 2048;
        sc.m_YRes = 2048;
        sc.m_TextDeltaX = textDeltaX;
        sc.m_TextDeltaY = textDeltaY;
        sc.markersLabelsFontSize = markerFontSize;
        sc.m_RotX = 0;
        sc.m_RenderingZone = ProfilMeteo.GetComponent<RectTransform>();
        sc.m_UseCurveReduction = false;

        mat.SetColor("_CurveColor", curveColor);
        mat.SetColor("_Line_Color_X", (Color)xColor);
        mat.SetColor("_Line_Color_Y", (Color)yColor);

        UnityEngine.UI.Image pImg = ProfilMeteo.GetComponent<UnityEngine.UI.Image>();
        var rect = pImg.GetPixelAdjustedRect();
        // The shader receives the image's pixel size as 1/width, 1/height, width and height.
        mat.SetVector("_ImageTexelSize", new Vector4(1.0F / rect.width, 1.0F / rect.height, rect.width, rect.height));

        var (minTemp, maxTemp) = GetMinimumMaximumTemp(pInfo);

        // X spans the hours between the first and last entries; e.g. 40 entries 3 hours apart give
        // 117 hours.
        float m_Max_X = (float)(pInfo[pInfo.Count - 1].Date - pInfo[0].Date).TotalHours;
        float m_Min_Y, m_Max_Y;
        // The Y bounds are widened to multiples of 5: a minimum of 3.2 and a maximum of 17.8 give
        // 0 and 20.
        m_Min_Y = Mathf.Floor(minTemp / 5) * 5;
        m_Max_Y = Mathf.Ceil(maxTemp / 5) * 5;


        if (sc != null)
        {
            if (pImg.material != sc.m_Material)
                pImg.material = sc.m_Material;
            sc.m_Positions.Clear();
            sc.m_PositionsMax.Clear();
            sc.m_PositionsMin.Clear();

            float cumulTime = 0;

            float amplitude = m_Max_Y - m_Min_Y;
            // Points are normalised to 0..1. A temperature is rounded by adding 0.5 and
            // truncating, then placed within the amplitude; with bounds 0..20, 12.6 becomes 13 and
            // maps to 0.65.
            sc.m_Positions.Add(new Vector2(0f, ((int)(pInfo[0].temp + 0.5F) - m_Min_Y) / amplitude));
            sc.m_PositionsMax.Add(new Vector2(0f, ((int)(pInfo[0].temp_max + 0.5F) - m_Min_Y) / amplitude));
            sc.m_PositionsMin.Add(new Vector2(0f, ((int)(pInfo[0].temp_min + 0.5F) - m_Min_Y) / amplitude));
            for (int i = 1; i < pInfo.Count; i++)
            {
                // X is the running fraction of the total span. Entries 3 hours apart over 24 hours
                // advance by 0.125 each, and the last point lands at 1.
                cumulTime += (float)(pInfo[i].Date - pInfo[i - 1].Date).TotalHours / m_Max_X;
                sc.m_Positions.Add(new Vector2(cumulTime, ((int)(pInfo[i].temp + 0.5F) - m_Min_Y) / amplitude));
                sc.m_PositionsMax.Add(new Vector2(cumulTime, ((int)(pInfo[i].temp_max + 0.5F) - m_Min_Y) / amplitude));
                sc.m_PositionsMin.Add(new Vector2(cumulTime, ((int)(pInfo[i].temp_min + 0.5F) - m_Min_Y) / amplitude));
                sc.m_Pos.Add(cumulTime);
            }

            m_Max_Y = Mathf.CeilToInt(m_Max_Y / 5) * 5;
            // The axis runs from the first entry's hour to that hour plus the span, so its values
            // can exceed 24.
            sc.SetAmplitud(pInfo[0].Date.Hour, pInfo[0].Date.Hour + m_Max_X, m_Min_Y, m_Max_Y, m_Max_X_Divisions, m_Max_Y_Divisions);

            sc.DrawCaptions("h", "°");
        }

        if (sc != null)
        {
            // The texture is built once positions and captions are set, and SetAllDirty then makes
            // the UI redraw the image with it.
            sc.CreateTexture(markupChart, markupColor, markupSize);
            if (pImg != null)
                pImg.SetAllDirty();
        }
    }


    [Serializable]
    public class WeatherData
    {
        public string cityName;
        public string country;
        public DateTime sunRise;
        public DateTime sunSet;

        public List<Weather> weathers;

        public void Setup(JSONNode city)
        {
            country = (string)city["country"];
            cityName = (string)city["name"];

            // A configured city name replaces the one in the response, so it also becomes the
            // Weathers key.
            if (Config.Modules.WeatherModule.OverrideCity != null)
            {
                cityName = Config.Modules.WeatherModule.OverrideCity;
            }

            // Sunrise and sunset are Unix seconds and stay in UTC, unlike forecast dates, which
            // are converted to local time.
            sunRise = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(city["sunrise"].AsFloat);
            sunSet = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(city["sunset"].AsFloat);

            weathers = new List<Weather>();
        }

        /// <summary>
        /// Returns the entry nearest pDate in either direction, or null when the list is empty.
        /// </summary>
        public Weather GetClosestWeather(DateTime pDate)
        {
            if (weathers.Count == 0)
                return null;
            TimeSpan delta = TimeSpan.Zero;
            TimeSpan tempSpan;
            Weather res = weathers[0];
            // The scan stops once the distance grows, which assumes chronological order. E.g. for
            // entries at 9h, 12h and 15h and a pDate of 11h, the distances 2h, 1h and 4h return
            // the 12h entry.
            for (int i = 0; i < weathers.Count; i++)
            {
                tempSpan = weathers[i].Date - pDate;
                if (tempSpan < TimeSpan.Zero)
                    tempSpan = -tempSpan;

                if (delta == TimeSpan.Zero || delta > tempSpan)
                {
                    delta = tempSpan;
                    res = weathers[i];
                }
                else if (tempSpan > delta)
                    return res;
            }
            return res;
        }

        public override string ToString()
        {
            string str = "";
            // English and the default language get a sentence, while Spanish gives an empty
            // string.
            switch (LanguageManager.CurrentLanguage)
            {
                case "en":
                    str = "Here in " + cityName + " in " + country + ". Dawn is at " + sunRise.ToString() + " and twilight is at " + sunSet.ToString();
                    break;
                case "es":
                    str = "";
                    break;
                default:
                    str = "A  " + cityName + " en " + country + ". le jour se lève à : " + (sunRise.ToString()) + " et se couche à : " + (sunSet.ToString());
                    break;
            }

            return str;
        }

    }

    [Serializable]
    public class Weather
    {
        public DateTime Date;

        public string main;
        public string description;
        public string icon;

        public float temp;
        public float feels_like;
        public float temp_min;
        public float temp_max;
        public float grnd_level;

        public float cloud_density;

        public float humidity;

        public float wind_speed;
        public float wind_deg;

        public float rain_volume;
        public float snow_volume;

        public Weather(DateTime pDate)
        {
            Date = pDate;
            temp = 0;
            feels_like = 0;
            temp_min = 0;
            temp_max = 0;
            humidity = 0;
            grnd_level = 0;

            main = null;
            description = null;
            icon = null;
            cloud_density = 0;

            wind_speed = 0;
            wind_deg = 0;

            rain_volume = 0;
            snow_volume = 0;
        }

        public override string ToString()
        {
            // The date is written as day/month, and the time uses a 12-hour clock with an AM/PM
            // designator.
            return string.Format("Le {0} à {1}, il fera {2}°C. avec un vent de {3} m/s. Le temps sera : {4}",
                                    Date.ToString("dd/MM"),
                                    Date.ToString("hh:mm tt"),
                                    temp,
                                    wind_speed,
                                    description);
        }
    }

}
