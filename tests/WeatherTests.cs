/*
 * Checks weather data read by WeatherInfos and shown by the weather blocks of several templates.
 * WeatherRun writes one-colour PNG icons to a temp folder, names them in the flux and in the
 * WeatherModule style, and serves 32 forecasts at 3-hour steps. Temp, Local and Closest compute
 * the expected value for any index or moment, so assertions hold whatever the time of the run.
 * Each sprite's first pixel identifies which icon was shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The weather: the forecast that the server stand-in returns, read by WeatherInfos and shown by each template's menu.
public class WeatherTests
{
    // 4 days of 8 forecasts from midnight (UTC), that the server stand-in moves to today: the i-th is 10·day + i % 8 °C
    // (1 less at least, 1 more at most), a wind of day + 0.5 m/s from 90·day degrees, and the day's icon (today a
    // night one, drawn as the day one).
    static readonly string[] cIcons = { "01n", "10d", "03d", "01d" };
    /// <summary>
    /// Each icon gets its own solid colour; "01n" has no entry, so today's night icon can only be
    /// shown through its day icon, which is red.
    /// </summary>
    static readonly Dictionary<string, Color> cColors = new Dictionary<string, Color> { { "01d", Color.red }, { "10d", Color.blue }, { "03d", Color.green } };

    sealed class WeatherRun : Served
    {
        public WeatherRun() : base(Content())
        {
        }

        /// <summary>
        /// Writes the icon files, the flux and style naming them, and forecast.json; e.g. i = 10
        /// gives 12 °C (11 to 13), icon 10d, and a wind of 1.5 m/s from 90°.
        /// </summary>
        static Dictionary<string, string> Content()
        {
            // The icons are media of the flux, named in the WeatherModule style.
            string lIcons = Path.Combine(Path.GetTempPath(), "kiosk-weather-icons");
            // CreateDirectory does nothing when the folder already exists, so runs reuse it.
            Directory.CreateDirectory(lIcons);
            foreach (KeyValuePair<string, Color> lIcon in cColors)
            {
                Texture2D lTexture = new Texture2D(2, 2);
                lTexture.SetPixels(Enumerable.Repeat(lIcon.Value, 4).ToArray());
                File.WriteAllBytes(Path.Combine(lIcons, "meteo_" + lIcon.Key + ".png"), lTexture.EncodeToPNG());
            }
            string lMedias = "\"medias\": [" + string.Join(",", cColors.Keys.Select(k => "{ \"url\": \"file://" + Path.Combine(lIcons, "meteo_" + k + ".png") + "\" }")) + "]";
            string lFlux = "{ \"menu\": [" + Node("home", "Accueil", "", "", lMedias, "") + "] }";
            string lStyle = "[ { \"ref\": \"WeatherModule\", " + string.Join(", ", cColors.Keys.Select(k => "\"WeatherModule_" + k + "\": \"meteo_" + k + ".png\"")) + " } ]";
            // InvariantCulture keeps "0.5" with a dot in the JSON whatever the machine's culture;
            // doubled braces are literal braces in string.Format.
            string lList = string.Join(",", Enumerable.Range(0, 32).Select(i => string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{{ \"dt\": {0}, \"main\": {{ \"temp\": {1}, \"temp_min\": {2}, \"temp_max\": {3} }}, \"weather\": [ {{ \"icon\": \"{4}\" }} ], \"wind\": {{ \"speed\": {5}, \"deg\": {6} }} }}",
                1767225600 + 10800 * i, Temp(i), Temp(i) - 1, Temp(i) + 1, cIcons[i / 8], i / 8 + 0.5f, 90 * (i / 8))));
            return new Dictionary<string, string>
            {
                { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", lStyle },
                { "forecast.json", "{ \"city\": { \"name\": \"Valvovo\", \"country\": \"FR\" }, \"list\": [" + lList + "] }" }
            };
        }
    }

    /// <summary>
    /// Day i / 8 gives the tens and slot i % 8 the units; e.g. i = 17 gives 21.
    /// </summary>
    static float Temp(int i) => 10 * (i / 8) + i % 8;

    /// <summary>
    /// Integer division floors the current Unix time to today's UTC midnight, then adds 3-hour
    /// steps; e.g. i = 3 is 09:00 UTC, in local time.
    /// </summary>
    static DateTime Local(int i) => DateTimeOffset.FromUnixTimeSeconds(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400 + 10800 * i).LocalDateTime;

    // The forecast closest to that time.
    static int Closest(DateTime pWhen) => Enumerable.Range(0, 32).OrderBy(i => Math.Abs((Local(i) - pWhen).Ticks)).First();

    /// <summary>
    /// The icons are solid, so any pixel names the colour.
    /// </summary>
    static Color IconColor(Image pImage) => pImage.sprite.texture.GetPixel(0, 0);

    static string Text(Transform pParent, string pPath) => pParent.Find(pPath).GetComponent<Text>().text;

    [Fact]
    public void TheForecastGivesTheWeatherOfNowAndOfTheNextDaysThatTheValvovoBlockShows()
    {
        using (WeatherRun k = new WeatherRun())
        {
            for (int d = 0; d < 3; d++)
            {
                DateTime lWhen = DateTime.Now.AddDays(d);
                int i = Closest(lWhen);
                WeatherInfos.Weather lWeather = WeatherInfos.CurrentWeather.GetClosestWeather(lWhen);
                Assert.Equal(Temp(i), WeatherInfos.GetTempFloat(lWeather));
                // The wind string uses the current culture's formatting of day + 0.5 with the m/s
                // unit.
                Assert.Equal((d + 0.5f).ToString() + " m/s", WeatherInfos.GetWind(lWeather));
                // A rotation of 90·day degrees about z, compared to 3 decimals.
                Assert.Equal(90 * d, WeatherInfos.GetWindRot(lWeather).eulerAngles.z, 3);
                Assert.Equal(cColors[cIcons[d].Replace('n', 'd')], WeatherInfos.GetIcon(lWeather).texture.GetPixel(0, 0));
            }
            int lNow = Closest(DateTime.Now);
            Assert.Equal(Temp(lNow), WeatherInfos.GetTempFloat());
            Assert.Contains("Temp \"" + Temp(lNow) + "°\"", k.Show);
            // The Valvovo block's icon is today's night icon, shown as the red day one.
            Assert.Equal(Color.red, IconColor(UnityEngine.Object.FindObjectOfType<Valvovo_Weather>().transform.Find("WeatherIcon").GetComponent<Image>()));
            Assert.Empty(k.Run.Errors);
        }
    }

    // Each day after today: its lowest and highest temperatures and its icon.
    static void AssertNextDays(Transform pForecast)
    {
        // The Forecast block's children, in order, are the days one to three after today.
        for (int d = 1; d <= 3; d++)
        {
            Transform lDay = pForecast.GetChild(d - 1);
            // All forecasts whose local date is that day; the expected low and high are the least
            // temp_min and the largest temp_max among them.
            List<int> lOfDay = Enumerable.Range(0, 32).Where(i => Local(i).Date == DateTime.Now.AddDays(d).Date).ToList();
            Assert.Equal(lOfDay.Min(i => Temp(i) - 1) + "°", Text(lDay, "TempMin"));
            Assert.Equal(lOfDay.Max(i => Temp(i) + 1) + "°", Text(lDay, "TempMax"));
            Assert.Equal(cColors[cIcons[Closest(DateTime.Now.AddDays(d)) / 8].Replace('n', 'd')], IconColor(lDay.Find("Icon").GetComponent<Image>()));
        }
    }

    [Fact]
    public void EachTemplatesWeatherMenuShowsTheForecastOnceItIsUpdated()
    {
        using (WeatherRun k = new WeatherRun())
        {
            string lNow = Temp(Closest(DateTime.Now)).ToString();
            JSONNode lConfig = JSON.Parse(File.ReadAllText(Path.Combine(Run.Root, "Assets/StreamingAssets/config/config.json")));
            // Each template gets a copy of the config with its template field changed, then a new
            // WeatherModule is set up under it.
            foreach (string lTemplate in new[] { "Jalrobex", "Departemental", "Evlalin" })
            {
                lConfig["template"] = lTemplate;
                File.WriteAllText(Path.Combine(k.Run.WorkDir, lTemplate + ".json"), lConfig.ToString());
                Config.ChangeConfiguration(Path.Combine(k.Run.WorkDir, lTemplate + ".json"));
                WeatherModule lModule = new GameObject("WeatherModule").AddComponent<WeatherModule>();
                bool lUpdated = false;
                // The handler is attached before Setup starts, so the update event cannot be
                // missed.
                lModule.WeatherUpdated += (s, e) => lUpdated = true;
                k.Run.App.StartCoroutine(lModule.Setup(Style.GetStyle("WeatherModule")));
                Assert.True(Served.Wait(() => lUpdated));
            }

            Transform lJalrobex = UnityEngine.Object.FindObjectOfType<Jalrobex_Weather>().transform;
            Assert.Equal(lNow + "°", Text(lJalrobex, "SimpleInfos/Temp"));
            Assert.Equal("Valvovo", Text(lJalrobex, "SimpleInfos/City"));
            AssertNextDays(lJalrobex.Find("FullInfos/Forecast"));

            // Départemental: the icon, then its full block once touched.
            Transform lDepartemental = UnityEngine.Object.FindObjectOfType<Departemental_Weather>().transform;
            // The full view lives under the main canvas, hidden until the simple block is clicked.
            Transform lFull = k.Run.App.MainCanvas.transform.Find("FullInfos");
            Assert.True(lDepartemental.Find("SimpleInfos").gameObject.activeInHierarchy);
            Assert.False(lFull.gameObject.activeSelf);
            ExecuteEvents.Execute(lDepartemental.Find("SimpleInfos").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            EngineLoop.RunFrames(60);
            // After 60 frames the fade-in has reached full opacity.
            Assert.Equal(1, lFull.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(lNow + "°", Text(lFull, "Temp"));
            AssertNextDays(lFull.Find("Forecast"));

            // The Departemental block's full view fades the modules out (and Evlalin's block with them).
            Transform lEvlalin = UnityEngine.Object.FindObjectOfType<Evlalin_Weather>(true).transform;
            string[] lDays = { "Aujourd'hui", "Demain", "Après-demain" };
            for (int d = 0; d < 3; d++)
            {
                int i = Closest(DateTime.Now.AddDays(d));
                Assert.Equal(lDays[d], Text(lEvlalin.GetChild(d), "Text"));
                // This template shows the temperature with °C, under a day label per child.
                Assert.Equal(Temp(i) + "°C", Text(lEvlalin.GetChild(d), "Temp"));
                Assert.Equal(cColors[cIcons[i / 8].Replace('n', 'd')], IconColor(lEvlalin.GetChild(d).Find("Icon").GetComponent<Image>()));
            }
            Assert.Empty(k.Run.Errors);
        }
    }
}
