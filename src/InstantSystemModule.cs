/*
 * Gathers upcoming departures around the kiosk in two stages of requests. GetDeparturesInfos asks
 * the service for nearby stop areas, then waits on one schedules request per stop in turn.
 * AddSchedules groups each response by line and direction and sorts the times. The caller gets the
 * result only through the callback, once every request has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

// Prochains départs autour de la borne, par l'API InstantSystem (Config.Modules.Mobility.Mobility_IS_Url, clé envoyée
// par WebRequestUtils) : les arrêts à moins de ISStopAreas_Distance mètres, puis les horaires de chacun
public class InstantSystemModule : MonoBehaviour, IModule
{
    #region Types
    public class DepartureInfos
    {
        /// <summary>
        /// Used as a dictionary key and compared field by field, so schedules share a list only
        /// when names, direction and both colors all match.
        /// </summary>
        public struct LineDir
        {
            public string LineName;
            public string LineNumber;
            public string directionDisplay;
            public Color lineColor;
            public Color textColor;
        }

        public string StopName;
        public Dictionary<LineDir, List<DateTime>> departureByLine = new Dictionary<LineDir, List<DateTime>>();
    }
    #endregion

    #region Departs
    // Rend au callback un DepartureInfos par arrêt proche, les départs de chaque ligne et direction dans l'ordre
    public IEnumerator GetDeparturesInfos(DataNode pNode, Action<List<DepartureInfos>> pCallback)
    {
        List<DepartureInfos> lResult = new List<DepartureInfos>();
        string lBaseUrl = Config.Modules.Mobility.Mobility_IS_Url;
        // The kiosk position is stored in Lambert-93, but the service takes latitude and
        // longitude.
        GPSCoords lHere = Conversion.Lambert93ToWGS84(Config.Other.TabCoord);

        JSONNode lStopAreas = null;
        // InvariantCulture keeps a dot as the decimal separator whatever the machine's culture.
        string lUrl = string.Format(CultureInfo.InvariantCulture, "{0}/stopAreas?latitude={1}&longitude={2}&distance={3}",
            lBaseUrl, lHere.latitude, lHere.longitude, Config.Other.ISStopArea_Distance);
        yield return WebRequestUtils.SendRequest(lUrl, pCallBack: (pIsError, pText) =>
        {
            if (pIsError)
            {
                Debug.LogError("InstantSystem : arrêts proches non reçus (" + lUrl + ")");
                return;
            }
            lStopAreas = JSON.Parse(pText)["stopAreas"];
        });

        // If the first request failed, lStopAreas stays null, the loop is skipped and the callback
        // gets an empty list.
        for (int i = 0; lStopAreas != null && i < lStopAreas.Count; i++)
        {
            DepartureInfos lInfos = new DepartureInfos { StopName = lStopAreas[i]["name"] };
            lUrl = lBaseUrl + "/stopAreas/" + Uri.EscapeDataString(lStopAreas[i]["id"]) + "/schedules";
            // Each request is awaited before the next, so lUrl, reassigned on every turn, still
            // names the right request when an error is logged.
            yield return WebRequestUtils.SendRequest(lUrl, pCallBack: (pIsError, pText) =>
            {
                if (pIsError)
                {
                    Debug.LogError("InstantSystem : horaires non reçus (" + lUrl + ")");
                    return;
                }
                AddSchedules(lInfos, JSON.Parse(pText)["schedules"]);
            });
            // A stop whose schedules failed is still added, with an empty dictionary.
            lResult.Add(lInfos);
        }

        pCallback?.Invoke(lResult);
    }

    void AddSchedules(DepartureInfos pInfos, JSONNode pSchedules)
    {
        for (int i = 0; i < pSchedules.Count; i++)
        {
            JSONNode lLine = pSchedules[i]["line"];
            DepartureInfos.LineDir lKey = new DepartureInfos.LineDir
            {
                LineName = lLine["lName"],
                LineNumber = lLine["sName"],
                directionDisplay = pSchedules[i]["direction"],
                lineColor = ParseColor(lLine["color"], Color.white),
                textColor = ParseColor(lLine["textColor"], Color.black)
            };
            if (!pInfos.departureByLine.ContainsKey(lKey))
            {
                pInfos.departureByLine.Add(lKey, new List<DateTime>());
            }
            pInfos.departureByLine[lKey].Add(DateTime.Parse(pSchedules[i]["dateTime"], CultureInfo.InvariantCulture));
        }

        // Sorting runs after every entry is added, so each list is in ascending time order
        // whatever order the service used.
        foreach (List<DateTime> lTimes in pInfos.departureByLine.Values)
        {
            lTimes.Sort();
        }
    }

    static Color ParseColor(string pHex, Color pDefault)
    {
        // The service sends colors without the "#" that TryParseHtmlString needs, so "1A2B3C"
        // becomes "#1A2B3C". Text that still doesn't parse falls back to pDefault: white for the
        // line, black for its text.
        return ColorUtility.TryParseHtmlString("#" + pHex, out Color lColor) ? lColor : pDefault;
    }
    #endregion

    #region IModule
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        yield break;
    }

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

    public void UpdateModule()
    {
    }

    public void UpdateLanguage()
    {
    }
    #endregion
}
