using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace ORS
{
    // Un itinéraire openrouteservice (GeoJSON) entre des points WGS84, gardé dans un fichier de cache
    public class Direction
    {
        public float Distance { get; private set; }
        public float Duration { get; private set; }
        public List<GPSCoords> DirectionPath_Lambert93 { get; private set; } = new List<GPSCoords>();

        string mFilePath;
        string mRequest;
        string mProfile;

        // Lecture d'un itinéraire déjà calculé
        public Direction(string pFilePath)
        {
            mFilePath = pFilePath;
            if (File.Exists(pFilePath))
            {
                Read(File.ReadAllText(pFilePath));
            }
        }

        // pPoints : longitude, latitude
        public Direction(string pFilePath, TransportProfile pProfile, List<Vector2> pPoints, bool pInstructions, string pLanguage, DirectionJourneyPreference pPreference)
        {
            mFilePath = pFilePath;
            mProfile = EnumToString.Convert(pProfile);
            JSONObject lRequest = new JSONObject();
            JSONArray lCoordinates = new JSONArray();
            foreach (Vector2 lPoint in pPoints)
            {
                JSONArray lCoord = new JSONArray();
                lCoord.Add(lPoint.x);
                lCoord.Add(lPoint.y);
                lCoordinates.Add(lCoord);
            }
            lRequest["coordinates"] = lCoordinates;
            lRequest["instructions"] = pInstructions;
            lRequest["language"] = pLanguage;
            lRequest["preference"] = EnumToString.Convert(pPreference);
            mRequest = lRequest.ToString();
        }

        public IEnumerator GetDirection()
        {
            string lUrl = Config.Modules.ORS_Url.Replace("http:", "https:").TrimEnd('/') + "/v2/directions/" + mProfile + "/geojson";
            yield return WebRequestUtils.SendRequest(lUrl, "POST", mRequest, (error, text) =>
            {
                if (error)
                {
                    Debug.LogError("Itinéraire openrouteservice indisponible : " + text);
                    return;
                }
                File.WriteAllText(mFilePath, text);
                Read(text);
            });
        }

        void Read(string pGeoJson)
        {
            JSONNode lFeature = JSON.Parse(pGeoJson)["features"][0];
            Distance = lFeature["properties"]["summary"]["distance"].AsFloat;
            Duration = lFeature["properties"]["summary"]["duration"].AsFloat;
            JSONNode lCoords = lFeature["geometry"]["coordinates"];
            DirectionPath_Lambert93 = Enumerable.Range(0, lCoords.Count)
                .Select(i => Conversion.WGS84ToLambert93(new GPSCoords(lCoords[i][0].AsFloat, lCoords[i][1].AsFloat))).ToList();
        }
    }
}
