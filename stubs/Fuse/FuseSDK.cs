// Stand-in for the Fuse ads SDK's FuseSDK: the ad service's session and its ad events. The session starts on first
// use of the SDK (a handler added to SessionStartReceived, an ad preloaded) and raises SessionStartReceived; from
// then on the SDK is connected. No ad is ever shown here.
using System;
using UnityEngine;

public static class FuseSDK
{
    static bool sessionStarted;
    static Action sessionStartReceived;

    /// <summary>Raised once the session has started; a handler added later than that is not called.</summary>
    public static event Action SessionStartReceived
    {
        add
        {
            sessionStartReceived += value;
            StartSession();
        }
        remove { sessionStartReceived -= value; }
    }

#pragma warning disable 67, 414 // No ad is shown, so neither is raised.
    public static event Action AdFailedToDisplay;
    public static event Action<int, int> AdDidShow;
#pragma warning restore 67, 414

    /// <summary>As the app first finds the SDK: no session, nobody listening.</summary>
    internal static void Reset()
    {
        sessionStarted = false;
        sessionStartReceived = null;
        AdFailedToDisplay = null;
        AdDidShow = null;
    }

    static void StartSession()
    {
        if (sessionStarted)
            return;
        sessionStarted = true;
        if (sessionStartReceived != null)
            sessionStartReceived();
    }

    /// <summary>True once the session has started.</summary>
    public static bool Connected()
    {
        return sessionStarted;
    }

    public static void PreloadAdForZoneID(string zoneId)
    {
        StartSession();
        Debug.Log("FuseSDK: no ad to preload for zone " + zoneId + " (no ads here)");
    }
}
