/*
 * Wraps one openrouteservice directions query. The first constructor only reads a cached GeoJSON
 * file. The second builds the JSON request body, and GetDirection posts it; Request.Post caches
 * the answer and passes it to Read. Read keeps the first feature's distance and duration and
 * converts each route coordinate from WGS84 to Lambert-93. The properties keep their defaults
 * until Read runs.
 */
using System.Collections;
using System.Collections.Generic;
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
            // If the file is missing, nothing is read: Distance and Duration stay 0 and the path
            // stays empty.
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
            // Points are sent as [longitude, latitude] pairs, in the order given.
            lRequest["coordinates"] = Request.Coordinates(pPoints);
            lRequest["instructions"] = pInstructions;
            lRequest["language"] = pLanguage;
            lRequest["preference"] = EnumToString.Convert(pPreference);
            mRequest = lRequest.ToString();
        }

        public IEnumerator GetDirection()
        {
            // Always posts, even when the cache file already exists, and overwrites it on success.
            return Request.Post("/v2/directions/" + mProfile + "/geojson", mRequest, mFilePath, "Itinéraire openrouteservice indisponible : ", Read);
        }

        void Read(string pGeoJson)
        {
            // Only the first feature is used; any further feature in the response is ignored.
            JSONNode lFeature = JSON.Parse(pGeoJson)["features"][0];
            Distance = lFeature["properties"]["summary"]["distance"].AsFloat;
            Duration = lFeature["properties"]["summary"]["duration"].AsFloat;
            JSONNode lCoords = lFeature["geometry"]["coordinates"];
            // Replaces the whole list; each [lon, lat] pair becomes a GPSCoords before conversion.
            DirectionPath_Lambert93 = Enumerable.Range(0, lCoords.Count)
                .Select(i => Conversion.WGS84ToLambert93(new GPSCoords(lCoords[i][0].AsFloat, lCoords[i][1].AsFloat))).ToList();
        }
    }
}
