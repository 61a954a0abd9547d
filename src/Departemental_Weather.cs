/*
 * Drives a weather bloc made of a small clickable summary and a larger detail panel. Init looks up
 * the child widgets, subscribes UpdateInfo to the module's WeatherUpdated event and moves the
 * detail panel onto the main canvas. Each weather update fills the summary icon, the temperature,
 * a five-point profile graph and one forecast slot per child of FullInfos/Forecast, while Update
 * rewrites the date and clock every frame. Clicking the summary fades the detail panel in and the
 * modules area out, and clicking the detail panel reverses both fades.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class Departemental_Weather : MonoBehaviour, IWeatherMenu
{
    private Image WeatherIcon;
    private Text Temp;
    private Text DateTxt;
    private List<ForecastInfos> forecastInfo = new List<ForecastInfos>();

    //simple & full
    private RectTransform SimpleInfos;
    private RectTransform FullInfos;
    private bool isSimpleView = true;
    /// <summary>
    /// Set while a fade runs so that clicks during the animation are ignored.
    /// </summary>
    private bool isAnimating;

    private Style currentStyle;

    public void Init(WeatherModule module)
    {
        // base infos
        currentStyle = Style.GetStyle("Jalrobex_Weather");
        SimpleInfos = transform.Find("SimpleInfos").GetComponent<RectTransform>();
        FullInfos = transform.Find("FullInfos").GetComponent<RectTransform>();
        // Both panels start hidden: the summary appears once an update with weather data arrives,
        // and the detail panel only when first opened.
        SimpleInfos.gameObject.SetActive(false);
        FullInfos.gameObject.SetActive(false);

        module.WeatherUpdated += UpdateInfo;
        // simple
        WeatherIcon = transform.Find("SimpleInfos/WeatherIcon").GetComponent<Image>();
        // The temperature label lives in the detail panel, not in the summary.
        Temp = transform.Find("FullInfos/Temp").GetComponent<Text>();

        DateTxt = transform.Find("FullInfos/Date").GetComponent<Text>();

        Transform forecast = transform.Find("FullInfos/Forecast");
        // One ForecastInfos per child of the Forecast container, in child order, so slot i later
        // shows the day i+1 days ahead.
        for (int i = 0; i < forecast.childCount; ++i)
        {
            forecastInfo.Add(new ForecastInfos(forecast.GetChild(i)));
        }

        // Default offset of (-12, -12), replaced by a non-empty BlocPosition from the config.
        Vector3 pos = new Vector3(-12, -12);
        if (!string.IsNullOrEmpty(Config.Modules.WeatherModule.BlocPosition))
        {
            pos = Utils.Str2Vec3(Config.Modules.WeatherModule.BlocPosition);
        }
        GetComponent<RectTransform>().anchoredPosition3D = pos;

        // Moved onto the main canvas and made the last sibling so the panel draws above the other
        // UI. It is then no longer under ModulesPart, which SwitchView fades out. It keeps the
        // bloc's anchored x and y.
        FullInfos.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        FullInfos.SetAsLastSibling();
        FullInfos.anchoredPosition = new Vector2(pos.x, pos.y);
        transform.SetParent(BaseApplication.GetInstance().MenuMgr.ModulesPart);

        // The summary foreground takes the departmental menu's main colour, and the detail panel
        // takes the same colour at 75% alpha.
        Color color = Style.GetStyle("DepartementalMenu").GetColor(DptMenuStyle.mainColor);
        SimpleInfos.Find("Foreground").GetComponent<Image>().color = color;
        color.a = 0.75f;
        FullInfos.GetComponent<Image>().color = color;

        // event
        SimpleInfos.GetComponent<Button>().onClick.AddListener(OpenClick);
        FullInfos.GetComponent<Button>().onClick.AddListener(CloseClick);
    }

    private void Update()
    {
        UpdateDate();
    }

    private void UpdateDate()
    {
        // Runs every frame from Update: full weekday, line break, day month year, then the hour in
        // a size-30 rich text tag, all in the current language's culture.
        DateTxt.text = (DateTime.Now.ToString("dddd \nd MMMM yyyy", CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage)));
        DateTxt.text += "\n<size=30>" + (DateTime.Now.ToString("HH:mm", CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage))) + "</size>";
        // Lowercasing and then title-casing capitalises every word, so weekday and month names
        // start with a capital.
        DateTxt.text = CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage).TextInfo.ToTitleCase(DateTxt.text.ToLower());
    }

    /// <summary>
    /// Handler for WeatherUpdated. It does nothing while no current weather is loaded.
    /// </summary>
    private void UpdateInfo(object sender, EventArgs e)
    {
        if (WeatherInfos.CurrentWeather != null)
        {
            SimpleInfos.gameObject.SetActive(true);

            // Simple infos
            WeatherIcon.sprite = WeatherInfos.GetIcon(null);
            Temp.text = Mathf.RoundToInt(WeatherInfos.GetTempFloat(null)).ToString() + "°";

            // Graph
            List<WeatherInfos.Weather> list = new List<WeatherInfos.Weather>();
            // The first five entries of the current weather list become the points of the profile
            // graph.
            for (int i = 0; i < 5; ++i)
            {
                list.Add(WeatherInfos.CurrentWeather.weathers[i]);
            }
            WeatherInfos.Instance.CreateWeatherGraph(
                FullInfos.Find("WeatherProfile").gameObject,
                currentStyle.GetColor(Jalrobex_WeatherStyle.lineColor),
                currentStyle.GetSprite(Jalrobex_WeatherStyle.markupImg),
                currentStyle.GetColor(Jalrobex_WeatherStyle.markupColor),
                list);

            // Future infos
            for (int i = 0; i < forecastInfo.Count; ++i)
            {
                // The icon comes from the entry closest to this moment i+1 days ahead, while min
                // and max below use every entry on that calendar day.
                DateTime date = DateTime.Now.AddDays(i + 1);
                WeatherInfos.Weather weather = WeatherInfos.CurrentWeather.GetClosestWeather(date);

                // Abbreviated day names can end in a dot in some cultures, and the dot is removed
                // before title-casing.
                forecastInfo[i].Day.text = date.ToString("ddd \n d", CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage)).Replace(".", "");
                forecastInfo[i].Day.text = CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage).TextInfo.ToTitleCase(forecastInfo[i].Day.text);
                forecastInfo[i].Icon.sprite = WeatherInfos.GetIcon(weather);

                // rework min/max
                List<WeatherInfos.Weather> dayWeathers = new List<WeatherInfos.Weather>();
                for (int j = 0; j < WeatherInfos.CurrentWeather.weathers.Count; ++j)
                {
                    // Compares calendar dates only, so a day with no entries gives
                    // GetMinimumMaximumTemp an empty list.
                    if (WeatherInfos.CurrentWeather.weathers[j].Date.Date == date.Date)
                        dayWeathers.Add(WeatherInfos.CurrentWeather.weathers[j]);
                }
                (float tempMin, float tempMax) = WeatherInfos.GetMinimumMaximumTemp(dayWeathers);
                forecastInfo[i].TempMin.text = Mathf.RoundToInt(tempMin).ToString() + "°";
                forecastInfo[i].TempMax.text = Mathf.RoundToInt(tempMax).ToString() + "°";
            }
        }
    }

    private void OpenClick()
    {
        StartCoroutine(SwitchView(1, 0));
    }

    private void CloseClick()
    {
        StartCoroutine(SwitchView(0, 1));
    }

    /// <summary>
    /// Fades FullInfos to fullInfosAlpha and ModulesPart to modulesAlpha over 0.3 seconds:
    /// OpenClick passes (1, 0) and CloseClick passes (0, 1). A second call while one runs exits at
    /// once. After closing, the panel stays active and is only transparent.
    /// </summary>
    private IEnumerator SwitchView(float fullInfosAlpha, float modulesAlpha)
    {
        if (isAnimating)
            yield break;

        isAnimating = true;
        FullInfos.gameObject.SetActive(true);

        UIAnim_Group anim = new UIAnim_Group(false, 0);

        anim.AddAnimation(new UIAnim_ChangeAlphaGroup(0.3f, FullInfos, fullInfosAlpha, false));
        anim.AddAnimation(new UIAnim_ChangeAlphaGroup(0.3f, BaseApplication.GetInstance().MenuMgr.ModulesPart, modulesAlpha, false, 0, true));

        yield return anim.DoAnimation();

        isAnimating = false;
    }

    private class ForecastInfos
    {
        public Text Day { get; set; }
        public Text TempMin { get; set; }
        public Text TempMax { get; set; }
        public Image Icon { get; set; }

        public ForecastInfos(Transform father)
        {
            // Each forecast child must contain children named Text, Icon, TempMin and TempMax.
            Day = father.Find("Text").GetComponent<Text>();
            Icon = father.Find("Icon").GetComponent<Image>();
            TempMin = father.Find("TempMin").GetComponent<Text>();
            TempMax = father.Find("TempMax").GetComponent<Text>();
        }
    }
}
