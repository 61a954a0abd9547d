using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The walk simulation of a hiking fiche's "Profil" tab and the compass strip, through the Valvovo app as the start
// example runs it.
public class SimulationTests
{
    // A straight hike of 1200 m eastwards, from 1000 m up to 1100 m of altitude (GeoJSON Lambert-93 with altitudes).
    const float cLength = 1204.16f;
    /// <summary>
    /// Ends with "/" so Text can append a child path.
    /// </summary>
    const string cPath = "ValvovoCanvas(Clone)/MenuManager/MenuPart/VtkFicheRando(Clone)/TabsContent/Profil/";

    sealed class HikeRun : Served
    {
        public HikeRun() : base(new Dictionary<string, string>
        {
            { "flux_fr.json", Flux() }, { "flux_en.json", Flux() }, { "styles.json", "[]" }
        })
        {
        }

        static string Flux()
        {
            // Lambert-93 metres: x grows by 1200 while altitude goes from 1000 to 1100, so the
            // length is √(1200² + 100²) ≈ 1204.16 m.
            string lHike = "{ \"id\": \"rando\", \"name\": \"Montée au col\", \"behaviour\": { \"main\": \"VtkFicheRando\", \"menu_item\": \"VtkFicheItem\", \"style\": \"default\","
                + " \"world\": { \"geometry\": { \"type\": \"LineString\", \"coordinates\": [[925000, 6458000, 1000], [926200, 6458000, 1100]] } } },"
                + " \"content\": { \"difficulty\": { \"text\": \"Moyenne\", \"value\": 3, \"max_value\": 4 } }, \"modules\": {}, \"menu\": [] }";
            return "{ \"menu\": [" + Node("home", "Accueil", "", "", "", lHike) + "] }";
        }

        public SimulationModuleV2 Simulation
        {
            get
            {
                // Null when the module is not set up.
                BaseApplication.GetModule(out SimulationModuleV2 lSimulation);
                return lSimulation;
            }
        }

        public string Text(string pPath)
        {
            return GameObject.Find(cPath + pPath).GetComponent<Text>().text;
        }

        // Opens the fiche's "Profil" tab and starts the simulation; true once the camera follows the walker.
        public bool Start()
        {
            Click("Profil");
            Click("Démarrer");
            return Wait(() => Simulation.isPlaying);
        }
    }

    [Fact]
    public void TheWalkReachesTheEndInTheTimeOfItsLengthAndSpeedReportingAltitudeAndDistance()
    {
        using (HikeRun k = new HikeRun())
        {
            k.Go("/home/rando");
            Assert.Contains("\"Moyenne\"", k.Show);
            // Difficulty value 3 of max_value 4 gives three "On" images and one "Off".
            Assert.Equal(new[] { "On", "On", "On", "Off" }, System.Array.ConvertAll(GameObject.Find("ValvovoCanvas(Clone)/MenuManager/MenuPart/VtkFicheRando(Clone)/TabsContent/Description/Infos/Difficulty/Gauge").GetComponentsInChildren<Image>(), i => i.name));
            Assert.True(k.Start());

            // Half the way at x1 (80 m/s): half the distance, half the climb, the pointer in the middle of the curve.
            EngineLoop.RunFrames(450);
            // 450 frames are 7.5 s at 60 frames per second; 7.5 × 80 = 600 m, about half of 1204
            // m. The altitude is then about 1050.
            Assert.Equal("0.6 km", k.Text("Distance"));
            Assert.InRange(int.Parse(k.Text("Altitude").Replace(" m", ""), CultureInfo.InvariantCulture), 1049, 1051);
            Vector2 lPointer = ((RectTransform)GameObject.Find(cPath + "Chart/GraphPointer").transform).anchoredPosition;
            Assert.InRange(lPointer.x, 447, 453);
            Assert.InRange(lPointer.y, 148, 152);

            // The rest at x2 (the click runs 60 frames).
            k.Click("x1");
            Assert.Equal("x2", k.Text("OnPlay/Speed/Text"));
            int lFrames = 60;
            // The 2000-frame cap makes a walk that never ends fail instead of hanging.
            while (k.Simulation.isPlaying && lFrames < 2000)
            {
                EngineLoop.RunFrame();
                lFrames++;
            }
            // 451 × 80/60 ≈ 601.3 m at x1 leaves ≈ 602.8 m, which at 160/60 ≈ 2.67 m per frame is
            // ≈ 226 frames. ±8 m is about three frames.
            Assert.InRange(451 * 80 / 60f + lFrames * 160 / 60f - cLength, -8, 8);
            EngineLoop.RunFrames(60);
            Assert.Contains("\"Démarrer\"", k.Show);
            Assert.Equal(CamMode.Basic, k.Run.App.CameraMgr.Mode);
            // The statistics record the simulation of the hike's node.
            Assert.Contains(System.IO.File.ReadAllLines(System.IO.Path.Combine(k.Run.WorkDir, "Stats", "stats_" + System.DateTime.Now.ToString("yyyyMMdd") + ".txt")),
                l => l.EndsWith(";/home/rando;simulation;" + DataManager.GetInstance().GetNode("/home/rando").Name + ";Fiche;"));
        }
    }

    [Fact]
    public void PauseHoldsThePositionAndStopGoesBackToTheStart()
    {
        using (HikeRun k = new HikeRun())
        {
            k.Go("/home/rando");
            Assert.True(k.Start());
            EngineLoop.RunFrames(60);
            k.Click("Pause");
            // Click already ran 60 frames, so the pause has taken effect when the position is
            // read.
            float lHeld = k.Simulation.animationFrac;
            string lDistance = k.Text("Distance");
            EngineLoop.RunFrames(120);
            Assert.Equal(lHeld, k.Simulation.animationFrac);
            Assert.Equal(lDistance, k.Text("Distance"));
            Assert.Equal(CamMode.RotateAround, k.Run.App.CameraMgr.Mode);

            // The same button resumes, and its label still reads "Pause".
            k.Click("Pause");
            Assert.True(k.Simulation.animationFrac > lHeld);

            k.Click("Arrêter");
            Assert.False(k.Simulation.isPlaying);
            // Stopping resets the fraction to 0, not just halting it.
            Assert.Equal(0, k.Simulation.animationFrac);
            Assert.Contains("\"Démarrer\"", k.Show);
            Assert.Equal(CamMode.Basic, k.Run.App.CameraMgr.Mode);
        }
    }
}
