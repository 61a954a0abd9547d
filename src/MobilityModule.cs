using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

// Module mobilité : crée le menu mobilité du template (prefab <Template>_Mobility, IMobilityMenu) et le pilote par
// ses urls "/mobility/...", et cherche les itinéraires entre deux points par l'API InstantSystem
// (Config.Modules.Mobility.Mobility_IS_Url, clé envoyée par WebRequestUtils) :
// GET <url>/journeys?fromLatLon=lat,lon&toLatLon=lat,lon&date=yyyy-MM-ddTHH:mm:ss rend { "journeys": [...] }.
public class MobilityModule : MonoBehaviour, IModule
{
    #region Types
    // Un itinéraire trouvé : ses trajets (paths), ses horaires et ses traces sur la carte
    public class Itinerary
    {
        public enum Mode
        {
            BUS,
            WALK,
            BIKE,
            TRAM,
            TRAIN,
            AERIALLIFT,
            PRIVATETAXI,
            RIDESHARING
        }

        public List<Mode> Modes = new List<Mode>();
        public List<Path> Paths = new List<Path>();
        public Vector3[] WorldPoints;
        public GameObject startObj;
        public GameObject endObj;
        public DateTime StartTime;
        public DateTime ArrivalTime;
        public TimeSpan TotalTime;
        public JSONNode RefNode;

        Style mStyle;
        List<GameObject> mTracks = new List<GameObject>();

        public Itinerary(JSONNode pJourney, Style pStyle)
        {
            RefNode = pJourney;
            mStyle = pStyle;
            StartTime = ParseDate(pJourney["departureDate"]);
            ArrivalTime = ParseDate(pJourney["arrivalDate"]);
            TotalTime = TimeSpan.FromSeconds(pJourney["duration"].AsInt);

            List<Vector3> lPoints = new List<Vector3>();
            for (int i = 0; i < pJourney["paths"].Count; i++)
            {
                Path lPath = new Path(pJourney["paths"][i], pStyle);
                Paths.Add(lPath);
                lPoints.AddRange(lPath.WorldPoints);
                if (!Modes.Contains(lPath.Mode))
                {
                    Modes.Add(lPath.Mode);
                }
            }
            // La marche d'un trajet en transport n'est que l'accès aux arrêts : l'itinéraire se range sous son transport
            if (Modes.Count > 1)
            {
                Modes.Remove(Mode.WALK);
            }
            WorldPoints = lPoints.ToArray();
        }

        // Une trace par trajet, de la couleur de sa ligne, et un objet au départ et à l'arrivée ; tout reste caché
        public void CreateTracks()
        {
            Destroy();
            for (int i = 0; i < Paths.Count; i++)
            {
                TrackBuilder.TrackInfos lInfos = new TrackBuilder.TrackInfos(mStyle);
                lInfos.mainColor = Paths[i].Color;
                GameObject lTrack = TrackBuilder.CreateTrack(Paths[i].WorldPoints, lInfos, "Itinerary_" + Paths[i].Mode);
                if (lTrack != null)
                {
                    mTracks.Add(lTrack);
                }
            }
            startObj = new GameObject("Itinerary_Start");
            endObj = new GameObject("Itinerary_End");
            if (WorldPoints.Length > 0)
            {
                startObj.transform.position = WorldPoints[0];
                endObj.transform.position = WorldPoints[WorldPoints.Length - 1];
            }
            Hide();
        }

        public void Show()
        {
            SetVisible(true);
        }

        public void Hide()
        {
            SetVisible(false);
        }

        void SetVisible(bool pVisible)
        {
            foreach (GameObject lTrack in mTracks)
            {
                lTrack.SetActive(pVisible);
            }
            if (startObj != null)
            {
                startObj.SetActive(pVisible);
                endObj.SetActive(pVisible);
            }
        }

        public void Destroy()
        {
            foreach (GameObject lTrack in mTracks)
            {
                UnityEngine.Object.Destroy(lTrack);
            }
            mTracks.Clear();
            if (startObj != null)
            {
                UnityEngine.Object.Destroy(startObj);
                UnityEngine.Object.Destroy(endObj);
            }
        }
    }

    // Un trajet d'un itinéraire, dans un seul mode : son noeud InstantSystem, sa couleur et ses points sur la carte
    public class Path
    {
        public JSONNode PathNode;
        public Itinerary.Mode Mode;
        public Color Color;
        public Vector3[] WorldPoints;

        public Path(JSONNode pPath, Style pStyle)
        {
            PathNode = pPath;
            if (!Enum.TryParse(pPath["mode"].Value, out Mode))
            {
                Debug.LogWarning("Mobilité : mode inconnu " + pPath["mode"].Value + ", compté comme marche");
                Mode = Itinerary.Mode.WALK;
            }
            if (!ColorUtility.TryParseHtmlString("#" + pPath["vehiclejourney"]["lineColor"].Value, out Color))
            {
                Color = pStyle.GetColor(TrackStyle.mainColor);
            }

            // Forme du trajet : coordonnées [longitude, latitude] en WGS84
            JSONNode lCoords = pPath["shape"]["coordinates"];
            GPSCoords[] lLambert = new GPSCoords[lCoords.Count];
            for (int i = 0; i < lCoords.Count; i++)
            {
                lLambert[i] = Conversion.WGS84ToLambert93(new GPSCoords(lCoords[i][0].AsFloat, lCoords[i][1].AsFloat));
            }
            BaseApplication lApp = BaseApplication.GetInstance();
            WorldPoints = lApp.WorldMng.VerticalProjectPositionsOnTerrain(lApp.CoordSystem.GPSToWorld(lLambert));
        }
    }
    #endregion

    #region Variables
    public const string cDateFormat = "yyyy-MM-ddTHH:mm:ss";

    // Appelé à la fin de chaque recherche, LastResearch rempli
    public Action ItineraryComputed;

    public List<Itinerary> LastResearch { get; private set; } = new List<Itinerary>();

    IMobilityMenu mMenu;
    Style mStyle;
    #endregion

    #region IModule
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        mStyle = pStyle;
        mMenu = (IMobilityMenu)Utils.CreateObjectWithInterface(Config.Other.Template + "_Mobility", typeof(IMobilityMenu), out GameObject lObject);
        if (mMenu != null)
        {
            lObject.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
            lObject.transform.SetAsLastSibling();
            mMenu.Init();
        }
        yield break;
    }

    // Le menu mobilité reste sur le canvas quel que soit l'état du module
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

    #region Menu
    public void UpdateMenu(string pUrl)
    {
        mMenu?.UpdateMenu(pUrl);
    }
    #endregion

    #region Recherche
    // Cherche les itinéraires de pDeparture à pArrival partant à pDate ; LastResearch les reçoit (vide en cas
    // d'échec), puis ItineraryComputed est appelé.
    public IEnumerator SearchItinerary(SearchAdressInfo pDeparture, SearchAdressInfo pArrival, DateTime pDate)
    {
        foreach (Itinerary lOld in LastResearch)
        {
            lOld.Destroy();
        }
        List<Itinerary> lResult = new List<Itinerary>();

        GPSCoords lFrom = Conversion.Lambert93ToWGS84(new GPSCoords(pDeparture.Position.x, pDeparture.Position.y));
        GPSCoords lTo = Conversion.Lambert93ToWGS84(new GPSCoords(pArrival.Position.x, pArrival.Position.y));
        string lUrl = string.Format(CultureInfo.InvariantCulture, "{0}/journeys?fromLatLon={1},{2}&toLatLon={3},{4}&date={5}",
            Config.Modules.Mobility.Mobility_IS_Url, lFrom.latitude, lFrom.longitude, lTo.latitude, lTo.longitude,
            pDate.ToString(cDateFormat, CultureInfo.InvariantCulture));

        yield return WebRequestUtils.SendRequest(lUrl, pCallBack: (pIsError, pText) =>
        {
            if (pIsError)
            {
                Debug.LogError("Mobilité : itinéraires non reçus (" + lUrl + ")");
                return;
            }
            JSONNode lJourneys = JSON.Parse(pText)["journeys"];
            for (int i = 0; i < lJourneys.Count; i++)
            {
                lResult.Add(new Itinerary(lJourneys[i], mStyle));
            }
        });

        LastResearch = lResult;
        ItineraryComputed?.Invoke();
    }

    static DateTime ParseDate(string pText)
    {
        DateTime.TryParseExact(pText, cDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lDate);
        return lDate;
    }
    #endregion
}
