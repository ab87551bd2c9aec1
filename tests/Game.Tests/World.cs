using System.Reflection;
using DALVERO.Core;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>What tests start from: a clean world, and the scenes' parts they build.</summary>
static class World
{
    /// <summary>
    /// A clean world for the house: the engine's, the game's statics that outlive a scene, a phone in English, and
    /// the host's scenes registered.
    /// </summary>
    public static void ResetForTheHouse()
    {
        Engine.Reset();
        Monster.DestroyList();
        Monster.someMonsterPouncing = false;
        Monster.summonVolume = 0;
        Progression.startingNight = -1;
        Application.systemLanguage = SystemLanguage.English;
        LocalizedStringEntry.CurrentLanguage = SystemLanguage.English;
        Engine.SetScreenDpi(441);
        Scenes.Register();
        // The gaze's shared cooldown is static, and the clock starts again at zero in every test.
        typeof(LookyLoo).GetField("lastUniversalFiring", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1f);
    }

    /// <summary>An overlay canvas under an event system, as a scene holds it: its units are screen pixels.</summary>
    public static RectTransform OverlayCanvas()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        return (RectTransform)Scenes.Canvas("Canvas");
    }

    /// <summary>A mouse drag with the left button, from one screen point to another.</summary>
    public static void DragMouse(Vector2 from, Vector2 to)
    {
        Engine.MoveMouse(from);
        Engine.HoldKey(KeyCode.Mouse0, true);
        Frames(2);
        Engine.MoveMouse(to);
        Frames(3);
        Engine.HoldKey(KeyCode.Mouse0, false);
        Frames(2);
    }

    static void Frames(int count)
    {
        for (var i = 0; i < count; i++)
            Engine.Frame();
    }
}
