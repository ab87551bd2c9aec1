// The scene builders: what Unity would load from the game's scene files, made in code. Each builder creates the
// GameObjects and components of one scene, only those the game's jobs need; the engine wakes them once built.
using UnityEngine;

public static class Scenes
{
    /// <summary>The scene the game starts in.</summary>
    public const string First = "preloader";

    public static void Register()
    {
        Engine.RegisterScene(First, BuildPreloader);
    }

    static void BuildPreloader()
    {
    }
}
