/*
 * Checks the cursor that follows the UI element under the pointer: buttons and text inputs each
 * get the cursor of their kind from the cursor settings, anything else gets the system's arrow,
 * and every change is printed to the console. The constructor installs two known cursors; the
 * shipped-settings test resets the engine to read the settings it ships with.
 */
using System;
using DALVERO.Core;
using DALVERO.Core.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CursorSettingsTests : IDisposable
{
    public CursorSettingsTests()
    {
        Engine.Reset();
        var hand = new Texture2D(32, 32) { name = "hand" };
        var beam = new Texture2D(32, 32) { name = "beam" };
        CursorSettingsStorage.instance.settings = new[]
        {
            new CursorSettingsStorage.CursorSetting { cursorTexture = hand, targetType = CursorSettingsStorage.TargetType.Button, hotspot = new Vector2(4, 2) },
            new CursorSettingsStorage.CursorSetting { cursorTexture = beam, targetType = CursorSettingsStorage.TargetType.TextInput, hotspot = new Vector2(16, 16) }
        };
    }

    public void Dispose()
    {
        CursorSettingsStorage.instance.settings = null;
    }

    static UIButton Button(Transform canvas, string name, float x)
    {
        var button = new GameObject(name).AddComponent<UIButton>();
        button.targetGraphic = button.gameObject.AddComponent<Image>();
        button.transform.SetParent(canvas, false);
        ((RectTransform)button.transform).anchoredPosition = new Vector2(x, 0);
        return button;
    }

    [Fact]
    public void HoveringAButtonShowsTheButtonCursorUntilThePointerLeaves()
    {
        var canvas = new GameObject("canvas").AddComponent<Canvas>();
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        var play = Button(canvas.transform, "play", 0);
        new GameObject("events").AddComponent<EventSystem>();
        Engine.Frame();

        using (var console = new ConsoleCapture())
        {
            // A tap puts the pointer at the screen centre, over the play button.
            Engine.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
            Engine.Frame();
            Assert.Same(play, CursorSettings.instance.Target);
            Assert.Contains("Cursor: hand, hot spot at (4.0, 2.0)", console.Text);

            // (10,10) lands away from the button, so the target becomes null.
            Engine.Tap(new Vector2(10, 10));
            Engine.Frame();
            Assert.Null(CursorSettings.instance.Target);
            Assert.Contains("Cursor: the system's arrow", console.Text);
        }
    }

    [Fact]
    public void TheShippedSettingsGiveButtonsAndTextInputsTheirCursors()
    {
        Engine.Reset();
        using (var console = new ConsoleCapture())
        {
            CursorSettings.instance.Target = new GameObject("button").AddComponent<Button>();
            CursorSettings.instance.Target = new GameObject("field").AddComponent<InputField>();
            // After the reset the shipped settings apply: their textures have no name, and the
            // button's hot spot is (10,2).
            Assert.Equal("Cursor: , hot spot at (10.0, 2.0)\nCursor: , hot spot at (16.0, 16.0)\n", console.Text.Replace("\r", ""));
        }
    }

    [Fact]
    public void TheCursorIsKeptBetweenTargetsOfTheSameKindAndChangesWithTheKind()
    {
        var cursor = CursorSettings.instance;
        var first = new GameObject("first").AddComponent<Button>();
        var second = new GameObject("second").AddComponent<Button>();
        var field = new GameObject("field").AddComponent<InputField>();
        using (var console = new ConsoleCapture())
        {
            cursor.Target = first;
            cursor.Target = second;
            // The second button is of the same kind as the first, so no second line is printed.
            Assert.Equal("Cursor: hand, hot spot at (4.0, 2.0)\n", console.Text.Replace("\r", ""));

            cursor.Target = field;
            cursor.Target = new GameObject("plain");
            cursor.Target = null;
            // The plain object and null both have no kind, so the arrow is printed only once.
            Assert.Equal("Cursor: hand, hot spot at (4.0, 2.0)\nCursor: beam, hot spot at (16.0, 16.0)\nCursor: the system's arrow\n",
                console.Text.Replace("\r", ""));
        }
    }
}
