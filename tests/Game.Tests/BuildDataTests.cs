/*
 * Checks the build data: one shared instance read from its settings, whose text names the version,
 * date, platform, build mode and networking mode, and that settings which are not found still
 * resolve to an empty instance.
 */
using DALVERO.Core;
using UnityEngine;
using Xunit;

public class BuildDataTests
{
    public BuildDataTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void TheBuildDataIsReadFromItsSettingsAndDescribesTheBuild()
    {
        var data = GeneratedBuildData.instance;

        Assert.Same(data, GeneratedBuildData.instance);
        Assert.Equal("1.0.0", data.buildVersion);
        var text = data.ToString();
        Assert.Contains("date: 2025-12-13T08:00:00", text);
        Assert.Contains("    Platform: Android", text);
        Assert.Contains("buildMode:Release", text);
        Assert.Contains("networkingMode: Live", text);
    }

    [Fact]
    public void MissingSettingsGiveAnEmptyInstance()
    {
        var options = CoreData<ServiceOptions>.Resolve("System/", null);

        Assert.NotNull(options);
        Assert.False(options.defaultMonoBehaviourLifestyle.IsValid);
    }
}
