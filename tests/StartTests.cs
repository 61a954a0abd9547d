using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheAppReachesTheEndOfItsStart()
    {
        using (Run run = new Run())
        {
            Assert.True(Kiosk.RunUntilLoaded(run.App));
            Assert.Empty(run.Errors);
            Assert.True(BaseApplication.GetModule(out DownloadModule download));
            // A module on by default is set up, one off by default is skipped.
            Assert.True(BaseApplication.GetModule(out StatisticModule statistics));
            Assert.False(BaseApplication.GetModule(out MobilityModule mobility));
            EngineLoop.RunFrames(60);
            Assert.Null(Object.FindObjectOfType<LoadingManager>());
            Assert.IsType<ValvovoMenuManager>(run.App.MenuMgr);
        }
    }
}
