/*
 * Tests the UI widget layer against the engine harness: styled buttons with callbacks, sounds,
 * tooltips, cursor targeting and dragging, localized and styled text, images, toggles, a scrollbar
 * attached to a pooled list, and event controllers driven by strings. Input is simulated with
 * mouse moves, clicks and held keys at screen points. Frames are advanced after each input so the
 * pointer events are handled before the assertions. Styles and widgets are built inside
 * Engine.Build, and the asserts after it check that each widget took its values from its style.
 */
using System.Collections.Generic;
using System.Linq;
using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class WidgetTests
{
    /// <summary>
    /// The point where the tests aim the pointer at the widgets they place in the middle.
    /// </summary>
    static readonly Vector2 Middle = new Vector2(960, 540);

    /// <summary>
    /// Runs before every test, because xUnit creates a new instance for each one.
    /// </summary>
    public WidgetTests()
    {
        Engine.Reset();
    }

    /// <summary>
    /// Defaults to two frames, the pause the tests leave after each simulated input before they
    /// assert.
    /// </summary>
    static void Frames(int count = 2)
    {
        for (var i = 0; i < count; i++)
            Engine.Frame();
    }

    /// <summary>A button of that size in the middle of the screen, with an image to be pointed at.</summary>
    static UIButton Button(Transform parent, UIButtonStyle style = null)
    {
        var go = new GameObject("Knob");
        go.AddComponent<UIImage>();
        var button = go.AddComponent<UIButton>();
        button.customButtonStyle = style;
        // Passing false keeps the local layout instead of the world position, so size and place
        // are relative to the parent.
        button.transform.SetParent(parent, false);
        button.rectTransform.sizeDelta = new Vector2(200, 100);
        return button;
    }

    [Fact]
    public void AButtonRunsItsCallbacksSoundsTooltipAndCursorTargetFromThePointer()
    {
        // Registers a prefab whose children carry the four sound names, then loads it so
        // MasterAudio has those sound groups before the style names them.
        Engine.AddPrefab("_Clicks", root =>
        {
            root.AddComponent<DynamicSoundGroupCreator>();
            foreach (var sound in new[] { "Click1", "Click2", "Click3", "Hover" })
                new GameObject(sound).transform.SetParent(root.transform);
        });
        MasterAudioIntegration.LoadSoundGroupCreator(new AssetManagerRef("_Clicks"));
        var style = ScriptableObject.CreateInstance<UIButtonStyle>();
        // The style tints red on hover, plays the three click sounds in forward sequence and plays
        // Hover on pointer enter. The asserts after Build check that the button copied these into
        // its own transition, colours and sound events.
        style.transition = UIButtonStyle.UIButtonTransition.ColorTintCustom;
        Scenes.Set(style.TransitionColor, "_hover", Color.red);
        style.soundEvents.Add(new ButtonSoundEvent { eventType = ButtonSoundEvent.ButtonSoundEventType.OnClick, soundSelectionType = ButtonSoundEvent.ButtonSoundSelectionType.ForwardSequence, sounds = new[] { "Click1", "Click2", "Click3" } });
        style.soundEvents.Add(new ButtonSoundEvent { eventType = ButtonSoundEvent.ButtonSoundEventType.OnPointerEnter, sounds = new[] { "Hover" } });
        UIButton button = null;
        Text tip = null;
        Engine.Build(() =>
        {
            var canvas = World.OverlayCanvas();
            button = Button(canvas, style);
            var overlay = new GameObject("Tooltip").AddComponent<TooltipOverlay>();
            overlay.transform.SetParent(canvas, false);
            tip = new GameObject("Tip").AddComponent<Text>();
            tip.transform.SetParent(overlay.transform, false);
            // Scenes.Set assigns the overlay's _text member, so the tooltip appears in this Text.
            Scenes.Set(overlay, "_text", tip);
        });
        Assert.Equal(Selectable.Transition.ColorTint, button.transition);
        Assert.Equal(Color.red, button.colors.highlightedColor);
        Assert.Contains(button.soundEvents[0], new HashSet<ButtonSoundEvent>(style.soundEvents));
        int left = 0, right = 0;
        var hovering = false;
        button.SetClickEvent(() => left++);
        // Left and right clicks get separate callbacks, and the counters below track them apart.
        button.SetClickEvent(() => right++, PointerEventData.InputButton.Right);
        button.SetHoverEvents(() => hovering = true, () => hovering = false);
        button.Tooltip = "Turn the knob";
        Frames();

        using (var console = new ConsoleCapture())
        {
            // Moving onto the button fires the hover callback, makes the button the cursor target
            // and shows the tooltip.
            Engine.MoveMouse(Middle);
            Frames();
            Assert.True(hovering);
            Assert.Same(button, CursorSettings.instance.Target);
            Assert.True(tip.isActiveAndEnabled);
            Assert.Equal("Turn the knob", tip.text);

            // Two left clicks and one right click give left 2 and right 1, and clicking hides the
            // tooltip. The right click also plays a click sound. The sequence starts at Click2 and
            // wraps after Click3, so the log reads Hover, Click2, Click3, Click1. Substring(13)
            // removes the 13-character "MasterAudio: " prefix.
            Engine.Click(Middle, 0);
            Frames();
            Engine.Click(Middle, 0);
            Frames();
            Engine.Click(Middle, 1);
            Frames();
            Assert.Equal(2, left);
            Assert.Equal(1, right);
            Assert.False(tip.isActiveAndEnabled);
            Assert.Equal(new[] { "plays Hover", "plays Click2", "plays Click3", "plays Click1" },
                console.Text.Split('\n').Where(line => line.StartsWith("MasterAudio: ")).Select(line => line.Substring(13).Trim()));
        }

        // Moving off the button ends the hover and clears the cursor target.
        Engine.MoveMouse(Vector2.zero);
        Frames();
        Assert.False(hovering);
        Assert.Null(CursorSettings.instance.Target);
    }

    [Fact]
    public void AButtonDragsOnlyPastItsThresholdInCanvasSpace()
    {
        UIButton button = null;
        Engine.Build(() => button = Button(World.OverlayCanvas()));
        Vector3? began = null;
        var moved = Vector3.zero;
        var released = false;
        button.EnableDragging = true;
        // With a threshold of 10, the first move of (6, 7) is about 9.2 from the press, which is
        // under it, so no drag begins.
        button.DraggingThresholdDistance = 10;
        button.SetDragFunctions(at => began = at, (start, now, delta) => moved += delta, () => released = true);

        Engine.MoveMouse(Middle);
        Engine.HoldKey(KeyCode.Mouse0, true);
        Frames();
        Engine.MoveMouse(Middle + new Vector2(6, 7));
        Frames();
        Assert.Null(began);

        // The move to 30 above the press passes the threshold, so the drag begins with the offset
        // (0, 30). The deltas then add up to the full 50, and releasing the key ends the drag.
        Engine.MoveMouse(Middle + new Vector2(0, 30));
        Frames();
        Engine.MoveMouse(Middle + new Vector2(0, 50));
        Frames();
        Engine.HoldKey(KeyCode.Mouse0, false);
        Frames();
        Assert.Equal(new Vector3(0, 30, 0), began);
        Assert.Equal(new Vector3(0, 50, 0), moved);
        Assert.True(released);
    }

    [Fact]
    public void TextsShowLocalizedAndStyledTextAndImagesAndTogglesTakeTheirStyles()
    {
        var red = ScriptableObject.CreateInstance<UIColor>();
        red.color = Color.red;
        var title = ScriptableObject.CreateInstance<UIFontStyle>();
        title.size = 30;
        title.emphasis = FontStyle.Bold;
        title.color = red;
        title.shadow = true;
        title.shadowData.distance = new Vector2(2, -2);
        // Registered under these paths so that style tags passed to ParseStyle can name them.
        Engine.AddAsset("Styles/Title", title);
        var plain = ScriptableObject.CreateInstance<UIFontStyle>();
        plain.size = 20;
        Engine.AddAsset("Styles/Plain", plain);
        var imageStyle = ScriptableObject.CreateInstance<UIImageStyle>();
        imageStyle.color = red;
        imageStyle.fillType = Image.Type.Filled;
        imageStyle.filledTypeData.fillAmount = 0.25f;
        var toggleStyle = ScriptableObject.CreateInstance<UIToggleStyle>();
        toggleStyle.isOn = true;
        toggleStyle.transition = Selectable.Transition.None;
        UIText label = null, styled = null;
        UIImage image = null;
        UIToggle toggle = null;
        Engine.Build(() =>
        {
            var canvas = World.OverlayCanvas();
            label = new GameObject("Label").AddComponent<UIText>();
            label.localizedString = new ManagedEntryRef(1002, null);
            styled = new GameObject("Styled").AddComponent<UIText>();
            // The shadow and outline are added first, so the style can switch the shadow on and
            // leave the outline off.
            DALVERO.Core.Util.AddShadowAndOutline(styled);
            styled.customFontStyle = title;
            image = new GameObject("Image").AddComponent<UIImage>();
            image.customImageStyle = imageStyle;
            toggle = new GameObject("Toggle").AddComponent<Image>().gameObject.AddComponent<UIToggle>();
            toggle.customToggleStyle = toggleStyle;
            toggle.transform.SetParent(canvas, false);
        });

        // Entry 1002 is a format with two placeholders, and SetLocalizedText fills them in order.
        Assert.Equal("Night {0} of {1}", label.text);
        label.SetLocalizedText("1", "3");
        Assert.Equal("Night 1 of 3", label.text);
        Assert.Equal(30, styled.fontSize);
        Assert.Equal(FontStyle.Bold, styled.fontStyle);
        Assert.Equal(Color.red, styled.color);
        Assert.True(styled.shadow.enabled);
        Assert.Equal(new Vector2(2, -2), styled.shadow.effectDistance);
        Assert.False(styled.outline.enabled);
        // ParseStyle turns a known style tag into size, colour and bold tags and leaves a stray
        // closing tag as it is. The plain style sets no colour and no emphasis, so its output is
        // white and not bold.
        Assert.Equal("A <size=30><color=#FF0000><b>big</b></color></size> word", styled.ParseStyle("A <style=Styles/Title>big</style> word"));
        Assert.Equal("A</style> word", styled.ParseStyle("A</style> word"));
        Assert.Equal("<size=20><color=#FFFFFF>plain</color></size>", styled.ParseStyle("<style=Styles/Plain>plain</style>"));
        Assert.Equal(Color.red, image.color);
        Assert.Equal(Image.Type.Filled, image.type);
        Assert.Equal(0.25f, image.fillAmount);

        Assert.True(toggle.isOn);
        Assert.Equal(Selectable.Transition.None, toggle.transition);
        // The toggle is parented to the canvas at its centre and starts on because of its style. A
        // click at Middle turns it off.
        Engine.Click(Middle, 0);
        Frames(3);
        Assert.False(toggle.isOn);
    }

    [Fact]
    public void AScrollbarHandleFollowsADragAlongItsTrackAndReportsWhereItIs()
    {
        UIScrollbar bar = null;
        Engine.Build(() =>
        {
            var panel = new GameObject("Panel").AddComponent<RectTransform>();
            panel.SetParent(World.OverlayCanvas(), false);
            panel.sizeDelta = new Vector2(300, 400);
            var list = new GameObject("List").AddComponent<RectTransform>();
            DALVERO.Core.Util.ResetAnchors(list, panel, DALVERO.Core.Util.AnchorPreset.FullStretchXY);
            var scrolling = list.gameObject.AddComponent<ScrollingPoolList>();
            Scenes.Set(scrolling, "_maskEnabled", false); // a mask would clip the bar, which sits beside the list
            bar = UIScrollbar.CreateUIScrollBar(scrolling);
            bar.GetComponentInChildren<UIButton>().gameObject.AddComponent<Image>(); // the handle's art, as a prefab has it
        });
        var reported = new List<float>();
        // Collects every percentage the bar reports, so the last entry is where the handle ended
        // up.
        bar.Event_SetScrollPercentage = p => reported.Add(p);
        bar.SetScrollPercent(0, 0.25f);
        Frames();
        var handle = bar.GetComponentInChildren<UIButton>().rectTransform;
        // A quarter of the way along puts the handle at 150.
        Assert.Equal(new Vector2(0, 150), handle.anchoredPosition);

        // The drag starts at the handle's own position so that the press lands on it.
        Vector2 grab = handle.TransformPoint(Vector3.zero);
        World.DragMouse(grab, grab + new Vector2(40, -150));
        // A drag of 150 down moves the handle from 150 to 0 and reports half. The 40 to the side
        // does not move it.
        Assert.Equal(new Vector2(0, 0), handle.anchoredPosition);
        Assert.Equal(0.5f, reported[reported.Count - 1], 3);

        // Starts where the first drag left the handle. A drag far past the end stops the handle at
        // -150 and reports 1.
        World.DragMouse(grab + new Vector2(0, -150), grab + new Vector2(0, -900));
        Assert.Equal(new Vector2(0, -150), handle.anchoredPosition);
        Assert.Equal(1f, reported[reported.Count - 1], 3);
    }

    [Fact]
    public void EventControllersSetWhatTheirStringsName()
    {
        var go = new GameObject("Target");
        var rect = go.AddComponent<RectTransform>();
        var text = go.AddComponent<UIText>();
        go.AddComponent<Shadow>();
        var animator = go.AddComponent<Animator>();
        var image = go.AddComponent<Image>();
        image.material = new Material((Shader)null);
        var transforms = go.AddComponent<TransformEventController>();
        var texts = go.AddComponent<TextEventController>();
        var animations = go.AddComponent<AnimatorEventController>();
        var shader = go.AddComponent<ShaderPropertyController>();

        // Vectors are passed as numbers separated by spaces.
        transforms.Set_SizeDelta_Vec2("120 40");
        transforms.Set_AnchoredPosition_Vec2("5 6");
        transforms.Set_EulerAngles_Vec3("0 90 0");
        Assert.Equal(new Vector2(120, 40), rect.sizeDelta);
        Assert.Equal(new Vector2(5, 6), rect.anchoredPosition);
        Assert.Equal(90, rect.eulerAngles.y, 3);

        // A colour is three channels separated by spaces, so "0 1 0" is green.
        texts.Set_Color("0 1 0");
        texts.Set_Shadow_Color("1 0 0");
        // Entry 1001 is the Play string. Set_LocalizedString takes a name instead, and "last"
        // resolves to entry 1004.
        texts.Set_LocalizedString_ById(1001);
        Assert.Equal(Color.green, text.color);
        Assert.Equal(Color.red, go.GetComponent<Shadow>().effectColor);
        Assert.Equal("Play", text.text);
        texts.Set_LocalizedString("last");
        Assert.Equal(new ManagedEntryRef(1004, null), text.localizedString);
        // Called on the transform controller, this sets the text component's text straight to the
        // string given.
        transforms.SetLocalizedTextString("first");
        Assert.Equal("first", text.text);

        // Each string gives the parameter name and then its value.
        animations.SetFloat("speed 1.5");
        animations.SetBool("open true");
        Assert.Equal(1.5f, animator.GetFloat("speed"));
        Assert.True(animator.GetBool("open"));

        // The image becomes the controller's target. SetValue parses the string, and DoUpdate
        // applies it to _Glow on the image's material.
        Scenes.Set(shader, "target", image);
        shader.shaderProp = "_Glow";
        shader.SetValue("0.75");
        shader.DoUpdate();
        Assert.Equal(0.75f, shader.floatValue);
        Assert.True(image.material.HasProperty("_Glow"));
    }
}
