using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's device camera: the WebCamTexture camera on one object, made on first use and kept across scenes, and
/// the copy of a recorded file into the device's album.
/// </summary>
public class DeviceCamera : DeviceCamera_WebCamTexture
{
    // -----------------------------------------------------------------------------------------------------------------
    // singleton
    private static DeviceCamera _instance;
    public static DeviceCamera instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject gameObject = new GameObject("DeviceCamera");
                _instance = gameObject.AddComponent<DeviceCamera>();
                DontDestroyOnLoad(gameObject);
            }
            return (_instance);
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// The device's album: the Album folder beside the player's files.
    /// </summary>
    private static string AlbumPath
    {
        get
        {
            return (Path.Combine(Application.persistentDataPath, "Album"));
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Copies a photo or video file into the device's album under its own name; false when the file is missing or
    /// cannot be copied.
    /// </summary>
    public bool CopyFileToDeviceAlbum(string pathToFile)
    {
        if (!File.Exists(pathToFile))
        {
            Debug.LogError("CopyFileToDeviceAlbum(): no file at " + pathToFile);
            return (false);
        }

        try
        {
            Directory.CreateDirectory(AlbumPath);
            File.Copy(pathToFile, Path.Combine(AlbumPath, Path.GetFileName(pathToFile)), true);
        }
        catch (Exception ex)
        {
            Debug.LogError("CopyFileToDeviceAlbum(): cannot copy " + pathToFile + "\n" + ex.Message);
            return (false);
        }
        return (true);
    }
}
