using UnityEngine;
using DALVERO.Core;

/// <summary>
/// The player's choices that outlive a scene: the control mode and the reversed touch controls. It is made once,
/// with the framework, before the menu loads; the menu's buttons send it their selections.
/// </summary>
public class LevelLogic : MonoBehaviour
{
    public static LevelLogic instance { get; private set; }

    public CameraController.Mode mode = CameraController.Mode.VR;
    public bool reverseControls;
    public int night;

    /// <summary>
    /// The scene of the house, where the nights are played.
    /// </summary>
    public string levelScene = "house";

    /// <summary>
    /// Sets up what must exist before the menu: the framework, then this object, kept across scenes, and the debug
    /// menu. Later calls do nothing.
    /// </summary>
    public static void InitializeSystem()
    {
        if (instance != null)
            return;
        // The first use of the ServiceLocator boots the framework.
        _ = ServiceLocator.instance;
        var go = new GameObject("LevelLogic");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<LevelLogic>();
        DALVERO.Core.UI.DebugMenu.Create();
    }

    public void SetReverseTouch(bool reverse)
    {
        reverseControls = reverse;
    }

    /// <summary>
    /// Menu message: the control mode chosen, by its index in CameraController.Mode.
    /// </summary>
    void SetMode(int selection)
    {
        mode = (CameraController.Mode)selection;
    }

    /// <summary>
    /// Menu message: the night to play, counted from 0.
    /// </summary>
    void SetNight(int selection)
    {
        night = selection;
    }

    /// <summary>
    /// Menu message: starts play at the chosen night in the house.
    /// </summary>
    void Play()
    {
        Progression.startingNight = night;
        LevelUtil.LoadLevel(levelScene);
    }
}
