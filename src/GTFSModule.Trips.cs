using System.Collections;
using System.Collections.Generic;

public partial class GTFSModule
{
    /// <summary>
    /// One row of trips, registered only in All. No lookup by id exists here.
    /// </summary>
    public class Trips
    {
        public static List<Trips> All = new List<Trips>();
        public readonly string RouteId;
        public readonly string ServiceId;
        public readonly string Id;
        public readonly string Headsign;
        public readonly string TripShortName;
        public readonly int DirectionId;
        public readonly string BlockId;
        public readonly string ShapeId;
        public readonly int WheelchairAccessible;
        public readonly int BikesAllowed;


        public Trips(string routeId, string serviceId, string id, string headsign, string tripShortName, int directionId, string blockId, string shapeId, int wheelchairAccessible, int bikesAllowed)
        {
            RouteId = routeId;
            ServiceId = serviceId;
            Id = id;
            Headsign = headsign;
            TripShortName = tripShortName;
            DirectionId = directionId;
            BlockId = blockId;
            ShapeId = shapeId;
            WheelchairAccessible = wheelchairAccessible;
            BikesAllowed = bikesAllowed;
            All.Add(this);
        }

        /// <summary>
        /// Row 0 holds the labels, and every later row is kept. direction_id, wheelchair_accessible
        /// and bikes_allowed fall back to 0; only an unreadable value logs a warning, while a
        /// missing column stays silent.
        /// </summary>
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

                int directionId = 0;
                if (keyValuePairs.ContainsKey("direction_id"))
                {
                    if (!int.TryParse(keyValuePairs["direction_id"], out directionId))
                    {
                        UnityEngine.Debug.LogWarning("Valeur non interprétable en 'int' pour 'direction_id'. Utilisation de la valeur 0 (aller) par défaut");
                    }
                }
                int wheelchairAccessible = 0;
                if (keyValuePairs.ContainsKey("wheelchair_accessible"))
                {
                    if(!int.TryParse(keyValuePairs["wheelchair_accessible"], out wheelchairAccessible))
                    {
                        UnityEngine.Debug.LogWarning("Valeur non interprétable en 'int' pour 'wheelchair_accessible'." + keyValuePairs["wheelchair_accessible"] + " Utilisation de la valeur 0 (NC) par défaut");
                    }
                }
                int bikesAllowed = 0;
                if (keyValuePairs.ContainsKey("bikes_allowed"))
                {
                    if (!int.TryParse(keyValuePairs["bikes_allowed"], out bikesAllowed))
                    {
                        UnityEngine.Debug.LogWarning("Valeur non interprétable en 'int' pour 'bikes_allowed'. Utilisation de la valeur 0 (NC) par défaut");
                    }
                }

                // route_id, service_id and trip_id are required. Optional text gives "", so a
                // ShapeId of "" means the row named no shape.
                _ = new Trips(keyValuePairs["route_id"],
                        keyValuePairs["service_id"],
                        keyValuePairs["trip_id"],
                        keyValuePairs.TryGetValue("trip_headsign", out string headSign) ? headSign : "",
                        keyValuePairs.TryGetValue("trip_short_name", out string tripShortName) ? tripShortName : "",
                        directionId,
                        keyValuePairs.TryGetValue("block_id", out string blockId) ? blockId : "",
                        keyValuePairs.TryGetValue("shape_id", out string shapeId) ? shapeId : "",
                        wheelchairAccessible,
                        bikesAllowed
                    );

                // Yields only after maxYieldDuration has elapsed since the last pause.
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
