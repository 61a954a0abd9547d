/*
 * Holds GTFS routes and derives, for each one, its track geometry, its ordered stops per direction
 * and the stop times that apply on the current day. BuildAllData creates Routes from CSV rows.
 * Once Trips, Shapes, StopTimes and Stops are loaded and indexed, InitAllRoutes calls InitRoute to
 * gather the shape tracks of each route's trips into outward and return lists, then fills the
 * direction-0 stop cache with GetStops. GetStopTimes filters a route's trips through Calendar and
 * CalendarDates against the current local date before it collects the times at a stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class GTFSModule
{
    public class Routes
    {
        public static List<Routes> All = new List<Routes>();
        /// <summary>
        /// Keeps the first route registered for an id; All still holds every duplicate.
        /// </summary>
        public static readonly Dictionary<string, Routes> AllById = new Dictionary<string, Routes>();
        /// <summary>
        /// Filled by InitAllRoutes in sort order, with each id overwritten by the last route seen
        /// for it.
        /// </summary>
        static Dictionary<string, Routes> routeById = new Dictionary<string, Routes>();
        public readonly string Id;
        public readonly string AgencyId;
        public readonly string ShortName;
        public readonly string LongName;
        public readonly string Desc;
        public readonly RouteTypeEnum RouteType;
        public readonly string Url;
        public readonly string StrColor;
        public readonly Color Color;
        public readonly string StrTextColor;
        public readonly Color TextColor;
        public readonly int SortOrder;
        public readonly int ContinuousPickup;
        public readonly int ContinuousDropOff;
        public readonly string NetworkId;

        /// <summary>
        /// Each inner list is one polyline from a shape, in the projected coordinates returned by
        /// Shapes.GetTracks; a shape used by several trips is added once per trip.
        /// </summary>
        public List<List<GPSCoords>> PointsLambert93_outward = new List<List<GPSCoords>>();
        public List<List<GPSCoords>> PointsLambert93_return = new List<List<GPSCoords>>();


        /// <summary>
        /// Stops per direction id (0 or 1); InitRoute creates a key only for directions that have
        /// trips, and GetStops fills the lists lazily.
        /// </summary>
        Dictionary<int, List<Stops>> associated_stops = new Dictionary<int, List<Stops>>();

        /// <summary>
        /// Set when the route had no direction-0 geometry and its return tracks were moved to the
        /// outward list, so requests for direction 0 read direction 1 instead.
        /// </summary>
        bool noOutward;

        public Routes(string id, string agencyId, string shortName, string longName, string desc, RouteTypeEnum routeType, string url, string strColor, Color color, string strTextColor, Color textColor, int sortOrder, int continuousPickup, int continuousDropOff, string networkId)
        {
            Id = id;
            AgencyId = agencyId;
            ShortName = shortName;
            LongName = longName;
            Desc = desc;
            RouteType = routeType;
            Url = url;
            StrColor = strColor;
            Color = color;
            StrTextColor = strTextColor;
            TextColor = textColor;
            SortOrder = sortOrder;
            ContinuousPickup = continuousPickup;
            ContinuousDropOff = continuousDropOff;
            NetworkId = networkId;
            All.Add(this);
            if (!AllById.ContainsKey(id))
            {
                AllById[id] = this;
            }
        }

        public static Routes GetRoute(string id)
        {
            if (AllById.TryGetValue(id, out Routes route))
            {
                return route;
            }
            return null;
        }

        public static IEnumerator InitAllRoutes()
        {
            // Ordered by route_sort_order so duplicate ids are met in that order; OrderBy is
            // stable, so routes with equal sort orders keep their load order.
            List<Routes> sortedAll = All.OrderBy(route => route.SortOrder).ToList();
            float lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
            for (int i = 0; i < sortedAll.Count; i++)
            {
                Routes r = sortedAll[i];
                r.InitRoute();
                if(routeById.ContainsKey(r.Id))
                {
                    Debug.LogWarning("GTFS: « " + r.Id + " » cette route existe en plusieurs exemplaires, seule la première sera utilisée.");
                }
                routeById[r.Id] = r;
                // Fills the direction-0 stop cache during loading, so later JSON building only
                // reads it; this needs StopTimes.InitAllStopTimes to have run first.
                r.GetStops(0);
                if (UnityEngine.Time.realtimeSinceStartup - lastYieldStartTime > GTFSModule.maxYieldDuration)
                {
                    lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
                    yield return null;
                }
            }
            yield return null;
        }

        /// <summary>
        /// Returns the stops served in a direction, without repeated stop ids and in first-seen
        /// order: trips in Trips.All order, then each trip's stop times in stop_times file order.
        /// The list is cached in associated_stops and returned by reference; a direction with no
        /// key gets a new empty list that is not cached.
        /// </summary>
        public List<Stops> GetStops(int direction = 0)
        {
            if (noOutward && direction == 0)
            {
                direction = 1;
            }
            if(!associated_stops.ContainsKey(direction))
            {
                return new List<Stops>();
            }
            // An empty list means not yet computed, so a direction whose trips resolve to no stops
            // is computed again on every call.
            if(associated_stops[direction].Count == 0)
            {
                List<Trips> lTrips = GetAssociatedTrips();
                List<string> stopsIdAlreadySet = new List<string>();
                for (int i = 0; i < lTrips.Count; i++)
                {
                    if (lTrips[i].DirectionId == direction)
                    {
                        List<StopTimes> stopTimes = StopTimes.GetTimes(lTrips[i]);
                        for (int j = 0; j < stopTimes.Count; j++)
                        {
                            Stops currentStop = Stops.GetStop(stopTimes[j].StopId);
                            // Stop ids with no matching Stops row are logged and left out rather
                            // than added as null.
                            if(currentStop != null && !stopsIdAlreadySet.Contains(stopTimes[j].StopId))
                            {
                                stopsIdAlreadySet.Add(stopTimes[j].StopId);
                                associated_stops[direction].Add(currentStop);
                            }
                            else if(currentStop == null)
                            {
                                Debug.LogWarning("no stop with id : " + stopTimes[j].StopId);
                            }
                        }
                        if(stopTimes.Count == 0)
                        {
                            Debug.Log("no stops for trips : " + lTrips[i].Id);
                        }
                    }
                }
            }

            return associated_stops[direction];

        }

        /// <summary>
        /// Direction ids other than 0 and 1 are logged and their shapes are ignored.
        /// </summary>
        void InitRoute()
        {
            List<Trips> lTrips = GetAssociatedTrips();
            for (int i = 0; i < lTrips.Count; i++)
            {
                Dictionary<string, List<GPSCoords>> tracks = Shapes.GetTracks(lTrips[i].ShapeId);
                if (lTrips[i].DirectionId == 0)
                {
                    if(!associated_stops.ContainsKey(0)) associated_stops.Add(0, new List<Stops>());
                    foreach (string key in tracks.Keys)
                    {
                        PointsLambert93_outward.Add(tracks[key]);
                    }
                    
                }
                else if (lTrips[i].DirectionId == 1)
                {
                    if (!associated_stops.ContainsKey(1)) associated_stops.Add(1, new List<Stops>());
                    foreach (string key in tracks.Keys)
                    {
                        PointsLambert93_return.Add(tracks[key]);
                    }

                }
                else
                {
                    Debug.LogWarning("direction not managed : " + lTrips[i].DirectionId);
                }
            }

            // When only return geometry exists, it becomes the outward geometry, so a
            // one-direction route is drawn from PointsLambert93_outward; CreateLineNode then sees
            // no return points and builds no return node.
            if(PointsLambert93_outward.Count == 0)
            {
                PointsLambert93_outward = new List<List<GPSCoords>>(PointsLambert93_return);
                PointsLambert93_return.Clear();
                noOutward = true;
            }
        }

        /// <summary>
        /// Scans every loaded trip on each call; the result is not cached.
        /// </summary>
        public List<Trips> GetAssociatedTrips()
        {
            List<Trips> trips = new List<Trips>();
            for(int i = 0; i < Trips.All.Count; i++)
            {
                if (Trips.All[i].RouteId == Id)
                {
                    trips.Add(Trips.All[i]);
                }
            }

            return trips;
        }

        /// <summary>
        /// A trip counts if its calendar covers the current moment (start no later than now, end
        /// date no earlier than today, and today's weekday flag set), unless a calendar_dates row
        /// for today overrides it. Example: a weekday-only service is off on a Sunday by calendar,
        /// but an exception of type 1 for that Sunday turns it on; an exception of type 2 on a
        /// Tuesday turns it off.
        /// </summary>
        public List<StopTimes> GetStopTimes(Stops stop)
        {
            List<StopTimes> availableStopTimes = new List<StopTimes>();
            List<Trips> trips = GetAssociatedTrips();
            DateTime now = DateTime.Now;

            for (int i = 0; i < trips.Count; i++)
            {
                bool availableCalendar = false;
                Calendar calendar = Calendar.GetService(trips[i].ServiceId);
                if(calendar != null)
                {
                    availableCalendar = calendar.StartDate <= now && now.Date <= calendar.EndDate && calendar.IsAvailable(now.DayOfWeek);
                }
                CalendarDates exception = CalendarDates.GetService(trips[i].ServiceId, now);

                if(exception != null)
                {
                    // Any exception row replaces the calendar result outright, even for a service
                    // that has no calendar row.
                    availableCalendar = (exception.ExceptionType == 1 );
                }

                if(availableCalendar)
                {
                    List<StopTimes> stopTimes = StopTimes.GetTimes(trips[i],stop);
                    for (int j = 0; j < stopTimes.Count; j++)
                    {
                        if (stopTimes[j].StopId == stop.Id)
                        {
                            availableStopTimes.Add(stopTimes[j]);
                        }
                    }
                }
            }

            return availableStopTimes;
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

                // Defaults apply only when the colour column is missing: white route and black
                // text, with matching hex strings kept for the JSON content.
                Color color = Color.white;
                string colorStr = "FFFFFF";
                if (keyValuePairs.ContainsKey("route_color"))
                {
                    colorStr = keyValuePairs["route_color"];
                    ColorUtility.TryParseHtmlString("#" + colorStr, out color);
                }
                Color textColor = Color.black;
                string textColorStr = "000000";
                if (keyValuePairs.ContainsKey("route_text_color"))
                {
                    textColorStr = keyValuePairs["route_text_color"];
                    ColorUtility.TryParseHtmlString("#" + textColorStr, out textColor);
                }

                int sortOrder = 0;
                if(keyValuePairs.TryGetValue("route_sort_order", out string sortOrder_str))
                {
                    int.TryParse(sortOrder_str, out sortOrder); //not manage when we don't have the right value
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

                // route_id, route_short_name, route_long_name and route_type are required and
                // throw if absent. Enum.Parse accepts a number such as "3" (Bus) or a member name,
                // and a number outside the enum is kept as an unnamed value. NetworkId is always
                // empty here.
                _ = new Routes(keyValuePairs["route_id"],
                    keyValuePairs.TryGetValue("agency_id", out string agencyId) ? agencyId : "",
                    keyValuePairs["route_short_name"],
                    keyValuePairs["route_long_name"],
                    keyValuePairs.TryGetValue("route_desc", out string desc) ? desc : "",
                    (RouteTypeEnum)Enum.Parse(typeof(RouteTypeEnum), keyValuePairs["route_type"]),
                    keyValuePairs.TryGetValue("route_url", out string url) ? url : "",
                    colorStr,
                    color,
                    textColorStr,
                    textColor,
                    sortOrder,
                    continuousPickup,
                    continuousDropOff,
                    ""
                    );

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

        public enum RouteTypeEnum
        {
            LightRail = 0,
            Subway = 1,
            Rail = 2,
            Bus = 3,
            Ferry = 4,
            CableTram = 5,
            AerialLift = 6,
            Funicular = 7,
            TrolleyBus = 11,
            Monorail = 12
        }
    }
}
