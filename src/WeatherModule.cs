using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

// Module météo : télécharge les prévisions du lieu de la borne (au format "forecast" d'OpenWeatherMap que lit
// WeatherInfos), les rafraîchit et crée le bloc météo du template (prefab <Template>_Weather).
public class WeatherModule : MonoBehaviour, IModule
{
    #region Variables
    // Délai entre deux mises à jour des prévisions, en secondes
    const float cRefreshDelay = 1800;

    public event EventHandler WeatherUpdated;

    string mLanguage = "fr";
    #endregion

    #region IModule
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        mLanguage = pLanguage;

        IWeatherMenu lMenu = (IWeatherMenu)Utils.CreateObjectWithInterface(Config.Other.Template + "_Weather", typeof(IWeatherMenu), out GameObject lObject);
        if (lMenu != null)
        {
            lObject.transform.SetParent(BaseApplication.GetInstance().MenuMgr.ModulesPart);
            lObject.transform.SetAsLastSibling();
            lMenu.Init(this);
        }

        yield return StartCoroutine(Download(GetCoords(), pLanguage));
        StartCoroutine(Refresh());
    }

    public void UpdateModule()
    {
    }

    public void UpdateLanguage()
    {
    }

    // Les prévisions restent à jour quel que soit l'état du module : le bloc météo est sur le canvas.
    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    public bool SetMode(int pMode)
    {
        return true;
    }
    #endregion

    #region Prévisions
    public void DownloadWeather(GPSCoords pCoords, string pLanguage = null)
    {
        StartCoroutine(Download(pCoords, pLanguage ?? mLanguage));
    }

    // Lieu de la météo : coordWeatherWGS s'il est renseigné, sinon la position de la borne (Lambert 93)
    static GPSCoords GetCoords()
    {
        GPSCoords lCoords = Config.Modules.WGSWeather;
        if (lCoords.longitude == 0 && lCoords.latitude == 0)
        {
            lCoords = Conversion.Lambert93ToWGS84(Config.Other.TabCoord);
        }
        return lCoords;
    }

    IEnumerator Download(GPSCoords pCoords, string pLanguage)
    {
        string lUrl = Config.Modules.WeatherModule.Url;
        if (string.IsNullOrEmpty(lUrl))
        {
            Debug.LogWarning("Météo : pas d'adresse de prévisions (Weather_url)");
            yield break;
        }
        lUrl += (lUrl.Contains("?") ? "&" : "?") + string.Format(CultureInfo.InvariantCulture, "lat={0}&lon={1}&units=metric&lang={2}",
            pCoords.latitude, pCoords.longitude, pLanguage);

        using (UnityWebRequest lRequest = UnityWebRequest.Get(lUrl))
        {
            yield return lRequest.SendWebRequest();
            if (lRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("Échec du téléchargement de la météo " + lUrl + " : " + lRequest.error);
                yield break;
            }
            WeatherInfos.Instance.UpdateWeather(JSON.Parse(lRequest.downloadHandler.text));
        }
        WeatherUpdated?.Invoke(this, EventArgs.Empty);
    }

    IEnumerator Refresh()
    {
        while (true)
        {
            yield return new WaitForSeconds(cRefreshDelay);
            yield return StartCoroutine(Download(GetCoords(), mLanguage));
        }
    }
    #endregion
}
