/*
 * Loads the first registered scene through LevelUtil and checks that the loading line is logged
 * and that the engine's scene has changed one frame later.
 */
using DALVERO.Core;
using UnityEngine;
using Xunit;

public class LevelUtilTests
{
    public LevelUtilTests()
    {
        Engine.Reset();
        // The program configures its logging when it boots.
        log4net.Config.UnityLog4NetConfigurator.Configure();
    }

    [Fact]
    public void LoadsALevelThroughTheHostsBuildersAndLogsIt()
    {
        Scenes.Register();
        using (var console = new ConsoleCapture())
        {
            LevelUtil.LoadLevel(Scenes.First);
            Engine.Frame();

            Assert.Contains("LevelUtil: Loading level: " + Scenes.First, console.Text);
        }
        Assert.Equal(Scenes.First, Engine.Scene);
    }
}
