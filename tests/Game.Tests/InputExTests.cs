/*
 * Checks the InputEx input layer against a simulated engine: mouse taps standing in for touches,
 * virtual sticks that claim a touch, injected and consumed keys and buttons, UI hit tests, window
 * focus and the saved mouse sensitivity. The constructor resets the engine, unlocks the cursor,
 * writes the default sensitivity to PlayerPrefs and runs one frame, so every test starts from the
 * same input state. Input sent through InputEx reads at once within the frame. Engine taps and key
 * presses only show after Engine.Frame.
 */
using DALVERO.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InputExTests
{
    /// <summary>
    /// The shared InputEx instance, taken once per test after the reset.
    /// </summary>
    readonly InputEx input;

    public InputExTests()
    {
        Engine.Reset();
        Cursor.lockState = CursorLockMode.None;
        // The key is written before the instance is read, so a value left by an earlier run cannot
        // change the sensitivity.
        PlayerPrefs.SetFloat("InputEx.instance.MouseSensitivity", InputEx.DefaultSensitivity);
        input = InputEx.instance;
        Engine.Frame();
    }

    [Fact]
    public void EmulatesATouchWithTheMouseAndLetsAVirtualStickTakeIt()
    {
        Engine.Tap(new Vector2(100, 200));
        Engine.Frame();
        Assert.Equal(new Vector3(100, 200, 0), input.MousePosition);
        // On the tap's frame the button reads as down and held, and counts as a click.
        Assert.True(input.GetMouseButtonDown(0) && input.GetMouseButton(0) && input.ClickedThisFrame);
        Assert.True(input.GetTouchDown(0));
        Assert.Equal(new Vector2(100, 200), input.GetTouchDownPos(0));
        Engine.Frame();
        // The next frame reports the release.
        Assert.True(input.GetMouseButtonUp(0));
        Assert.False(input.GetMouseButton(0));

        input.AddVirtualStickStationary(new Rect(0, 0, 400, 400), "Horizontal", "Vertical", false);
        Engine.Tap(new Vector2(300, 100));
        Engine.Frame();
        // The stick covers 0–400 on each axis with its centre at 200. The tap at x 300 is 100 past
        // centre over a half-width of 200, giving 0.5; y 100 is 100 short of centre, giving -0.5.
        Assert.Equal(0.5f, input.GetAxis("Horizontal"), 3);
        Assert.Equal(-0.5f, input.GetAxisRaw("Vertical"), 3);
        // The stick takes the touch, so the mouse button no longer reports it as down.
        Assert.True(input.GetTouchHandled(0));
        Assert.False(input.GetMouseButtonDown(0));
        Assert.Same(input.GetVirtualStick(0), input.GetVirtualStickForAxis("Vertical"));
    }

    [Fact]
    public void InjectsAndConsumesInputAndTellsWhenThePointerIsOverTheUi()
    {
        input.SendButtonDown("Jump");
        // An injected button reads as down and held at once, without a frame.
        Assert.True(input.GetButtonDown("Jump") && input.GetButton("Jump"));
        input.SendButtonUp("Jump");
        Assert.True(input.GetButtonUp("Jump"));
        Assert.False(input.GetButton("Jump"));

        Engine.Tap(new Vector2(10, 10));
        Engine.Frame();
        Assert.True(input.GetKeyDown(KeyCode.Mouse0));
        input.ConsumeMouseButtons();
        // Consuming the mouse buttons also clears the Mouse0 key, both down and held.
        Assert.False(input.GetKeyDown(KeyCode.Mouse0) || input.GetKey(KeyCode.Mouse0));

        var canvas = new GameObject("canvas").AddComponent<Canvas>();
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        // The panel sits at the canvas centre with a default RectTransform size of 100 × 100. A
        // tap in the middle of the screen lands on it; the pointer before that tap does not.
        new GameObject("panel").AddComponent<Image>().transform.SetParent(canvas.transform, false);
        new GameObject("events").AddComponent<EventSystem>();
        Engine.Frame();
        Assert.False(input.IsPointerOverUi());
        Engine.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
        Engine.Frame();
        Assert.True(input.IsPointerOverUi());
    }

    [Fact]
    public void WhileTheWindowIsNotFocusedThePointerIsNotRead()
    {
        Engine.Tap(new Vector2(100, 100));
        Engine.Frame();
        Assert.Equal(100f, input.MousePosition.x);

        Engine.SendToAll("OnApplicationFocus", false);
        Assert.False(FocusHandler.instance.Focused);
        Engine.Tap(new Vector2(500, 300));
        Engine.Frame();
        // Without focus, the new tap changes neither the position nor the button state.
        Assert.Equal(100f, input.MousePosition.x);
        Assert.False(input.GetMouseButtonDown(0));

        Engine.SendToAll("OnApplicationFocus", true);
        Engine.Frame();
        Assert.True(FocusHandler.instance.Focused);
        // One frame after focus returns, the pointer reads the latest tap's position.
        Assert.Equal(new Vector3(500, 300, 0), input.MousePosition);
    }

    [Fact]
    public void AnInjectedKeyIsDownForOneFrameAndHeldUntilReleased()
    {
        input.SendKeyDown(KeyCode.Space);
        Assert.True(input.GetKeyDown(KeyCode.Space) && input.GetKey(KeyCode.Space));

        Engine.Frame();
        // No tap has been made since the reset, so the pointer still reads zero.
        Assert.Equal(Vector3.zero, input.MousePosition);
        Assert.False(input.GetKeyDown(KeyCode.Space));
        // The injected key stays held across frames until it is released.
        Assert.True(input.GetKey(KeyCode.Space));

        input.SendKeyUp(KeyCode.Space);
        Assert.False(input.GetKey(KeyCode.Space));
    }

    [Fact]
    public void WhatIsSentOrConsumedBeforeAFramesFirstReadHoldsForThatFrameOnly()
    {
        input.SendKeyDown(KeyCode.Space);
        Engine.Frame();
        // The key sent before the frame was down only for the sending frame, so after Frame it
        // reads as held but not down.
        Assert.False(input.GetKeyDown(KeyCode.Space));
        Assert.True(input.GetKey(KeyCode.Space));

        Engine.Tap(new Vector2(10, 10));
        Engine.Frame();
        // Consumed after the frame ran but before any read, the tap reads neither down nor held.
        input.ConsumeMouseButtons();
        Assert.False(input.GetMouseButtonDown(0) || input.GetMouseButton(0));
    }

    [Fact]
    public void ConsumingAKeyTakesOnlyThatCharacterFromTheTypedString()
    {
        Engine.PressKey(KeyCode.A);
        Engine.PressKey(KeyCode.D);
        Engine.Frame();
        Assert.Equal("ad", input.InputString);

        input.ConsumeKey(KeyCode.A);
        // Only the consumed character is taken from the string; the others keep their order.
        Assert.Equal("d", input.InputString);

        // Consumed keys last for the frame only.
        Engine.PressKey(KeyCode.A);
        Engine.Frame();
        Assert.Equal("a", input.InputString);
    }

    [Fact]
    public void TheMouseSensitivityIsSavedReadBackAndMovesALockedPointer()
    {
        input.MouseSensitivity = 0.5f;
        Assert.Equal(0.5f, input.MouseSensitivity);
        // The setter writes the value to PlayerPrefs under this key.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("InputEx.instance.MouseSensitivity", 0f));

        Engine.Tap(new Vector2(100, 100));
        Engine.Frame();
        Assert.Equal(100f, input.MousePosition.x);

        // Locked, the pointer moves by the mouse's motion (10 pixels: 1 on the axis) times 0.5² × 30.
        Cursor.lockState = CursorLockMode.Locked;
        Engine.Tap(new Vector2(110, 100));
        Engine.Frame();
        // 100 + 1 × 0.25 × 30 = 107.5.
        Assert.Equal(107.5f, input.MousePosition.x, 3);
        Cursor.lockState = CursorLockMode.None;

        // A new run starts from the saved value.
        Engine.Reset();
        var next = InputEx.instance;
        Engine.Frame();
        Assert.Equal(0.5f, next.MouseSensitivity);
        // The default goes back so that other tests and runs start from it.
        PlayerPrefs.SetFloat("InputEx.instance.MouseSensitivity", InputEx.DefaultSensitivity);
    }
}
