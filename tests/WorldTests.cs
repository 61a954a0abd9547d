using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class WorldTests
{
    // Records the navigation and moves the camera to the node's view, as the template managers do.
    class RecordingMenuManager : MenuManager
    {
        /// <summary>
        /// Every url passed to NavigateTo, in order.
        /// </summary>
        public List<string> Urls = new List<string>();
        public override void Setup() { }
        public override void UpdateLanguage() { }

        public override void NavigateTo(string url)
        {
            Urls.Add(url);
            DataNode lNode = DataManager.GetInstance().GetNode(url);
            // The camera's GoTo mode is what the tap test waits on.
            BaseApplication.GetInstance().CameraMgr.GoTo(lNode.MapObject.GetCamPositionToViewObject());
        }
    }

    // The kiosk is at the config's offset (925000, 6458000), the world origin: a zone around it, a point and a track in it.
    const string cPoint = "{\"type\":\"Point\",\"coordinates\":[925200,6458300]}";
    const string cTrack = "{\"type\":\"LineString\",\"coordinates\":[[924600,6457700],[924800,6457900]]}";
    // A cable of object segments (style "Arrow3D", a prefab, zero lines) away from them.
    const string cCable = "{\"type\":\"LineString\",\"coordinates\":[[925600,6457400],[925800,6457400],[925900,6457500]]}";
    /// <summary>
    /// The zone's corners sit 1000 m from the origin on each side: world x and z run from -1000 to
    /// 1000.
    /// </summary>
    const string cZone = "{\"type\":\"Polygon\",\"coordinates\":[[[924000,6457000],[926000,6457000],[926000,6459000],[924000,6459000],[924000,6457000]]]}";

    static JSONNode FileUrl(string pPath)
    {
        JSONArray lUrls = new JSONArray();
        lUrls.Add("file://" + pPath);
        return lUrls;
    }

    // Starts the app on a flux of three nodes on the map: a point, a track and a zone (and the cable).
    static List<DataNode> StartWithNodes(Run pRun)
    {
        string lFlux = "{ \"menu\": [ { \"id\": \"poi\", \"name\": \"Belvédère\", \"behaviour\": { \"world\": { \"geometry\": " + cPoint + " } } },"
            + " { \"id\": \"trail\", \"name\": \"Sentier\", \"behaviour\": { \"world\": { \"geometry\": " + cTrack + " } } },"
            + " { \"id\": \"zone\", \"name\": \"Domaine\", \"behaviour\": { \"world\": { \"geometry\": " + cZone + " } } },"
            + " { \"id\": \"cable\", \"name\": \"Câble\", \"behaviour\": { \"style\": \"Arrow3D\", \"world\": { \"geometry\": " + cCable + " } } } ] }";
        string lFile = Path.Combine(pRun.WorkDir, "flux.json");
        File.WriteAllText(lFile, lFlux);
        JSONNode lConfig = JSON.Parse(File.ReadAllText(Path.Combine(pRun.WorkDir, "config.json")));
        lConfig["data_urls_fr"] = FileUrl(lFile);
        lConfig["data_urls_en"] = FileUrl(lFile);
        // Traces drawn as one line, as the content's default style has them.
        File.WriteAllText(Path.Combine(pRun.WorkDir, "styles.json"), "[ { \"ref\": \"default\", \"Track_lineCount\": \"1\" }, { \"ref\": \"Arrow3D\", \"Track_lineCount\": \"0\" } ]");
        lConfig["style_urls"] = FileUrl(Path.Combine(pRun.WorkDir, "styles.json"));
        File.WriteAllText(Path.Combine(pRun.WorkDir, "config.json"), lConfig.ToString());
        Config.ChangeConfiguration(Path.Combine(pRun.WorkDir, "config.json"));
        Assert.True(Kiosk.RunUntilLoaded(pRun.App));
        // The loading screen goes away, then the map is free to touch.
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<LoadingManager>() == null, 600));
        DataManager lData = DataManager.GetInstance();
        // The cable is left out, so ShowData below shows only the three.
        return new List<DataNode> { lData.GetNode("/poi"), lData.GetNode("/trail"), lData.GetNode("/zone") };
    }

    static void Tap(Vector3 pWorld)
    {
        Camera lCamera = BaseApplication.GetInstance().CameraMgr.GetCamera();
        Vector3 lScreen = lCamera.WorldToScreenPoint(pWorld);
        // A point off screen would send the touch elsewhere, so it must be on screen.
        Assert.True(lCamera.pixelRect.Contains(lScreen));
        // The invariant culture writes the coordinates with a dot.
        Kiosk.Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "touch {0} {1}", lScreen.x, lScreen.y));
    }

    [Fact]
    public void TheFluxGeometriesBecomeMapObjectsAtTheirWorldPlaces()
    {
        using (Run run = new Run())
        {
            List<DataNode> lNodes = StartWithNodes(run);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors));

            Point lPoint = Assert.IsType<Point>(lNodes[0].MapObject);
            // Easting goes to x and northing to z, minus the offset: (925200 - 925000, 0, 6458300
            // - 6458000) = (200, 0, 300).
            Assert.Equal(new Vector3(200, 0, 300), lPoint.WorldCoordinates);
            Assert.Equal(lPoint.WorldCoordinates, lPoint.gameObject.transform.position);
            Assert.NotNull(lPoint.gameObject.GetComponentInParent<POIModule>());

            Track lTrack = Assert.IsType<Track>(lNodes[1].MapObject);
            Assert.Equal(new[] { new Vector3(-400, 0, -300), new Vector3(-200, 0, -100) }, lTrack.Points);
            // One segment of √(200² + 200²) ≈ 282.84 m, read here in km.
            Assert.Equal(0.28284f, lTrack.Distance, 4);
            Assert.NotNull(lTrack.gameObject.GetComponent<BoxCollider>());
            // The cable: one object for each of its two segments.
            Track lCable = Assert.IsType<Track>(DataManager.GetInstance().GetNode("/cable").MapObject);
            // Three coordinates give two segments, so two children.
            Assert.Equal(2, lCable.gameObject.transform.childCount);

            Zone lZone = Assert.IsType<Zone>(lNodes[2].MapObject);
            // The third corner of the outer ring is (926000, 6459000), which is (1000, 0, 1000).
            Assert.Equal(new Vector3(1000, 0, 1000), lZone.PointsList[0][0][2]);

            // Shown and selected, the zone is drawn in its pulsing highlight; unselected, in its colour again.
            run.App.Disp3D.ShowData(lNodes, null);
            ZoneModule lZones = (ZoneModule)lZone.RefModule;
            lZone.SetMode(MapObject.Mode.selected);
            EngineLoop.RunFrame();
            // A negative colour index marks the highlighted zone.
            Assert.Contains(lZones.combinedZoneColorsIdxArray, k => k < 0);
            lZone.SetMode(MapObject.Mode.normal);
            EngineLoop.RunFrame();
            Assert.DoesNotContain(lZones.combinedZoneColorsIdxArray, k => k < 0);
        }
    }

    [Fact]
    public void ATapOnTheMapNavigatesToWhatIsUnderIt()
    {
        using (Run run = new Run())
        {
            List<DataNode> lNodes = StartWithNodes(run);
            RecordingMenuManager lMenu = new GameObject("Recorder").AddComponent<RecordingMenuManager>();
            // MenuMgr is set through reflection so that map taps reach the recorder.
            typeof(BaseApplication).GetProperty("MenuMgr").SetValue(run.App, lMenu);
            run.App.Disp3D.ShowData(lNodes, null);
            EngineLoop.RunFrame();
            CameraManager lCamera = run.App.CameraMgr;
            Vector3 lStartPos = lCamera.GetPos();
            Quaternion lStartRot = lCamera.GetRot();

            // The point, then the camera goes to see it from the kiosk's view distance.
            Tap(lNodes[0].MapObject.WorldCoordinates);
            // The navigation is recorded at once, and the camera is already in GoTo mode.
            Assert.Equal(new[] { "/poi" }, lMenu.Urls);
            Assert.Equal(CamMode.GoTo, lCamera.Mode);
            EngineLoop.RunFrames(120);
            Assert.Equal(CamMode.Basic, lCamera.Mode);
            Assert.True(run.App.WorldMng.RaycastOnTerrain(new Ray(lCamera.transform.position, lCamera.transform.forward), out Vector3 lAim));
            Assert.True(Vector3.Distance(lAim, lNodes[0].MapObject.WorldCoordinates) < 1);
            // The camera ends 500 from the point it aims at.
            Assert.Equal(500, Vector3.Distance(lCamera.transform.position, lAim), 0);

            // Back to the start view: on the track's line; beside every object, the zone under it; out of the zone, nothing.
            lCamera.GoTo(lStartPos, lStartRot, false, CamMode.Basic, false);
            // This is the midpoint of the track's segment from (-400, -300) to (-200, -100).
            Tap(new Vector3(-300, 0, -200));
            // Inside the zone, well away from the point and the track.
            Tap(new Vector3(-500, 0, 600));
            // Beyond the zone's 1000 edge, so nothing is added and the list stays at three.
            Tap(new Vector3(0, 0, 2500));
            Assert.Equal(new[] { "/poi", "/trail", "/zone" }, lMenu.Urls);

            // A hidden point is not touched any more: the zone under it is.
            lCamera.GoTo(lStartPos, lStartRot, false, CamMode.Basic, false);
            run.App.Disp3D.HideData(lNodes[0]);
            Tap(lNodes[0].MapObject.WorldCoordinates);
            Assert.Equal("/zone", lMenu.Urls[lMenu.Urls.Count - 1]);

            // A drag moves the camera with the ground under the finger, and navigates nowhere.
            lCamera.GoTo(lStartPos, lStartRot, false, CamMode.Basic, false);
            int lCount = lMenu.Urls.Count;
            Vector3 lBefore = lCamera.transform.position;
            // The press moves 100 px up the screen over one frame before the release.
            Input.SetMouse(new Vector3(540, 900, 0), true);
            EngineLoop.RunFrame();
            Input.SetMouse(new Vector3(540, 1000, 0), true);
            EngineLoop.RunFrame();
            Input.SetMouse(new Vector3(540, 1000, 0), false);
            EngineLoop.RunFrames(2);
            Assert.Equal(lCount, lMenu.Urls.Count);
            // The camera moves backwards in z at the same height.
            Assert.True(lCamera.transform.position.z < lBefore.z);
            Assert.Equal(lBefore.y, lCamera.transform.position.y);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void Lambert93AndWGS84ConvertBothWays()
    {
        // The projection's origin: 3°E, 46.5°N is (700000, 6600000).
        GPSCoords lOrigin = Conversion.WGS84ToLambert93(new GPSCoords(3f, 46.5f));
        Assert.Equal(700000, lOrigin.longitude, 0);
        Assert.Equal(6600000, lOrigin.latitude, 0);

        // The kiosk of the config, in the Alps, and back.
        GPSCoords lWgs = Conversion.Lambert93ToWGS84(new GPSCoords(925000, 6458000));
        Assert.Equal(5.8654, lWgs.longitude, 3);
        Assert.Equal(45.1846, lWgs.latitude, 3);
        GPSCoords lBack = Conversion.WGS84ToLambert93(lWgs);
        // The round trip lands within 1 m of where it started.
        Assert.True(System.Math.Abs(lBack.longitude - 925000) < 1 && System.Math.Abs(lBack.latitude - 6458000) < 1);
    }
}
