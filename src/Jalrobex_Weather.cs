/*
 * Declares the style keys of the Jalrobex weather bloc and the bloc itself, which grows in place
 * between a summary size and a detail size. Init caches the widgets, tints each forecast slot and
 * subscribes UpdateInfo to WeatherUpdated. UpdateInfo fills the icon, temperature, city, a
 * five-point profile graph and the forecast slots. Update refreshes the clock, the localised
 * titles and the day labels every frame. A click on InvisibleButton runs SwitchView, which
 * animates the bloc's own size to that of the other panel and flips isSimpleView when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Style entries read through Style.GetStyle("Jalrobex_Weather"). Each static instance is one
/// configurable colour or image, identified by its name string and typed by InfosType.
/// </summary>
public class Jalrobex_WeatherStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Jalrobex_Weather";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public Jalrobex_WeatherStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex) { }

    /// <summary>
    /// Background colour applied to every forecast slot in Init.
    /// </summary>
    public static Jalrobex_WeatherStyle IconBgColor = new Jalrobex_WeatherStyle("Jalrobex_Weather_IconBgColor", InfosType.Color, "Couleur de fond des blocs des jours suivants");

    /// <summary>
    /// Line colour, marker sprite and marker colour are passed to CreateWeatherGraph in UpdateInfo.
    /// </summary>
    public static Jalrobex_WeatherStyle lineColor = new Jalrobex_WeatherStyle("Jalrobex_Weather_profil-line-color", InfosType.Color, "Couleur de la ligne du profil");
    public static Jalrobex_WeatherStyle markupImg = new Jalrobex_WeatherStyle("Jalrobex_Weather_markupImg", InfosType.Image, "Puce affichée sur le graphe");
    public static Jalrobex_WeatherStyle markupColor = new Jalrobex_WeatherStyle("Jalrobex_Weather_markupColor", InfosType.Color, "Couleur de la puce affichée sur le graphe");
}


public class Jalrobex_Weather : MonoBehaviour, IWeatherMenu
{
    private Image WeatherIcon;
    private Text Temp;
    private Text City;
    private Text DateTxt;
    private Text TempTxt;
    private Text NextTxt;
    private List<ForecastInfos> forecastInfo = new List<ForecastInfos>();

    //simple & full
    private RectTransform SimpleInfos;
    private RectTransform FullInfos;
    /// <summary>
    /// True while the bloc has the summary size. It is flipped only after a resize animation ends.
    /// </summary>
    private bool isSimpleView = true;
    private bool isAnimating;

    private Style currentStyle;

    public void Init(WeatherModule module)
    {
        // base infos
        currentStyle = Style.GetStyle("Jalrobex_Weather");
        SimpleInfos = transform.Find("SimpleInfos").GetComponent<RectTransform>();
        FullInfos = transform.Find("FullInfos").GetComponent<RectTransform>();
        // Both stay hidden until the first update that has weather data, which activates both.
        SimpleInfos.gameObject.SetActive(false);
        FullInfos.gameObject.SetActive(false);

        module.WeatherUpdated += UpdateInfo;
        // simple
        WeatherIcon = transform.Find("SimpleInfos/WeatherIcon").GetComponent<Image>();
        Temp = transform.Find("SimpleInfos/Temp").GetComponent<Text>();
        City = transform.Find("SimpleInfos/City").GetComponent<Text>();

        DateTxt = transform.Find("FullInfos/Date").GetComponent<Text>();
        TempTxt = transform.Find("FullInfos/TitleTemp").GetComponent<Text>();
        NextTxt = transform.Find("FullInfos/TitleNextDays").GetComponent<Text>();

        Transform forecast = transform.Find("FullInfos/Forecast");
        for (int i = 0; i < forecast.childCount; ++i)
        {
            forecastInfo.Add(new ForecastInfos(forecast.GetChild(i)));
            // Tinted once, at the same time the slot is registered.
            forecast.transform.GetChild(i).GetComponent<Image>().color = currentStyle.GetColor(Jalrobex_WeatherStyle.IconBgColor);
        }     

        // Defaults to the origin, unlike the departmental bloc, and is replaced by a non-empty
        // BlocPosition from the config.
        Vector3 pos = Vector3.zero;
        if (!string.IsNullOrEmpty(Config.Modules.WeatherModule.BlocPosition))
        {
            pos = Utils.Str2Vec3(Config.Modules.WeatherModule.BlocPosition);
        }
        GetComponent<RectTransform>().anchoredPosition3D = pos;

        // event
        transform.Find("InvisibleButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClick();
        });
    }

    private void Update()
    {
        UpdateDate();
    }

    private void UpdateDate()
    {
        // Called every frame: weekday, day and month on one line and the time on the next,
        // lowercased and then title-cased in the current language's culture.
        DateTxt.text = (DateTime.Now.ToString("dddd d MMMM\nHH:mm", CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage)));
        DateTxt.text = CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage).TextInfo.ToTitleCase(DateTxt.text.ToLower());
        // The titles are re-read each frame, so a language change shows without any extra call.
        TempTxt.text = LanguageManager.GetValue("WeatherTitleTemp");
        NextTxt.text = LanguageManager.GetValue("WeatherTitleNextDays");
        for (int i = 0; i < forecastInfo.Count; ++i)
        {
            // Slot i shows the day i+1 days from now, formatted with the language's culture. This
            // overrides the label set in UpdateInfo at the next frame.
            forecastInfo[i].Day.text = (DateTime.Now.AddDays(i + 1).ToString("dddd d", CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage)));
            forecastInfo[i].Day.text = CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage).TextInfo.ToTitleCase(forecastInfo[i].Day.text.ToLower());
        }
    }

    private void UpdateInfo(object sender, EventArgs e)
    {
        if (WeatherInfos.CurrentWeather != null)
        {
            SimpleInfos.gameObject.SetActive(true);
            FullInfos.gameObject.SetActive(true);

            // Simple infos
            WeatherIcon.sprite = WeatherInfos.GetIcon(null);
            Temp.text = Mathf.RoundToInt(WeatherInfos.GetTempFloat(null)).ToString() + "°";
            // The city from the weather data is shown unless the config supplies a non-empty
            // OverrideCity.
            City.text = WeatherInfos.CurrentWeather.cityName;
            if (!string.IsNullOrEmpty(Config.Modules.WeatherModule.OverrideCity))
            {
                City.text = Config.Modules.WeatherModule.OverrideCity;
            }
            // Graph
            List<WeatherInfos.Weather> list = new List<WeatherInfos.Weather>();
            // Only the first five entries are drawn on the profile graph.
            for (int i = 0; i<5; ++i)
            {
                list.Add(WeatherInfos.CurrentWeather.weathers[i]);
            }
            WeatherInfos.Instance.CreateWeatherGraph(
                transform.Find("FullInfos/WeatherProfile").gameObject,
                currentStyle.GetColor(Jalrobex_WeatherStyle.lineColor),
                currentStyle.GetSprite(Jalrobex_WeatherStyle.markupImg),
                currentStyle.GetColor(Jalrobex_WeatherStyle.markupColor),
                list);

            // Future infos
            for (int i = 0; i < forecastInfo.Count; ++i)
            {
                DateTime date = DateTime.Now.AddDays(i + 1);
                WeatherInfos.Weather w = WeatherInfos.CurrentWeather.GetClosestWeather(date);

                // Formatted with the thread's current culture rather than the language culture.
                // UpdateDate replaces this text on the next frame.
                forecastInfo[i].Day.text = date.ToString("dddd d");
                forecastInfo[i].Day.text = CultureInfo.GetCultureInfo(LanguageManager.CurrentLanguage).TextInfo.ToTitleCase(forecastInfo[i].Day.text.ToLower());
                forecastInfo[i].Icon.sprite = WeatherInfos.GetIcon(w);

                // rework min/max
                List<WeatherInfos.Weather> dayWeathers = new List<WeatherInfos.Weather>();
                for (int j=0 ; j< WeatherInfos.CurrentWeather.weathers.Count ; ++j)
                {
                    // Only entries on the same calendar day count toward min and max, while the
                    // icon above comes from the single closest entry.
                    if (WeatherInfos.CurrentWeather.weathers[j].Date.Date == date.Date)
                        dayWeathers.Add(WeatherInfos.CurrentWeather.weathers[j]);
                }
                (float tempMin, float tempMax) = WeatherInfos.GetMinimumMaximumTemp(dayWeathers);
                forecastInfo[i].TempMin.text = Mathf.RoundToInt(tempMin).ToString() + "°";
                forecastInfo[i].TempMax.text = Mathf.RoundToInt(tempMax).ToString() + "°";
            }
        }
    }

    /// <summary>
    /// Ignores clicks while a resize runs. The flag is cleared at the end of SwitchView.
    /// </summary>
    private void OnClick()
    {
        if (isAnimating == false)
        {
            isAnimating = true;
            StartCoroutine(SwitchView());
        }
    }

    private IEnumerator SwitchView()
    {
        float duration = 0.2f;
        // The target size is the other panel's size: from the summary view the bloc grows to
        // FullInfos.sizeDelta, and from the detail view it shrinks back to SimpleInfos.sizeDelta.
        Vector2 sizeDelta = isSimpleView ? FullInfos.sizeDelta : SimpleInfos.sizeDelta;

        UIAnim_Group anim = new UIAnim_Group();
        // MoreIcon fades to transparent white while opening and back to opaque white while
        // closing, in the same 0.2 seconds as the resize.
        anim.AddAnimation(new UIAnim_ChangeColor(transform.Find("SimpleInfos/MoreIcon").GetComponent<RectTransform>(), duration, new Color(1, 1, 1, isSimpleView ? 0 : 1)));
        anim.AddAnimation(new UIAnim_ChangeSize(duration, GetComponent<RectTransform>(), sizeDelta));
        yield return StartCoroutine(anim.DoAnimation());

        // Flipped after the animation so the next click picks the opposite target.
        isSimpleView = !isSimpleView;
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
            // Each forecast child needs children named Text, Icon, TempMin and TempMax.
            Day = father.Find("Text").GetComponent<Text>();
            Icon = father.Find("Icon").GetComponent<Image>();
            TempMin = father.Find("TempMin").GetComponent<Text>();
            TempMax = father.Find("TempMax").GetComponent<Text>();
        }
    }
}
