/*
 * Runs the transit modules inside the app on content each test serves through Served, then checks
 * the resulting URLs, the text dump of the UI and module data. The line test writes a GTFS archive
 * to a temporary zip and points the module at it by file URL. The station test reads a JSON
 * station list and its projected map places. The availability test adds a feed file only after
 * start. TransitRun serves a folder of stop times relative to the clock, plus an open/closed feed;
 * two tests reuse it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

// Transit data through the Valvovo app as the start example runs it: GTFS lines and stops, Citiz stations, the next
// departures of InstantSystem and the open/closed feed, on contents the tests serve.
public class TransitTests
{
    /// <summary>
    /// Today's date in the yyyyMMdd form that calendar_dates.txt uses; it is computed once when the
    /// class loads.
    /// </summary>
    static readonly string Today = DateTime.Today.ToString("yyyyMMdd");

    /// <summary>
    /// Builds a flux JSON whose menu holds one home node, labelled Accueil, with the given nodes
    /// string as its children.
    /// </summary>
    static string Flux(string pChildren)
    {
        return "{ \"menu\": [" + Served.Node("home", "Accueil", "", "", "", pChildren) + "] }";
    }

    // A calendar.txt row: the service runs on today's weekday only, or on no weekday.
    static string Calendar(string pService, bool pToday)
    {
        // DayOfWeek counts from Sunday = 0, but calendar.txt columns start on Monday; adding 6
        // modulo 7 shifts the index, e.g. Sunday 0 becomes 6 and Monday 1 becomes 0.
        int lToday = ((int)DateTime.Today.DayOfWeek + 6) % 7;
        // The date range runs from yesterday to 30 days ahead, so both today and tomorrow fall
        // inside it, and only the weekday flags and calendar_dates exceptions decide which service
        // runs.
        return pService + "," + string.Join(",", Enumerable.Range(0, 7).Select(d => pToday && d == lToday ? "1" : "0"))
            + "," + DateTime.Today.AddDays(-1).ToString("yyyyMMdd") + "," + DateTime.Today.AddDays(30).ToString("yyyyMMdd");
    }

    /// <summary>
    /// Builds a one-line GTFS feed, opens its line from the Transports list, then selects the Gare
    /// stop and checks which of today's departures its timetable lists.
    /// </summary>
    [Fact]
    public void AGTFSLineShowsItsStopsAndTodaysTimetable()
    {
        // A GUID in the file name gives each run its own zip in the temp folder.
        string lZip = Path.Combine(Path.GetTempPath(), "kiosk-gtfs-" + Guid.NewGuid().ToString("N") + ".zip");
        // Only T1 (07:05) and T2 (08:10) should leave Gare today in direction 0: T3 belongs to a
        // service removed today (exception_type 2), T4 to one added only tomorrow, and T5 runs the
        // other way.
        var lGtfs = new Dictionary<string, string>
        {
            // One agency, without the optional agency_id.
            { "agency.txt", "agency_name,agency_url,agency_timezone\nTAG,https://127.0.0.1:5443/,Europe/Paris\n" },
            { "stops.txt", "stop_id,stop_name,stop_lat,stop_lon\nGARE,Gare,45.185415,5.867374\nLAC,Le Lac,45.194871,5.885063\n" },
            { "routes.txt", "route_id,route_short_name,route_long_name,route_type,route_color\nL1,1,Gare - Lac,3,005E8C\n" },
            { "shapes.txt", "shape_id,shape_pt_lat,shape_pt_lon,shape_pt_sequence\nS1,45.185415,5.867374,1\nS1,45.194871,5.885063,2\nS2,45.194871,5.885063,1\nS2,45.185415,5.867374,2\n" },
            // RUNS runs today by its weekday, ADDED is added today, REMOVED removed today, LATER added tomorrow only.
            { "calendar.txt", "service_id,monday,tuesday,wednesday,thursday,friday,saturday,sunday,start_date,end_date\n"
                + Calendar("RUNS", true) + "\n" + Calendar("ADDED", false) + "\n" + Calendar("REMOVED", true) + "\n" + Calendar("LATER", false) + "\n" },
            { "calendar_dates.txt", "service_id,date,exception_type\nADDED," + Today + ",1\nREMOVED," + Today + ",2\nLATER,"
                + DateTime.Today.AddDays(1).ToString("yyyyMMdd") + ",1\n" },
            { "trips.txt", "route_id,service_id,trip_id,trip_headsign,direction_id,shape_id\nL1,RUNS,T1,Le Lac,0,S1\nL1,ADDED,T2,Le Lac,0,S1\n"
                + "L1,REMOVED,T3,Le Lac,0,S1\nL1,LATER,T4,Le Lac,0,S1\nL1,RUNS,T5,Gare,1,S2\n" },
            { "stop_times.txt", "trip_id,arrival_time,departure_time,stop_id,stop_sequence\nT1,07:05:00,07:05:00,GARE,1\nT1,07:20:00,07:20:00,LAC,2\n"
                + "T2,08:10:00,08:10:00,GARE,1\nT3,09:15:00,09:15:00,GARE,1\nT4,10:20:00,10:20:00,GARE,1\nT5,17:00:00,17:00:00,LAC,1\nT5,17:15:00,17:15:00,GARE,2\n" }
        };
        // The archive must be disposed before the app reads it, because the zip's central
        // directory is written on close.
        using (ZipArchive lArchive = ZipFile.Open(lZip, ZipArchiveMode.Create))
        {
            foreach (KeyValuePair<string, string> lFile in lGtfs)
            {
                // Disposing each writer flushes the text into its entry before the next entry is
                // created.
                using (StreamWriter lWriter = new StreamWriter(lArchive.CreateEntry(lFile.Key).Open()))
                {
                    lWriter.Write(lFile.Value);
                }
            }
        }
        string lModules = "\"gtfs\": { \"url\": \"file://" + lZip + "\", \"routes_id\": [\"L1\"], \"lineBhv\": { \"main\": \"FicheTransport_Mobility_Valvovo\", "
            + "\"menu_item\": \"VtkFicheItem\", \"breadcrumb\": \"NoBreadcrumb\" } }";
        // The Transports list node carries the gtfs module, so the line becomes one of its
        // children.
        string lFlux = Flux(Served.Node("transports", "Transports", "VtkFicheList", "VtkImageMenuItem", "", "", lModules));
        // The finally block deletes the temporary zip even when an assertion fails.
        try
        {
            using (Served k = new Served(new Dictionary<string, string>
            {
                { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[ { \"ref\": \"L1\", \"Track_lineCount\": \"1\" } ]" }
            }))
            {
                k.Click("Transports");
                // The line's item shows route_long_name, while its URL below uses the route_id.
                k.Click("Gare - Lac");
                Assert.Equal("/home/transports/L1", k.Url);
                string lShow = k.Show;
                Assert.Contains("\"Gare\"", lShow);
                Assert.Contains("\"Le Lac\"", lShow);
                // The return line is the direction switch, not a stop.
                Assert.Equal(2, lShow.Split("FicheTransport_Mobility_Stop(Clone)").Length - 1);
                Assert.Contains("SwitchDirection [button]", lShow);

                // The stop chosen on the line (its map popup's navigation selects it) unfolds its timetable of today.
                UnityEngine.Object.FindObjectOfType<FicheTransport_Mobility_Valvovo>().Select(DataManager.GetInstance().GetNode("/home/transports/L1/L1-GARE"));
                // Ten frames let the selection unfold its timetable before the UI is dumped again.
                EngineLoop.RunFrames(10);
                lShow = k.Show;
                // Departures are grouped by hour: "7h" with minute "05" comes from T1 and "8h"
                // from the added T2.
                Assert.Contains("\"7h\"", lShow);
                Assert.Contains("\"05\"", lShow);
                Assert.Contains("\"8h\"", lShow);
                // "9h" is missing because T3's service is removed today, and "10h" because T4's
                // service runs only tomorrow.
                Assert.DoesNotContain("\"9h\"", lShow);
                Assert.DoesNotContain("\"10h\"", lShow);
                Assert.Empty(k.Run.Errors);
            }
        }
        finally
        {
            File.Delete(lZip);
        }
    }

    /// <summary>
    /// A station from the stations feed becomes a node under the list, named after the station,
    /// showing its remark and placed on the map in projected coordinates.
    /// </summary>
    [Fact]
    public void CitizStationsBecomeNodesAtTheirLambertPlaces()
    {
        // The module reads stations from url_stations, and childBhv gives each station node its
        // behaviours.
        string lModules = "\"citiz\": { \"url_stations\": \"https://127.0.0.1:5443/citiz.json\", \"childBhv\": { \"main\": \"VtkFicheService\", "
            + "\"menu_item\": \"VtkFicheItem\", \"breadcrumb\": \"NoBreadcrumb\", \"style\": \"default\" } }";
        string lFlux = Flux(Served.Node("citiz", "Autopartage", "VtkFicheList", "VtkImageMenuItem", "", "", lModules));
        using (Served k = new Served(new Dictionary<string, string>
        {
            { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[]" },
            { "citiz.json", "[ { \"stationId\": 101, \"name\": \"Valvovo Gare\", \"city\": \"Valvovo\", \"externalRemark\": \"Parking de la gare\", "
                + "\"gpsLatitude\": 45.185415, \"gpsLongitude\": 5.867374 } ]" }
        }))
        {
            k.Click("Autopartage");
            k.Click("Valvovo Gare");
            // externalRemark is the station's shown text.
            Assert.Contains("\"Parking de la gare\"", k.Show);
            // Lambert-93 of 45.185415 N, 5.867374 E: (925150, 6458100).
            GPSCoords lPlace = DataManager.GetInstance().GetNode("/home/citiz/Valvovo Gare").MapObject.GPSCoord;
            // A tolerance of ±2 allows for rounding in the projection.
            Assert.InRange(lPlace.longitude, 925148, 925152);
            Assert.InRange(lPlace.latitude, 6458098, 6458102);
        }
    }

    // An availability feed that the server lacks at the start is read at the hourly refresh.
    [Fact]
    public void AnAvailabilityFeedMissingAtTheStartIsReadAtTheNextRefresh()
    {
        // The home node names a dispos feed URL, but the served content below has no dispos.json.
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "", "", "", Served.Node("lac", "Le lac", "", "", "", ""), "\"dispos\": [\"https://127.0.0.1:5443/dispos.json\"]") + "] }";
        using (Served k = new Served(new Dictionary<string, string> { { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[]" } }))
        {
            // GetModule returns false when the app has no module of that type.
            Assert.True(BaseApplication.GetModule(out AvailabilityModule lModule));
            DataNode lLake = DataManager.GetInstance().GetNode("/home/lac");
            // The feed is written into the served folder only after start-up, so only a later
            // fetch can find it.
            File.WriteAllText(Path.Combine(k.Content, "dispos.json"), "{ \"data\": { \"createdAt\": \"2030-01-01T00:00:00\", \"dispos\": { \"/home/lac\": { \"2030-01-01\": \"Open\" } } } }");
            // Nothing is known yet for the lake: the first fetch found no file.
            Assert.Null(lModule.GetAvailablity(lLake));
            // 3600 × 60 = 216000 frames, which is an hour at 60 frames per second.
            EngineLoop.RunFrames(3600 * 60);
            // Served.Wait polls until the refreshed feed has been read.
            Assert.True(Served.Wait(() => lModule.GetAvailablity(lLake) != null));
            Assert.Empty(k.Run.Errors);
        }
    }

    // The kiosk (config coord 925000, 6458000) has the stop PRES 180 m away and LOIN 2 km away; the server stand-in
    // gives the stop times of its GTFS folder in the file's order.
    sealed class TransitRun : Served
    {
        public TransitRun() : base(Content())
        {
        }

        /// <summary>
        /// Formats now plus an offset as HH:mm:00, dropping seconds; e.g. 14:37 + 30 is 907
        /// minutes, giving "15:07:00". Near midnight the hour passes 23, as in "24:05:00", which is
        /// how GTFS writes times after midnight.
        /// </summary>
        static string Time(int pMinutesFromNow)
        {
            int lMinutes = (int)DateTime.Now.TimeOfDay.TotalMinutes + pMinutesFromNow;
            return (lMinutes / 60).ToString("00") + ":" + (lMinutes % 60).ToString("00") + ":00";
        }

        /// <summary>
        /// Stop times are listed in the order T1 +30, T2 +10, T3 +20, not in time order, so a
        /// module that does not sort would fail the departures test.
        /// </summary>
        static Dictionary<string, string> Content()
        {
            string lFlux = Flux("");
            return new Dictionary<string, string>
            {
                { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[]" },
                // The open/closed feed, with and without blanks after its commas and colons.
                { "openclose.json", "{\"lac\":\"ouvert\", \"cascade\": \"ferme\", \"refuge\" : \"en prevision\"}" },
                { "instantsystem/stops.txt", "stop_id,stop_name,stop_lat,stop_lon\nPRES,Gare,45.185415,5.867374\nLOIN,Le Lac,45.194871,5.885063\n" },
                { "instantsystem/routes.txt", "route_id,route_short_name,route_long_name,route_type,route_color,route_text_color\nL1,1,Gare - Lac,3,005E8C,FFFFFF\n" },
                { "instantsystem/trips.txt", "route_id,service_id,trip_id,trip_headsign\nL1,S,T1,Le Lac\nL1,S,T2,Le Lac\nL1,S,T3,Col\n" },
                { "instantsystem/stop_times.txt", "trip_id,arrival_time,departure_time,stop_id,stop_sequence\nT1," + Time(30) + "," + Time(30) + ",PRES,1\n"
                    + "T2," + Time(10) + "," + Time(10) + ",PRES,1\nT3," + Time(20) + "," + Time(20) + ",PRES,1\nT1," + Time(40) + "," + Time(40) + ",LOIN,2\n" }
            };
        }
    }

    /// <summary>
    /// Asks the departures module for the stops near the kiosk and checks that the Le Lac
    /// departures at the near stop are grouped and sorted.
    /// </summary>
    [Fact]
    public void TheDeparturesOfTheNearStopComeInTimeOrder()
    {
        using (TransitRun k = new TransitRun())
        {
            Assert.True(BaseApplication.GetModule(out InstantSystemModule lModule));
            List<InstantSystemModule.DepartureInfos> lDepartures = null;
            // The coroutine returns its result through the callback, so the test waits until the
            // list is set.
            lModule.StartCoroutine(lModule.GetDeparturesInfos(null, d => lDepartures = d));
            Assert.True(Served.Wait(() => lDepartures != null));

            // Only PRES, named Gare, is near enough; LOIN, 2 km away, is left out.
            InstantSystemModule.DepartureInfos lStop = Assert.Single(lDepartures);
            Assert.Equal("Gare", lStop.StopName);
            // The two entries are one per line and headsign: Le Lac (T1, T2) and Col (T3).
            Assert.Equal(2, lStop.departureByLine.Count);
            KeyValuePair<InstantSystemModule.DepartureInfos.LineDir, List<DateTime>> lToLake = lStop.departureByLine.Single(d => d.Key.directionDisplay == "Le Lac");
            Assert.Equal("1", lToLake.Key.LineNumber);
            // route_color 005E8C gives 0x5E = 94 and 0x8C = 140 in the green and blue channels.
            Assert.Equal(new Color(0, 94 / 255f, 140 / 255f), lToLake.Key.lineColor);
            Assert.Equal(2, lToLake.Value.Count);
            Assert.True(lToLake.Value[0] < lToLake.Value[1]);
            // T2 is set 10 minutes ahead with the seconds dropped, so it is 9 to 10 minutes away
            // when written and a little less by the time this runs, hence the range 8 to 10.
            Assert.InRange((lToLake.Value[0] - DateTime.Now).TotalMinutes, 8, 10);
        }
    }

    /// <summary>
    /// The open/closed feed maps "ouvert" to OPEN, "ferme" to CLOSE and "en prevision" to SOON, and
    /// a key missing from the feed gives false.
    /// </summary>
    [Fact]
    public void TheOpenClosedFeedMarksItemsOpenAndClosed()
    {
        using (TransitRun k = new TransitRun())
        {
            Assert.True(BaseApplication.GetModule(out OpenCloseModule lModule));
            // The feed is fetched asynchronously, so the test waits for its first key before
            // checking AreDataAvailable.
            Assert.True(Served.Wait(() => lModule.GetInfoIfExists("lac", out _)));
            Assert.True(lModule.AreDataAvailable);
            Assert.True(lModule.GetInfoIfExists("lac", out OpenCloseModule.OpenState lState));
            Assert.Equal(OpenCloseModule.OpenState.OPEN, lState);
            Assert.True(lModule.GetInfoIfExists("cascade", out lState));
            Assert.Equal(OpenCloseModule.OpenState.CLOSE, lState);
            Assert.True(lModule.GetInfoIfExists("refuge", out lState));
            Assert.Equal(OpenCloseModule.OpenState.SOON, lState);
            Assert.False(lModule.GetInfoIfExists("inconnu", out _));
        }
    }
}
