using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheAppReachesTheEndOfItsStart()
    {
        using (Run run = new Run())
        {
            // Everything below needs the start sequence to have finished.
            Assert.True(Kiosk.RunUntilLoaded(run.App));
            Assert.Empty(run.Errors);
            Assert.True(BaseApplication.GetModule(out DownloadModule download));
            // A module on by default is set up, one off by default is skipped.
            Assert.True(BaseApplication.GetModule(out StatisticModule statistics));
            Assert.False(BaseApplication.GetModule(out MobilityModule mobility));
            EngineLoop.RunFrames(60);
            // After 60 more frames the loading manager object is gone.
            Assert.Null(Object.FindObjectOfType<LoadingManager>());
            Assert.IsType<ValvovoMenuManager>(run.App.MenuMgr);
        }
    }

    [Fact]
    public void ADragPansTheMapAndTurnsTheCompassStrip()
    {
        using (Run run = new Run("JalrobexApp"))
        {
            Assert.True(Kiosk.RunUntilLoaded(run.App));
            // The loading screen slides away.
            EngineLoop.RunFrames(300);
            Transform lCamera = run.App.CameraMgr.transform;
            Vector3 lPlace = lCamera.position;
            Kiosk.Execute("drag 900 500 1100 700");
            // Any move of more than one unit counts as a pan.
            Assert.True((lCamera.position - lPlace).magnitude > 1);
            // Jalrobex's compass strip along the bottom: the landscape follows the finger, to the left.
            float lYaw = lCamera.eulerAngles.y;
            // y = 40 lies on the strip at the bottom, so this drag turns instead of panning.
            Kiosk.Execute("drag 700 40 1200 40");
            // DeltaAngle handles the wrap at 360°. The range demands a turn to the left of 2° to
            // 60°, not just any change.
            Assert.InRange(Mathf.DeltaAngle(lYaw, lCamera.eulerAngles.y), -60, -2);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void SpaceSavesTheCameraPlaceOfTheOpenMenuAndDeleteForgetsIt()
    {
        using (Run run = new Run())
        {
            Assert.True(Kiosk.RunUntilLoaded(run.App));
            // The pov file sits beside the work dir, not inside it.
            string lFile = Path.Combine(Path.GetDirectoryName(run.WorkDir), "pov", "pov.txt");
            Kiosk.Execute("key Space");
            // The line starts with the open menu's url, "/" at the start, then the camera's x.
            Assert.StartsWith("/ " + run.App.CameraMgr.GetPos().x + " ", File.ReadAllText(lFile));
            Kiosk.Execute("key Delete");
            Assert.Equal("", File.ReadAllText(lFile));

            // A place saved for another rotation of the camera keeps the first one; Delete forgets the current one's.
            Transform lCamera = run.App.CameraMgr.transform;
            Kiosk.Execute("key Space");
            lCamera.eulerAngles += new Vector3(0, 90, 0);
            Kiosk.Execute("key Space");
            Assert.Equal(2, File.ReadAllLines(lFile).Length);
            Kiosk.Execute("key Delete");
            lCamera.eulerAngles -= new Vector3(0, 90, 0);
            // Only the first rotation's line is left; after turning back, the next Delete removes
            // it.
            Assert.Single(File.ReadAllLines(lFile));
            Kiosk.Execute("key Delete");
            Assert.Equal("", File.ReadAllText(lFile));
        }
    }
}
