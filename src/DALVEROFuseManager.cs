/*
 * Subscribes to FuseSDK session and ad events on Start and persists across scene loads; a started
 * session triggers an ad preload, and CanPlayAds decides whether ads may run.
 */
using UnityEngine;
using SharedCore.Util;

public class DALVEROFuseManager : MonoBehaviour {
    void Start() {
        FuseSDK.SessionStartReceived += GotSessionStarted;
        FuseSDK.AdFailedToDisplay += FuseSDK_AdFailedToDisplay;
        FuseSDK.AdDidShow += FuseSDK_AdDidShow;
        DontDestroyOnLoad(this);
    }

    void FuseSDK_AdDidShow(int arg1, int arg2) {
    }

    void FuseSDK_AdFailedToDisplay() {
    }

    void Update() {

    }

    void GotSessionStarted() {
        FuseSDK.PreloadAdForZoneID("YOUR_FUSE_ZONE_ID");
    }

    public static bool CanPlayAds() {
        //standard test, can tweak further later
        if (!FuseSDK.Connected() || SystemInfo.deviceModel.Contains("Kindle") || SystemInfo.systemMemorySize < 600 || Progression.instance.night == 0) {
            return false;
        }

        return true;
    }
}
