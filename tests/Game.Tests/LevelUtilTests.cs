using DALVERO.Core;
using UnityEngine;
using Xunit;

public class LevelUtilTests
{
    public LevelUtilTests()
    {
        Engine.Reset();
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
