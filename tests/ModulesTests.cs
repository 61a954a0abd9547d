/*
 * Drives the kiosk's module buttons through the running app and checks the state each press leaves
 * behind. Snow, 2D map and useful-information points are covered. Each test opens a Run, and most
 * also open a TerrainFiles, before calling Start. Start rewrites the Run's config.json around a
 * flux file and waits for the load. Click then presses objects under the ModuleParts prefix. The
 * tests read back world mode, cameras, minimap and map objects, and end by requiring that no
 * exception was logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ModulesTests
{
    /// <summary>
    /// Scene path prefix that Click and the GameObject.Find calls put before a module's own object
    /// path.
    /// </summary>
    const string cModules = "ValvovoCanvas(Clone)/MenuManager/ModuleParts/";

    // The terrain files of terrainData.txt as placeholders: with them the start takes the AutoDDS terrain.
    sealed class TerrainFiles : IDisposable
    {
        /// <summary>
        /// Folder of the terrain data, taken from the configuration at construction time so Dispose
        /// removes the same place.
        /// </summary>
        readonly string mFolder = Path.GetDirectoryName(Config.Terrain.mntDataPath);

        public TerrainFiles()
        {
            // The data paths are created as folders and the three other paths as empty files, so
            // they exist without any real terrain in them.
            Directory.CreateDirectory(Config.Terrain.mntDataPath);
            Directory.CreateDirectory(Config.Terrain.rgbDataPath);
            foreach (string lFile in new[] { Config.Terrain.mntNodataFilePath, Config.Terrain.rgbNodataFilePath, Config.Terrain.minmaxfilepath })
            {
                File.WriteAllText(lFile, "");
            }
        }

        // The paths were read in the first test's folder, which may be gone.
        public void Dispose()
        {
            if (Directory.Exists(mFolder))
            {
                Directory.Delete(mFolder, true);
            }
            // The parent goes too, but only when nothing else is left in it.
            string lParent = Path.GetDirectoryName(mFolder);
            if (Directory.Exists(lParent) && !Directory.EnumerateFileSystemEntries(lParent).Any())
            {
                Directory.Delete(lParent);
            }
        }
    }

    // Starts the app on the settings of config.json changed by pSettings, with the flux pFlux in both languages.
    static void Start(Run pRun, string pFlux, Action<JSONNode> pSettings)
    {
        // Starts from the config.json that Run wrote, so the Run's settings are kept and only the
        // keys below change.
        JSONNode lConfig = JSON.Parse(File.ReadAllText(Path.Combine(pRun.WorkDir, "config.json")));
        string lFlux = Path.Combine(pRun.WorkDir, "flux.json");
        File.WriteAllText(lFlux, pFlux);
        JSONArray lUrls = new JSONArray();
        lUrls.Add("file://" + lFlux);
        lConfig["data_urls_fr"] = lUrls;
        lConfig["data_urls_en"] = lUrls;
        lConfig["style_urls"] = new JSONArray();
        // The test's edits run last, so they can overwrite any key set above.
        pSettings(lConfig);
        File.WriteAllText(Path.Combine(pRun.WorkDir, "config.json"), lConfig.ToString());
        // Reloads the written file; this has to happen before RunUntilLoaded, or the app starts on
        // the old settings.
        Config.ChangeConfiguration(Path.Combine(pRun.WorkDir, "config.json"));
        Assert.True(Kiosk.RunUntilLoaded(pRun.App));
    }

    static string Click(string pPath)
    {
        return Kiosk.Execute("click " + cModules + pPath);
    }

    [Fact]
    public void SwitchingSnowOnCoversTheWorldAndOffRestoresIt()
    {
        using (Run run = new Run())
        using (new TerrainFiles())
        {
            // An empty menu, so only the modules load.
            Start(run, "{ \"menu\": [] }", c => { });
            Terrain_AutoDDS.WorldModule lWorld = Assert.IsType<Terrain_AutoDDS.WorldModule>(run.App.WorldMng);
            // The world starts in mode 2 and a tap puts it in mode 3.
            Assert.Equal(2, lWorld.Mode);

            Assert.Equal("", Click("VtkSnowButton(Clone)/Background"));
            Assert.Equal(3, lWorld.Mode);
            Assert.True(GameObject.Find(cModules + "VtkSnowButton(Clone)/RadialSlider") != null);

            // A press that slides is no tap: the snow stays.
            GameObject lButton = GameObject.Find(cModules + "VtkSnowButton(Clone)/Background");
            // One event object serves the down, drag and up, so the three steps read as a single
            // slide.
            PointerEventData lPress = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(lButton, lPress, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(lButton, lPress, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(lButton, lPress, ExecuteEvents.pointerUpHandler);
            Assert.Equal(3, lWorld.Mode);

            // The slider's own button takes it off.
            Assert.Equal("", Click("VtkSnowButton(Clone)/RadialSlider/Button"));
            Assert.Equal(2, lWorld.Mode);
            Assert.Null(GameObject.Find(cModules + "VtkSnowButton(Clone)/RadialSlider"));
            // Run keeps every exception the app logs, so an empty list means none occurred during
            // the test.
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void SnowOnByDefaultComesBackWhenTheKioskIsLeftAlone()
    {
        using (Run run = new Run())
        using (new TerrainFiles())
        {
            // Snow is on at start, and an idle timeout of 5 is set.
            Start(run, "{ \"menu\": [] }", c => { c["activate_snow_by_default"] = "true"; c["timeout"] = 5; });
            Terrain_AutoDDS.WorldModule lWorld = Assert.IsType<Terrain_AutoDDS.WorldModule>(run.App.WorldMng);
            Assert.Equal(3, lWorld.Mode);
            Click("VtkSnowButton(Clone)/Background");
            Assert.Equal(2, lWorld.Mode);
            // Waits with a bound of 600 for the snow to come back without any input.
            Assert.True(EngineLoop.RunUntil(() => lWorld.Mode == 3, 600));
            // The return must come after more than the 5 of timeout since the last touch, not
            // right after the tap.
            Assert.True(Time.time - run.App.MenuMgr.lastInteractionTime > 5);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void The2DMapOpensWhereThe3DCameraLooksAndReturnsThere()
    {
        using (Run run = new Run())
        using (new TerrainFiles())
        {
            // The kiosk (925000, 6458000) at a fifth of the minimap's width and height.
            Start(run, "{ \"menu\": [] }", c => { c["Minimap_boundaries"] = "(924000,929000,6457000,6462000)"; });
            Assert.True(BaseApplication.GetModule(out Carto2DModule lCarto));
            GameObject lMinimap = GameObject.Find(cModules + "Minimap(Clone)");
            RectTransform lKiosk = (RectTransform)lMinimap.transform.Find("Position");
            // From the boundaries: (925000 − 924000) / 5000 = 0.2 across and (6458000 − 6457000) /
            // 5000 = 0.2 up, so both anchors sit at 0.2.
            Assert.Equal(new Vector2(0.2f, 0.2f), lKiosk.anchorMin);
            Assert.Equal(lKiosk.anchorMin, lKiosk.anchorMax);

            // The user has moved the map away from the kiosk.
            run.App.CameraMgr.transform.position += new Vector3(1500, 0, -700);
            Camera lCamera = run.App.CameraMgr.GetCamera();
            // The terrain point under the screen centre is the place the camera looks at, and the
            // 2D map must centre there.
            Assert.True(run.App.WorldMng.RaycastOnTerrain(lCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2)), out Vector3 lLooked));
            GPSCoords lPlace = run.App.CoordSystem.WorldToGPS(lLooked);
            Camera lZoneCamera = run.App.CameraMgr.transform.Find("ZoneModule").GetComponent<Camera>();

            Click("Carto2DInterface(Clone)/Background/Toggle");
            // Served.Wait runs frames for up to 20 s until the switch to 2D has turned the zone
            // camera off.
            Assert.True(Served.Wait(() => !lZoneCamera.enabled));
            Assert.True(lCarto.IsDisplaying2D);
            Assert.True(lCarto.Viewer.gameObject.activeSelf && lCarto.OrthoCamera.enabled);
            Assert.False(lMinimap.activeSelf);
            Assert.Equal(11, lCarto.Viewer.currentZoom);
            // The ortho camera's local position, turned into map coordinates at the current zoom,
            // is the 2D view's centre.
            WorldCoords lCentre = lCarto.Viewer.SceneLocalCoordsToLambert93Coords(lCarto.OrthoCamera.transform.localPosition, lCarto.Viewer.currentZoom);
            Assert.InRange(lCentre.x - lPlace.longitude, -1, 1);
            Assert.InRange(lCentre.y - lPlace.latitude, -1, 1);

            // Back to 3D once the toggle takes touches again (2 s of real time): the camera over the place the 2D map showed.
            Kiosk.Execute("wait 2");
            Click("Carto2DInterface(Clone)/Background/Toggle");
            // 120 frames give the switch back to 3D time to finish.
            EngineLoop.RunFrames(120);
            Assert.False(lCarto.IsDisplaying2D);
            Assert.False(lCarto.Viewer.gameObject.activeSelf);
            Assert.True(lMinimap.activeSelf && lZoneCamera.enabled);
            // Only x and z are compared; the camera's height is left out.
            Assert.InRange(lCamera.transform.position.x - lLooked.x, -1, 1);
            Assert.InRange(lCamera.transform.position.z - lLooked.z, -1, 1);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void The2DMapReturnsTo3DWithoutTheWalkSimulation()
    {
        using (Run run = new Run())
        using (new TerrainFiles())
        {
            // The same round trip with the walk simulation off must still leave 2D.
            Start(run, "{ \"menu\": [] }", c => { c["SimulationModuleV2"] = false; });
            Assert.True(BaseApplication.GetModule(out Carto2DModule lCarto));
            Click("Carto2DInterface(Clone)/Background/Toggle");
            Kiosk.Execute("wait 2");
            Click("Carto2DInterface(Clone)/Background/Toggle");
            EngineLoop.RunFrames(120);
            Assert.False(lCarto.IsDisplaying2D || lCarto.Viewer.gameObject.activeSelf);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheUsefulInformationButtonShowsAndHidesItsPoints()
    {
        // No TerrainFiles here: these points need no terrain.
        using (Run run = new Run())
        {
            // The x coordinate goes in by Replace, because string.Format would fail on the JSON's
            // own braces.
            string lPoint = "\"behaviour\": { \"world\": { \"geometry\": { \"type\": \"Point\", \"coordinates\": [{0}, 6458300] } } }";
            Start(run, "{ \"menu\": [ { \"id\": \"usefullInfos\", \"name\": \"Infos pratiques\", \"menu\": ["
                + " { \"id\": \"wc\", \"name\": \"Toilettes\", " + lPoint.Replace("{0}", "925200") + " },"
                + " { \"id\": \"parking\", \"name\": \"Parking\", " + lPoint.Replace("{0}", "925400") + " } ] } ] }",
                c => { c["template"] = "Jalrobex"; });
            // Each point is found by its node URL, made of the menu id and then the item id.
            List<MapObject> lPoints = new[] { "/usefullInfos/wc", "/usefullInfos/parking" }.Select(u => DataManager.GetInstance().GetNode(u).MapObject).ToList();
            // Both points stay hidden until the button is pressed.
            Assert.All(lPoints, p => Assert.False(p.Show3D));

            Assert.Equal("", Click("Jalrobex_UsefullInfos(Clone)"));
            Assert.All(lPoints, p => Assert.True(p.Show3D && p.gameObject.activeSelf));
            Click("Jalrobex_UsefullInfos(Clone)");
            Assert.All(lPoints, p => Assert.False(p.Show3D));
            Assert.Empty(run.Errors);
        }
    }
}
