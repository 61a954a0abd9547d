/*
 * Loads GTFS stop_times rows and indexes them by trip and by trip-and-stop pair. BuildAllData
 * creates one StopTimes per row in All. InitAllStopTimes must then run once to fill the two
 * dictionaries, because GetTimes only reads them and returns an empty list for any key not
 * indexed. Routes uses GetTimes(trip) to list a route's stops and GetTimes(trip, stop) for the
 * timetable at one stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class GTFSModule
{
    public class StopTimes
    {
        public static List<StopTimes> All = new List<StopTimes>();
        /// <summary>
        /// Maps a trip id to that trip's stop times in All order, which is file order rather than
        /// stop_sequence order.
        /// </summary>
        static Dictionary<string, List<StopTimes>> AllStopTimesByTrip = new Dictionary<string, List<StopTimes>>();
        /// <summary>
        /// Keyed by trip id, an underscore and stop id; a trip that serves a stop twice has two
        /// entries under one key.
        /// </summary>
        static Dictionary<string, List<StopTimes>> AllStopTimesByTrip_Stop = new Dictionary<string, List<StopTimes>>();
        public readonly string TripId;
        /// <summary>
        /// Kept as raw text, for example "25:10:00"; CreateTimetables splits it later, and hours of
        /// 24 or more stand for times after midnight.
        /// </summary>
        public readonly string ArrivalTime;
        public readonly string DepartureTime;
        public readonly string StopId;
        public readonly int StopSequence;
        public readonly string StopHeadsign;
        public readonly int PickupType;
        public readonly int DropOffType;
        public readonly int ContinuousPickup;
        public readonly int ContinuousDropOff;
        /// <summary>
        /// -1 when the column is absent, and 0 when it is present but unparseable.
        /// </summary>
        public readonly float ShapeDistTraveled;
        public readonly int Timepoint;


        public StopTimes(string tripId, string arrivalTime, string departureTime, string stopId, int stopSequence, string stopHeadsign, int pickupType, int dropOffType, int continuousPickup, int continuousDropOff, float shapeDistTraveled, int timepoint)
        {
            TripId = tripId;
            ArrivalTime = arrivalTime;
            DepartureTime = departureTime;
            StopId = stopId;
            StopSequence = stopSequence;
            StopHeadsign = stopHeadsign;
            PickupType = pickupType;
            DropOffType = dropOffType;
            ContinuousPickup = continuousPickup;
            ContinuousDropOff = continuousDropOff;
            ShapeDistTraveled = shapeDistTraveled;
            Timepoint = timepoint;

            All.Add(this);
        }

        /// <summary>
        /// Returns the index's own list when the key exists, so callers share it; otherwise returns
        /// a new empty list.
        /// </summary>
        public static List<StopTimes> GetTimes(Trips trip, Stops stop)
        {
            string keyValue = trip.Id + "_" + stop.Id;
            if(AllStopTimesByTrip_Stop.ContainsKey(keyValue))
            {
                return AllStopTimesByTrip_Stop[keyValue];
            }
            else
            {
                return new List<StopTimes>();
            }
            
        }
        public static List<StopTimes> GetTimes(Trips trip)
        {
            if(AllStopTimesByTrip.ContainsKey(trip.Id))
            {
                return AllStopTimesByTrip[trip.Id];
            }
            else
            {
                return new List<StopTimes>();
            }
        }

        /// <summary>
        /// Each call appends every row of All to the indexes; Setup calls it once, after every feed
        /// has loaded.
        /// </summary>
        public static IEnumerator InitAllStopTimes()
        {
            float lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
            for (int i = 0; i < All.Count; i++)
            {
                string tripId = All[i].TripId;
                string stopId = All[i].StopId;
                string keyValue = tripId + "_" + stopId;
                if(!AllStopTimesByTrip_Stop.ContainsKey(keyValue))
                {
                    AllStopTimesByTrip_Stop.Add(keyValue, new List<StopTimes>());
                }
                if(!AllStopTimesByTrip.ContainsKey(tripId))
                {
                    AllStopTimesByTrip.Add(tripId, new List<StopTimes>());
                }
                AllStopTimesByTrip_Stop[keyValue].Add(All[i]);
                AllStopTimesByTrip[tripId].Add(All[i]);

                // Reports progress as i / All.Count, from 0 toward but never reaching 1; with 4
                // rows it reports 0, 0.25, 0.5 and 0.75.
                LoadingManager.SetSecondCompletion((float)i / All.Count);

                if (UnityEngine.Time.realtimeSinceStartup - lastYieldStartTime > GTFSModule.maxYieldDuration)
                {
                    lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
                    yield return null;
                }
            }
            yield return null;
        }

        public static IEnumerator BuildAllData(List<List<string>> csvTable)
        {
            List<string> labels = csvTable[0];
            for (int i = 1; i < csvTable.Count; i++)
            {
                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                for (int j = 0; j < labels.Count; j++)
                {
                    string label = labels[j];
                    string value = csvTable[i][j];
                    keyValuePairs[label] = value;
                }

                int stopSequence = 0;
                // A non-integer stop_sequence is logged, but the row is still kept, with sequence
                // 0.
                if (!int.TryParse(keyValuePairs["stop_sequence"], out stopSequence))
                {
                    UnityEngine.Debug.LogWarning("Valeur non interprétable en 'int' pour 'stop_sequence'. Utilisation de la valeur 0 (aller) par défaut");
                }

                // arrival_time and departure_time are required columns; an empty cell is kept as
                // an empty string, which CreateTimetables skips.
                string arrivalTime = keyValuePairs["arrival_time"];
                string departureTime = keyValuePairs["departure_time"];

                // Optional integer columns default to 0 when absent, and TryParse also leaves 0
                // when the value is unparseable.
                int pickupType = 0;
                if(keyValuePairs.TryGetValue("pickup_type", out string pickupType_str))
                {
                    int.TryParse(pickupType_str, out pickupType);
                }
                int dropOffType = 0;
                if (keyValuePairs.TryGetValue("drop_off_type", out string dropOffType_str))
                {
                    int.TryParse(dropOffType_str, out dropOffType);
                }
                int continuousPickup = 0;
                if (keyValuePairs.TryGetValue("continuous_pickup", out string continuousPickup_str))
                {
                    int.TryParse(continuousPickup_str, out continuousPickup);
                }
                int continuousDropOff = 0;
                if (keyValuePairs.TryGetValue("continuous_drop_off", out string continuousDropOff_str))
                {
                    int.TryParse(continuousDropOff_str, out continuousDropOff);
                }
                float shapeDistTraveled = -1f;
                if (keyValuePairs.TryGetValue("shape_dist_traveled", out string shapeDistTraveled_str))
                {
                    float.TryParse(shapeDistTraveled_str, NumberStyles.Any, CultureInfo.InvariantCulture, out shapeDistTraveled);
                }
                int timepoint = 0;
                if (keyValuePairs.TryGetValue("timepoint", out string timepoint_str))
                {
                    int.TryParse(timepoint_str, out timepoint);
                }

                _ = new StopTimes(keyValuePairs["trip_id"],
                    arrivalTime,
                    departureTime,
                    keyValuePairs["stop_id"],
                    stopSequence,
                    keyValuePairs.TryGetValue("stop_headsign", out string stopHeadsign) ? stopHeadsign : "",
                    pickupType,
                    dropOffType,
                    continuousPickup,
                    continuousDropOff,
                    shapeDistTraveled,
                    timepoint
                    );

                // Yields by row count instead of elapsed time: one frame every maxDataPerLoop
                // rows. With 2000, a file of 5000 data rows yields after rows 2000 and 4000 and
                // once more at the end.
                if(i % GTFSModule.maxDataPerLoop == 0)
                    yield return null;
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
