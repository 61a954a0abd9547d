/*
 * Checks the routing features on served content. In the Valvovo app, JourneyModule and
 * IsochroneModule are called directly through coroutines. In the Jalrobex and Brirelio apps, the
 * itinerary screens are driven by clicks. PointNode places a service fiche at a known Point, so
 * the distances and durations that come back can be checked against numbers worked from the
 * coordinates. Results arrive over several frames, so each test polls with Served.Wait before
 * reading them.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Journeys and isochrones from the kiosk, through openrouteservice as the server stand-in answers it; itineraries
// through InstantSystem in the Jalrobex mobility menu.
public class ItineraryTests
{
    /// <summary>
    /// Builds a service fiche with a Point geometry in its world behaviour and empty content,
    /// modules and menu. Later tests swap the template names with Replace to reuse it in other
    /// apps.
    /// </summary>
    static string PointNode(string pId, string pName, float pX, float pY)
    {
        return "{ \"id\": \"" + pId + "\", \"name\": \"" + pName + "\", \"behaviour\": { \"main\": \"VtkFicheService\", \"menu_item\": \"VtkFicheItem\", \"style\": \"default\", "
            + "\"world\": { \"geometry\": { \"type\": \"Point\", \"coordinates\": [" + pX + ", " + pY + "] } } }, \"content\": { }, \"modules\": { }, \"menu\": [] }";
    }

    [Fact]
    public void AJourneyToAPointIsATrackFromTheKioskAndIsochronesAreZonesByRange()
    {
        // The kiosk stands at (925000, 6458000); the lake 1414 m away, the office 150 m away.
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "", "", "", PointNode("lac", "Le lac", 926000, 6459000) + "," + PointNode("office", "L'office", 925150, 6458000)) + "] }";
        using (Served k = new Served(new Dictionary<string, string> { { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[ { \"ref\": \"JourneyModule\", \"Track_lineCount\": \"1\" } ]" } },
            "ValvovoApp", "{ \"JourneyModule\": true, \"IsochroneModule\": true }"))
        {
            DataNode lLake = DataManager.GetInstance().GetNode("/home/lac");
            Assert.True(BaseApplication.GetModule(out JourneyModule lJourneys));
            JourneyModule.Journey? lJourney = null;
            // The callback stores the result. Because Journey is a struct, the nullable lJourney
            // turning non-null is what shows the request finished.
            k.Run.App.StartCoroutine(lJourneys.GetTrackFromDefaultCenter(lLake, ORS.TransportProfile.FootWalking, j => lJourney = j));
            Assert.True(Served.Wait(() => lJourney != null));
            // The straight line from (925000, 6458000) to (926000, 6459000) is √(1000² + 1000²) ≈
            // 1414 m, and the range 1400–1430 leaves some slack.
            Assert.InRange(lJourney.Value.Distance, 1400, 1430);
            // Duration follows the distance at 5 km/h: seconds = metres × 3.6 / 5. For example,
            // 1414 m gives about 1018 s, and ±1 s is allowed.
            Assert.InRange(lJourney.Value.Duration, lJourney.Value.Distance * 3.6f / 5 - 1, lJourney.Value.Distance * 3.6f / 5 + 1);
            Vector3 lKiosk = k.Run.App.CoordSystem.GPSToWorld(new GPSCoords(925000, 6458000));
            // The route has only its two ends, the kiosk and the lake. Each end must lie within 1
            // unit of its expected world position, compared on x and z.
            Assert.Equal(2, lJourney.Value.Points.Length);
            Assert.InRange(Vector2.Distance(new Vector2(lJourney.Value.Points[0].x, lJourney.Value.Points[0].z), new Vector2(lKiosk.x, lKiosk.z)), 0, 1);
            Assert.InRange(Vector2.Distance(new Vector2(lJourney.Value.Points[1].x, lJourney.Value.Points[1].z), new Vector2(lLake.MapObject.WorldCoordinates.x, lLake.MapObject.WorldCoordinates.z)), 0, 1);
            Assert.NotNull(lJourney.Value.gameObject);
            // A second request for the same node and profile is answered from the cache with the
            // same distance.
            Assert.True(lJourneys.JourneyAlreadyCalculated(lLake, ORS.TransportProfile.FootWalking, out JourneyModule.Journey lCached));
            Assert.Equal(lJourney.Value.Distance, lCached.Distance);

            Assert.True(BaseApplication.GetModule(out IsochroneModule lIsochrones));
            // The lake, about 1414 m away, falls in the 2000 zone, and the office, 150 m away,
            // falls in the 200 zone.
            Assert.Equal(2000, lIsochrones.GetSmallestZoneValue(lLake, ORS.IsochroneRangeType.Distance, ORS.TransportProfile.FootWalking));
            Assert.Equal(200, lIsochrones.GetSmallestZoneValue(DataManager.GetInstance().GetNode("/home/office"), ORS.IsochroneRangeType.Distance, ORS.TransportProfile.FootWalking));
            // The text form gives the time band for the lake on foot, in French.
            Assert.Equal("A moins de 25min à pied", lIsochrones.GetStringOfSmallesZoneValue(lLake, ORS.IsochroneRangeType.Time, ORS.TransportProfile.FootWalking, true));
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void AnItinerarySearchFromTheKioskListsTheWalkBikeAndBusResultsWithTheirDurations()
    {
        // The office 1200 m east of the kiosk: walk 864 s, bike 288 s, bus 86 + 138 + 86 s (walks over the tenths).
        string lFlux = "{ \"menu\": [" + Served.Node("ete", "Été", "", "", "", Served.Node("services", "Services", "SimpleListMenu", "SimpleMenuItem", "",
            PointNode("office", "Office de tourisme", 926200, 6458000).Replace("VtkFicheService", "ImageAndTextPopup").Replace("VtkFicheItem", "SimpleMenuItem"))) + "] }";
        // The mobility settings point at the served instantsystem path with a key, so the
        // itinerary requests reach the test server.
        using (Served k = new Served(new Dictionary<string, string> { { "jalrobex/flux_fr.json", lFlux }, { "jalrobex/flux_en.json", lFlux },
            { "jalrobex/styles.json", "[ { \"ref\": \"MobilityModule\", \"Track_lineCount\": \"1\" } ]" } },
            "JalrobexApp", "{ \"MobilityModule\": true, \"Mobility_IS_URL\": \"https://127.0.0.1:5443/instantsystem\", \"Mobility_IS_Key\": \"kiosk\" }"))
        {
            k.Click("Itinéraire");
            k.Click("Par adresse");
            k.Click("Office de tourisme");
            k.Click("Rechercher");
            // The test waits for three itinerary items (walk, bike and bus), counting inactive
            // ones because of the true argument, then lets the screen settle for 60 frames.
            Assert.True(Served.Wait(() => Object.FindObjectsOfType<ItineraryMenuItem>(true).Length == 3));
            EngineLoop.RunFrames(60);
            string lShow = k.Show;
            // Durations are rounded up to whole minutes. Walking 864 s is 14.4 min and shows
            // 15min; biking 288 s is 4.8 min and shows 5min; the bus at 86 + 138 + 86 = 310 s is
            // about 5.2 min and shows 6min.
            Assert.Contains("ModeBUS [button]\n              Image\n              Text \"6min\"", lShow);
            Assert.Contains("ModeWALK [button]\n              Image\n              Text \"15min\"", lShow);
            Assert.Contains("ModeBIKE [button]\n              Image\n              Text \"5min\"", lShow);
            Assert.Contains("Duration \"6min\"", lShow);
            Assert.Contains("Text \"1\"", lShow);

            // The bus trip's walks don't list it under the walks.
            k.Click("15min");
            // Choosing walk leaves a single item, so the bus trip is not listed among the walks
            // even though it includes walking.
            Assert.Single(Object.FindObjectsOfType<ItineraryMenuItem>());
            Assert.Contains("Duration \"15min\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheGotoTabOfABrirelioFicheListsTheItinerariesFromTheKioskWithTheirDurations()
    {
        // The office 1200 m east of the kiosk, as above, in a Brirelio service fiche.
        string lFiche = PointNode("office", "Office de tourisme", 926200, 6458000).Replace("VtkFicheService", "AlbFicheService").Replace("VtkFicheItem", "AlbFicheItem");
        string lList = Served.Node("services", "Services", "AlbMainList", "AlbMenuItem", "", lFiche);
        // The home node gets a NoBreadcrumb breadcrumb, inserted just before its style key.
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "AlbFirstPageList", "", "", lList).Replace("\"style\"", "\"breadcrumb\": \"NoBreadcrumb\", \"style\"") + "] }";
        using (Served k = new Served(new Dictionary<string, string> { { "brirelio/flux_fr.json", lFlux }, { "brirelio/flux_en.json", lFlux },
            { "brirelio/styles.json", "[ { \"ref\": \"MobilityModule\", \"Track_lineCount\": \"1\" } ]" } },
            "BrirelioApp", "{ \"MobilityModule\": true, \"Mobility_IS_URL\": \"https://127.0.0.1:5443/instantsystem\", \"Mobility_IS_Key\": \"kiosk\" }"))
        {
            EngineLoop.RunFrames(60);
            k.Click("Services");
            k.Click("Office de tourisme");
            // The Y aller tab lists itineraries starting from the kiosk, labelled Borne, with the
            // same three durations as the Jalrobex search.
            k.Click("Y aller");
            Assert.True(Served.Wait(() => Object.FindObjectsOfType<ItineraryMenuItem>().Length == 3));
            string lShow = k.Show;
            Assert.Contains("Text \"Borne\"", lShow);
            Assert.Contains("Duration \"15min\"", lShow);
            Assert.Contains("Duration \"5min\"", lShow);
            Assert.Contains("Duration \"6min\"", lShow);
            Assert.Empty(k.Run.Errors);
        }
    }
}
