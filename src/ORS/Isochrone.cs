/*
 * Wraps one openrouteservice isochrone query. The constructor builds the request body from
 * locations, ranges and range type. GetIsochrones either reads the cache file or posts the body
 * through Request.Post, which writes the answer to the cache and calls Read. Read fills
 * IsoZonesLambert93 keyed by each feature's value, each zone being a list of rings of Lambert-93
 * points. The dictionary stays empty until the coroutine ends, and also if the request fails.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace ORS
{
    // Les zones atteintes autour d'un point WGS84 en des distances (m) ou des temps (s) donnés,
    // par openrouteservice, gardées dans un fichier de cache
    public class Isochrone
    {
        /// <summary>
        /// Holds the same list object the caller passed in.
        /// </summary>
        public List<int> range;
        // Par valeur de range : les anneaux de la zone en Lambert-93
        public Dictionary<int, List<List<Vector2>>> IsoZonesLambert93 = new Dictionary<int, List<List<Vector2>>>();

        string mFilePath;
        string mProfile;
        string mRequest;

        public Isochrone(string pFilePath, TransportProfile pProfile, List<Vector2> pLocations, List<int> pRanges, IsochroneRangeType pRangeType)
        {
            mFilePath = pFilePath;
            mProfile = EnumToString.Convert(pProfile);
            range = pRanges;
            JSONObject lRequest = new JSONObject();
            JSONArray lRanges = new JSONArray();
            // Ranges are sent as plain numbers, in metres or seconds according to pRangeType.
            pRanges.ForEach(r => lRanges.Add(r));
            lRequest["locations"] = Request.Coordinates(pLocations);
            lRequest["range"] = lRanges;
            lRequest["range_type"] = EnumToString.Convert(pRangeType);
            mRequest = lRequest.ToString();
        }

        public IEnumerator GetIsochrones()
        {
            // A cache hit skips the network entirely; the file's contents are not compared with
            // this request.
            if (File.Exists(mFilePath))
            {
                Read(File.ReadAllText(mFilePath));
                yield break;
            }
            yield return Request.Post("/v2/isochrones/" + mProfile, mRequest, mFilePath, "Isochrones openrouteservice indisponibles : ", Read);
        }

        void Read(string pGeoJson)
        {
            JSONNode lFeatures = JSON.Parse(pGeoJson)["features"];
            for (int i = 0; i < lFeatures.Count; i++)
            {
                // GeoJSON Polygon coordinates: ring 0 is the outer boundary, and any further rings
                // are holes.
                JSONNode lRings = lFeatures[i]["geometry"]["coordinates"];
                List<List<Vector2>> lZone = new List<List<Vector2>>();
                for (int r = 0; r < lRings.Count; r++)
                {
                    List<Vector2> lRing = new List<Vector2>();
                    for (int p = 0; p < lRings[r].Count; p++)
                    {
                        GPSCoords lL93 = Conversion.WGS84ToLambert93(new GPSCoords(lRings[r][p][0].AsFloat, lRings[r][p][1].AsFloat));
                        // The converted longitude field goes to x and the latitude field to y.
                        lRing.Add(new Vector2(lL93.longitude, lL93.latitude));
                    }
                    lZone.Add(lRing);
                }
                // Keyed by the range value in the feature's properties; a repeated value, for
                // example from several locations, replaces the earlier zone.
                IsoZonesLambert93[lFeatures[i]["properties"]["value"].AsInt] = lZone;
            }
        }
    }
}
