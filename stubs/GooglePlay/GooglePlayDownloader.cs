// Stand-in for the Google Play expansion-file downloader: where the app's expansion (.obb) files live and the
// download of the main one. The expansion folder is a folder on this machine, set by the GAME_EXPANSION_DIR
// environment variable (by default "expansion" under the system temp folder); FetchOBB "downloads" the main file by
// writing it there, as an empty asset bundle.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    const string MainFile = "main.1.game.obb";
    const string PatchFile = "patch.1.game.obb";

    public enum DownloadProgress
    {
        STATE_IDLE
    }

    static string Folder()
    {
        var folder = Environment.GetEnvironmentVariable("GAME_EXPANSION_DIR");
        return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "expansion") : folder;
    }

    /// <summary>The folder of the expansion files.</summary>
    public static string GetExpansionFilePath()
    {
        return Folder();
    }

    /// <summary>The path of the main expansion file in that folder, or null while it is not there.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        return Existing(expansionFilePath, MainFile);
    }

    /// <summary>The path of the patch expansion file in that folder, or null while it is not there.</summary>
    public static string GetPatchOBBPath(string expansionFilePath)
    {
        return Existing(expansionFilePath, PatchFile);
    }

    static string Existing(string folder, string file)
    {
        if (folder == null)
            return null;
        var path = Path.Combine(folder, file);
        return File.Exists(path) ? path : null;
    }

    public static void FetchOBB()
    {
        var folder = Folder();
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, MainFile), "{}");
        Debug.Log("GooglePlayDownloader: downloaded " + MainFile + " to " + folder);
    }
}
