/*
 * Checks that the managed-entry downloader reads an entry bundle from its base URL and merges the
 * entries into the live ones. It also checks that a failed download calls back false, clears its
 * in-progress flag and logs the error. Each test writes the bundle under a temporary directory and
 * points a fresh downloader component at it.
 */
using System.IO;
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using Xunit;

public class ManagedEntryDownloaderTests
{
    /// <summary>
    /// The bundle changes the English text of existing entry 1001 and adds entry 9901, so a test
    /// can tell an override from a new entry.
    /// </summary>
    const string Bundle = @"{ ""managedEntries"": {
        ""$type"": ""DALVERO.Core.Generated._LocalizedStringEntry_CollectionWrapper, Game"",
        ""data"": [
            { ""id"": 1001, ""internalName"": ""Example_Play"", ""English"": ""Begin"" },
            { ""id"": 9901, ""internalName"": ""Example_Scream"", ""English"": ""Scream"" }
        ] } }";

    /// <summary>
    /// The trailing slash matters because the downloader's relative path is joined straight onto
    /// this string.
    /// </summary>
    readonly string baseUrl = Path.Combine(Path.GetTempPath(), "GameEntryDownload") + "/";

    public ManagedEntryDownloaderTests()
    {
        Engine.Reset();
        // The program configures its logging when it boots.
        log4net.Config.UnityLog4NetConfigurator.Configure();
        Directory.CreateDirectory(baseUrl + "android/Bundles");
        // The bundle is written at the relative path the downloader reads under its base URL.
        File.WriteAllText(baseUrl + "android/Bundles/managedEntries.assetbundle", Bundle);
    }

    static ManagedEntryDownloader Downloader(string baseUrl)
    {
        var downloader = new GameObject("downloader").AddComponent<ManagedEntryDownloader>();
        Scenes.Set(downloader, "baseURL", baseUrl);
        return downloader;
    }

    static LocalizedStringEntry Entry(int id)
    {
        // With false as the second argument, an id that was never loaded gives null, which the
        // failure test asserts for 9901.
        return EntryManager.instance.Get<LocalizedStringEntry>(new ManagedEntryRef(id, null), false);
    }

    [Fact]
    public void DownloadsTheEntryBundleIntoTheLiveEntries()
    {
        bool? success = null;
        Downloader(baseUrl).DownloadBundle(ok => success = ok);
        // A single frame lets the download finish and the callback run.
        Engine.Frame();

        Assert.True(success);
        Assert.Equal("Scream", Entry(9901).English);
        Assert.Equal("Begin", Entry(1001).English);
    }

    [Fact]
    public void AFailedDownloadIsReportedAsAFailure()
    {
        using (var console = new ConsoleCapture())
        {
            bool? success = null;
            // The extra "missing/" directory does not exist, so opening the bundle file fails.
            var downloader = Downloader(baseUrl + "missing/");
            downloader.DownloadBundle(ok => success = ok);
            Engine.Frame();

            Assert.False(success);
            Assert.False(downloader.downloadInProgress);
            // The log line is the downloader's prefix followed directly by the file error.
            Assert.Contains("Error downloading managed entry:Couldn't open file", console.Text);
            Assert.Null(Entry(9901));
        }
    }
}
