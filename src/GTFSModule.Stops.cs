/*
 * Loads GTFS stops, indexes them by id and precomputes each stop's Lambert 93 position.
 * BuildAllData creates a Stops object for each row with usable coordinates. InitAllStops runs in
 * Setup after all feeds are loaded and converts every stop's latitude and longitude into
 * LambertCoords, which CreateStopPoints later writes into the generated JSON. Routes.GetStops
 * looks up stop ids from stop times through GetStop.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class GTFSModule
{
    public class Stops
    {
        public static List<Stops> All = new List<Stops>();
        /// <summary>
        /// A later stop with the same id replaces the earlier one here, while All keeps both.
        /// </summary>
        public static readonly Dictionary<string, Stops> AllById = new Dictionary<string, Stops>();
        public readonly string Id;
        public readonly string Code;
        public readonly string Name;
        public readonly string TtsStopName;
        public readonly string Desc;
        public readonly float Lat;
        public readonly float Lon;
        public readonly string ZoneId;
        public readonly string Url;
        public readonly int LocationType;
        public readonly string ParentStation;
        public readonly string Timezone;
        public readonly int WheelchairBoarding;
        public readonly string LevelId;
        public readonly string PlatformCode;
        /// <summary>
        /// Left at its default until InitAllStops runs; it is the only mutable field and the
        /// position CreateStopPoints uses.
        /// </summary>
        public GPSCoords LambertCoords;

        public Stops(string id, string code, string name, string ttsStopName, string desc, float lat, float lon, string zoneId, string url, int locationType, string parentStation, string timezone, int wheelchairBoarding, string levelId, string platformCode)
        {
            Id = id;
            Code = code;
            Name = name;
            TtsStopName = ttsStopName;
            Desc = desc;
            Lat = lat;
            Lon = lon;
            ZoneId = zoneId;
            Url = url;
            LocationType = locationType;
            ParentStation = parentStation;
            Timezone = timezone;
            WheelchairBoarding = wheelchairBoarding;
            LevelId = levelId;
            PlatformCode = platformCode;
            All.Add(this);
            AllById[id] = this;
        }

        /// <summary>
        /// Returns null for an unknown id; Routes.GetStops logs such ids and skips them.
        /// </summary>
        public static Stops GetStop(string id)
        {
            if (AllById.TryGetValue(id, out Stops stop))
            {
                return stop;
            }
            return null;
        }

        /// <summary>
        /// Yields after every single stop, so a feed with N stops takes at least N frames whatever
        /// the time budget; it also reports progress from 0 toward 1 for the loading screen.
        /// </summary>
        public static IEnumerator InitAllStops()
        {
            for (int i = 0; i < All.Count; i++)
            {
                All[i].InitStop();
                LoadingManager.SetSecondCompletion((float)i / All.Count);
                yield return null;
            }
            yield break;
        }

        void InitStop()
        {
            // The constructor is given longitude first, then latitude.
            GPSCoords coords = new GPSCoords(Lon, Lat);
            LambertCoords = Conversion.WGS84ToLambert93(coords);
        }

        public static IEnumerator BuildAllData(List<List<string>> csvTable)
        {
            List<string> labels = csvTable[0];
            float lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
            for (int i = 1; i < csvTable.Count; i++)
            {
                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                for (int j = 0; j < labels.Count; j++)
                {
                    string label = labels[j];
                    string value = csvTable[i][j];
                    keyValuePairs[label] = value;
                }
                // Rows with an unparseable latitude or longitude are dropped with a warning, so
                // they never reach All or AllById, and any stop time pointing at them resolves to
                // null.
                float lat = 0;
                if (!float.TryParse(keyValuePairs["stop_lat"], NumberStyles.Any, CultureInfo.InvariantCulture, out lat))
                {
                    UnityEngine.Debug.LogWarning("Valeur non interprétable en 'float' pour 'stop_lat'. Abandon de ce point de Stop.");
                    continue;
                }
                float lon = 0;
                if (!float.TryParse(keyValuePairs["stop_lon"], NumberStyles.Any, CultureInfo.InvariantCulture, out lon))
                {
                    UnityEngine.Debug.LogWarning("Valeur non interprétable en 'float' pour 'stop_lon'. Abandon de ce point de Stop.");
                    continue;
                }
                // location_type and wheelchair_boarding default to 0 when absent or unparseable.
                int locationType = 0;
                if (keyValuePairs.TryGetValue("location_type", out string locationType_str))
                {
                    int.TryParse(locationType_str, out locationType);
                }
                int wheelchairBoarding = 0;
                if (keyValuePairs.TryGetValue("wheelchair_boarding", out string wheelchairBoarding_str))
                {
                    int.TryParse(wheelchairBoarding_str, out wheelchairBoarding);
                }

                // stop_id is the only required column here; every other text field falls back to
                // an empty string, including stop_name, which becomes the stop's name in the menu
                // JSON.
                _ = new Stops(keyValuePairs["stop_id"],
                        keyValuePairs.TryGetValue("stop_code", out string code) ? code : "",
                        keyValuePairs.TryGetValue("stop_name", out string name) ? name : "",
                        keyValuePairs.TryGetValue("tts_stop_name", out string ttsStopName) ? ttsStopName : "",
                        keyValuePairs.TryGetValue("stop_desc", out string desc) ? desc : "",
                        lat,
                        lon,
                        keyValuePairs.TryGetValue("zone_id", out string zoneId) ? zoneId : "",
                        keyValuePairs.TryGetValue("stop_url", out string url) ? url : "",
                        locationType,
                        keyValuePairs.TryGetValue("parent_station", out string parentStation) ? parentStation : "",
                        keyValuePairs.TryGetValue("stop_timezone", out string timezone) ? timezone : "",
                        wheelchairBoarding,
                        keyValuePairs.TryGetValue("level_id", out string levelId) ? levelId : "",
                        keyValuePairs.TryGetValue("platform_code", out string platformCode) ? platformCode : ""
                    );

                // Same real-time budget as the other builders: yield once more than
                // maxYieldDuration seconds have passed since the last yield.
                if (UnityEngine.Time.realtimeSinceStartup - lastYieldStartTime > GTFSModule.maxYieldDuration)
                {
                    lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
                    yield return null;
                }
            }
            yield return null;
        }

        public static IEnumerator BuildAllDataFromFile(string csvFilePath)
        {
            List<List<string>> csvTable = SimpleCSV.ParseFile(csvFilePath, GTFSModule.csvSeparator);
            yield return BuildAllData(csvTable);
        }
    }
}
