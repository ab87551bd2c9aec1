/*
 * Tests the headset mode on a simulated phone: touches on each half of the screen and a paired
 * controller's buttons as the two inputs, a gaze pointer that drives the event system from the
 * head or from a paired controller, drags and scrolls by pointer movement, the split-screen eye
 * views, pausing and clicking in a level, the screen fade and the walker. The constructor sets a
 * 1920 × 1080 screen at 441 dpi and clears the gaze cooldown, so each test starts alike. BuildMenu
 * and BuildLevel make the scenes, and the controller's presses only count after ConnectController.
 */
using System.Collections.Generic;
using System.Reflection;
using Merge;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HeadsetTests
{
    /// <summary>
    /// Points on the right and left halves of the 1920-wide screen, at mid height.
    /// </summary>
    static readonly Vector2 right = new Vector2(1500, 540), left = new Vector2(400, 540);

    public HeadsetTests()
    {
        Engine.Reset();
        Screen.width = 1920;
        Screen.height = 1080;
        Engine.SetScreenDpi(441);
        // The gaze's one-second cooldown after any activation is kept across levels; start without one.
        typeof(LookyLoo).GetField("lastUniversalFiring", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -10f);
    }

    /// <summary>Records the pointer events it is sent, a run of drags as one.</summary>
    class Recorder : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public readonly List<string> events = new List<string>();

        void Add(string e)
        {
            // Consecutive repeats collapse, so a run of drag events reads as one "drag".
            if (events.Count == 0 || events[events.Count - 1] != e)
                events.Add(e);
        }

        public void OnPointerEnter(PointerEventData e) { Add("enter"); }
        public void OnPointerExit(PointerEventData e) { Add("exit"); }
        public void OnPointerDown(PointerEventData e) { Add("down"); }
        public void OnPointerUp(PointerEventData e) { Add("up"); }
        public void OnPointerClick(PointerEventData e) { Add("click"); }
        public void OnBeginDrag(PointerEventData e) { Add("begin drag"); }
        public void OnDrag(PointerEventData e) { Add("drag"); }
        public void OnEndDrag(PointerEventData e) { Add("end drag"); }
    }

    /// <summary>Adds up the drags and scrolls it is sent.</summary>
    class Scroller : MonoBehaviour, IDragHandler, IScrollHandler
    {
        public Vector2 dragged, scrolled;

        public void OnDrag(PointerEventData e) { dragged += e.delta; }
        public void OnScroll(PointerEventData e) { scrolled += e.scrollDelta; }
    }

    /// <summary>Counts the gaze activations of its object.</summary>
    class Bell : MonoBehaviour
    {
        public int rung;

        void Trigger() { rung++; }
    }

    static void Frames(int count)
    {
        for (var i = 0; i < count; i++)
            Engine.Frame();
    }

    static MergeController Controller()
    {
        // Controller 0 is the one every test connects and presses.
        return MSDK.Instance.GetController(0);
    }

    /// <summary>The headset rig on a chair, a world-space menu 2 m ahead (Play at its centre, Quit 1.5 m to the
    /// right) and an event system taking the headset's input.</summary>
    static Dictionary<string, Recorder> BuildMenu()
    {
        var targets = new Dictionary<string, Recorder>();
        Engine.Build(() =>
        {
            // The rig gets its own chair; the menu's centre lies straight ahead of it at 2 m.
            Headset.BuildRig(new GameObject("Chair").transform);
            var canvas = new GameObject("Menu").AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.gameObject.AddComponent<GraphicRaycaster>();
            var rect = (RectTransform)canvas.transform;
            rect.sizeDelta = new Vector2(400, 200);
            rect.position = new Vector3(0, 0, 2);
            // At 0.01 scale the 400 × 200 canvas is 4 × 2 m, and Quit's 150 units are 1.5 m.
            rect.localScale = Vector3.one * 0.01f;
            foreach (var name in new[] { "Play", "Quit" })
            {
                var image = new GameObject(name).AddComponent<Image>();
                image.transform.SetParent(rect, false);
                ((RectTransform)image.transform).sizeDelta = new Vector2(80, 50);
                ((RectTransform)image.transform).anchoredPosition = new Vector2(name == "Play" ? 0 : 150, 0);
                targets[name] = image.gameObject.AddComponent<Recorder>();
            }
            // The input module on the event system feeds the headset's pointer into the UI.
            new GameObject("EventSystem").AddComponent<EventSystem>().gameObject.AddComponent<MergeInputModule>();
        });
        return targets;
    }

    /// <summary>
    /// A level in the headset mode: the chair (Player, CameraController with the touch camera and the headset rig,
    /// which the scene leaves off), the level's UI, Progression, and the player on a node from which a bell 3 m
    /// ahead can be reached.
    /// </summary>
    static CameraController BuildLevel(out Bell bell)
    {
        CameraController head = null;
        Bell built = null;
        Engine.Build(() =>
        {
            var chair = new GameObject("Chair");
            var player = chair.AddComponent<Player>();
            player.blinkCam = new GameObject("Blink");
            player.blinkCam.transform.SetParent(chair.transform, false);
            foreach (var z in new[] { 10f, -10f })
            {
                var lid = new GameObject("Lid").AddComponent<MeshRenderer>();
                lid.transform.SetParent(player.blinkCam.transform, false);
                lid.transform.localPosition = new Vector3(0, 0, z);
            }
            var touchCamera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            touchCamera.transform.SetParent(chair.transform, false);
            var rig = Headset.BuildRig(chair.transform);
            // The rig starts off; CameraController in VR mode turns it on, as the split-screen
            // test checks.
            rig.gameObject.SetActive(false);
            head = chair.AddComponent<CameraController>();
            head.singleCamParent = touchCamera.transform;
            head.dualCamParent = rig;
            head.mode = CameraController.Mode.VR;

            var ui = new GameObject("UI");
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            canvas.transform.SetParent(ui.transform, false);
            foreach (var name in new[] { "Peek Stick", "Options Button" })
                new GameObject(name).AddComponent<Image>().gameObject.AddComponent<Button>().transform.SetParent(canvas.transform, false);
            new GameObject("Progression").AddComponent<Progression>().uiRef = ui;

            var node = new GameObject("Node").AddComponent<PlayerNode>();
            new GameObject("Nodes").AddComponent<PlayerNodeController>().currentNode = node;
            built = new GameObject("Bell").AddComponent<Bell>();
            built.transform.position = new Vector3(0, 0, 3);
            // The bell's LookyLoo is adjacent to the player's node, so it can be reached from
            // there.
            node.adjacentNodes.Add(built.gameObject.AddComponent<LookyLoo>());
        });
        // The phone held upright in the headset, facing ahead.
        Engine.SetGyroAttitude(Quaternion.Euler(90, 0, 0));
        bell = built;
        return head;
    }

    [Fact]
    public void TouchesOnEitherHalfAreTheHeadsetsTwoButtons()
    {
        // A tap on the right half is input 0 alone: a single input, down this frame and up the
        // next.
        Engine.Tap(right);
        Engine.Frame();
        Assert.True(MergeInput.GetInputDown(0));
        Assert.False(MergeInput.GetInput(1));
        Assert.True(MergeInput.GetSingleInputDown());
        Assert.False(MergeInput.GetDoubleInputDown());
        Engine.Frame();
        Assert.True(MergeInput.GetInputUp(0));
        Assert.False(MergeInput.GetInput(0));

        // Taps on both halves in the same frame make a double input, and its end reports no single
        // input.
        Engine.Tap(left);
        Engine.Tap(right);
        Engine.Frame();
        Assert.True(MergeInput.GetDoubleInputDown());
        Assert.True(MergeInput.GetDoubleInput());
        Engine.Frame();
        Assert.True(MergeInput.GetDoubleInputUp());
        Assert.False(MergeInput.GetSingleInput());
    }

    [Fact]
    public void TheControllersButtonsCountOnlyOnceItIsConnected()
    {
        // Before the controller is connected its presses are ignored.
        Controller().Press("circle");
        Engine.Frame();
        Assert.False(MergeInput.GetInputDown(0));

        MSDK.Instance.ConnectController();
        Controller().Press("circle");
        Engine.Frame();
        Assert.True(MergeInput.GetInputDown(0));
        Assert.False(MergeInput.GetInput(1));
        Engine.Frame();
        Assert.True(MergeInput.GetInputUp(0));
        Assert.True(MergeInput.GetSingleInputUp());

        // circle and Trigger2 together are the double input, like taps on both halves.
        Controller().Press("circle");
        Controller().Press("Trigger2");
        Engine.Frame();
        Assert.True(MergeInput.GetDoubleInputDown());
        Engine.Frame();
        Assert.True(MergeInput.GetDoubleInputUp());

        // A touch on the very middle of the screen is neither button.
        Engine.Tap(new Vector2(960, 540));
        Engine.Frame();
        Assert.False(MergeInput.GetSingleInput());
    }

    [Fact]
    public void TheGazePointerSendsPointerEventsToTheUiItLooksAt()
    {
        var targets = BuildMenu();
        var play = targets["Play"].events;
        Frames(2);

        // With no controller the pointer follows the head, whose centre is on Play, so a tap sends
        // Play the whole press through to a click.
        Engine.Tap(right);
        Frames(2);
        Assert.Equal(new[] { "enter", "down", "begin drag", "drag", "end drag", "up", "click" }, play);
        var cursor = GameObject.Find("MergeCursor").transform;
        // The cursor sits where the ray meets the menu, 2 m ahead, at scale 0.05.
        Assert.Equal(2f, cursor.position.z, 3);
        Assert.Equal(0.05f, cursor.localScale.x, 3);

        // Turning the head 90° to the left takes Play out of the pointer's path, which ends with
        // exit.
        GameObject.Find("Headset Cameras").transform.rotation = Quaternion.Euler(0, -90, 0);
        Frames(2);
        Assert.Equal("exit", play[play.Count - 1]);

        // A controller, held turned as it pairs, takes the pointer: it now points where the hand points, whatever the
        // head does.
        GameObject.Find("ControllerNull").transform.rotation = Quaternion.Euler(0, 36.87f, 0);
        // tan 36.87° is 0.75, so at 2 m the hand points 1.5 m to the right, at Quit.
        MSDK.Instance.ConnectController();
        Frames(2);
        Controller().Press("circle");
        Frames(2);
        Assert.Equal(new[] { "enter", "down", "begin drag", "drag", "end drag", "up", "click" }, targets["Quit"].events);
        Assert.Equal(1.5f, cursor.position.x, 2);
        Assert.Equal(2f, cursor.position.z, 2);
    }

    [Fact]
    public void APressReleasedAwayFromItsTargetDoesNotClick()
    {
        var targets = BuildMenu();
        var play = targets["Play"].events;
        var quit = targets["Quit"].events;
        var hand = GameObject.Find("ControllerNull").transform;
        Frames(2);
        MSDK.Instance.ConnectController();
        Controller().Hold("circle", true);
        Frames(2);

        // Released on Quit: Play, pressed, hears the release but no click; Quit hears neither.
        hand.rotation = Quaternion.Euler(0, 36.87f, 0);
        Controller().Hold("circle", false);
        Frames(2);
        Assert.Equal(new[] { "enter", "down", "begin drag", "drag", "end drag", "up", "exit" }, play);
        Assert.Equal(new[] { "enter" }, quit);

        // Turned off every target while pressed: the drag and the press end there, without a click.
        Controller().Hold("circle", true);
        Frames(2);
        hand.rotation = Quaternion.Euler(0, 180, 0);
        Frames(2);
        Assert.Equal(new[] { "enter", "down", "begin drag", "drag", "end drag", "up", "exit" }, quit);
        Assert.False(GameObject.Find("MergeCursor").GetComponent<Animator>().GetBool("select"));
        Controller().Hold("circle", false);
        Frames(2);
        Assert.Equal("exit", quit[quit.Count - 1]);
    }

    [Fact]
    public void ADragAndAScrollMoveAsFarAsThePointerDoes()
    {
        // A Scroller is added to Play beside its Recorder.
        var play = BuildMenu()["Play"].gameObject.AddComponent<Scroller>();
        var hand = GameObject.Find("ControllerNull").transform;
        Frames(2);
        MSDK.Instance.ConnectController();
        Controller().Hold("circle", true);
        Frames(2);

        // Held on Play, the pointer moves 5 units a frame for five frames across it, then stays.
        for (var i = 1; i <= 5; i++)
        {
            // At 2 m, atan(0.025 i) points 0.05 i m across, 5 i units at 0.01 m a unit: 5 a frame
            // and 25 after five frames, then five still frames add nothing; the scrolls add up to
            // the same 25.
            hand.rotation = Quaternion.Euler(0, (float)(System.Math.Atan(0.025 * i) * Mathf.Rad2Deg), 0);
            Engine.Frame();
        }
        Frames(5);
        Assert.Equal(25f, play.dragged.x, 1);
        Assert.Equal(25f, play.scrolled.x, 1);
        Assert.Equal(0f, play.dragged.y, 1);
    }

    [Fact]
    public void TheHeadsetModeSplitsTheScreenBetweenTheEyes()
    {
        var head = BuildLevel(out _);
        Engine.Frame();

        // 52.75 mm viewports 2.25 mm either side of the middle, 0.68 mm above the border, at 441 pixels an inch.
        float size = 52.75f / 25.4f * 441, gap = 2.25f / 25.4f * 441, bottom = 0.68f / 25.4f * 441;
        // Worked through: size ≈ 915.9 px, gap ≈ 39.1 px and bottom ≈ 11.8 px, so the left eye
        // starts at 960 − 39.1 − 915.9 ≈ 5.0.
        var leftEye = GameObject.Find("MergeCameraLeft").GetComponent<Camera>().pixelRect;
        var rightEye = GameObject.Find("MergeCameraRight").GetComponent<Camera>().pixelRect;
        Assert.True(head.dualCamParent.gameObject.activeSelf);
        Assert.Equal(960 - gap - size, leftEye.x, 0.5);
        Assert.Equal(960 + gap, rightEye.x, 0.5);
        Assert.Equal(bottom, rightEye.y, 0.5);
        Assert.Equal(size, leftEye.width, 0.5);
        Assert.Equal(size, rightEye.height, 0.5);
        // The raycast camera still covers the whole screen.
        Assert.Equal(new Rect(0, 0, 1920, 1080), GameObject.Find("CameraRaycast").GetComponent<Camera>().pixelRect);
    }

    [Fact]
    public void InTheHeadsetADoubleInputPausesAndASingleOneClicksTheViewsCentre()
    {
        Bell bell;
        BuildLevel(out bell);
        // Ten frames let the level settle before any input.
        Frames(10);

        // Both halves at once make a double input, which pauses and doesn't ring the bell.
        Engine.Tap(left);
        Engine.Tap(right);
        Frames(2);
        Assert.True(Progression.instance.paused);
        Assert.Equal(0, bell.rung);

        // Resumed (as the pause menu does); the bell ahead, looked at for less than the gaze needs, is clicked.
        Progression.instance.Pause();
        Frames(2);
        Engine.Tap(right);
        Frames(2);
        Assert.False(Progression.instance.paused);
        Assert.Equal(1, bell.rung);
    }

    [Fact]
    public void TheHeadsetsButtonsWorkOnAPhoneWithoutAGyroscope()
    {
        // This phone reports no gyroscope.
        Engine.SetGyroscope(false);
        BuildLevel(out _);
        Frames(2);
        MSDK.Instance.ConnectController();
        // circle with Trigger2 is the double input, which pauses even without a gyroscope.
        Controller().Press("circle");
        Controller().Press("Trigger2");
        Frames(2);
        Assert.True(Progression.instance.paused);
    }

    [Fact]
    public void TheFadeDarkensAndClearsTheScreenInASecond()
    {
        var fade = new GameObject("Fade").AddComponent<MergeFade>();
        Engine.Frame();
        // The fade starts fully dark: the GUI colour's alpha is 1.
        Assert.Equal(1f, GUI.color.a);

        // FadeIn clears over about 60 frames, half way after 30 and clear after 61; FadeOut
        // darkens again in 61.
        fade.FadeIn();
        Frames(30);
        Assert.Equal(0.5f, GUI.color.a, 1);
        Frames(31);
        Assert.Equal(0f, GUI.color.a);

        fade.FadeOut();
        Frames(61);
        Assert.Equal(1f, GUI.color.a);
    }

    [Fact]
    public void TheWalkerWalksByTheControllerOrTheArrowsAndJumps()
    {
        MergePlayerController walker = null;
        Engine.Build(() =>
        {
            // A wide floor box for the walker's CharacterController to stand on.
            new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
            walker = new GameObject("Walker").AddComponent<MergePlayerController>();
            walker.gameObject.AddComponent<CharacterController>();
            walker.transform.position = new Vector3(0, 1.5f, 0);
            var pivot = new GameObject("Pivot").AddComponent<MergeCameraController>();
            pivot.transform.SetParent(walker.transform, false);
            // The pivot turns the view 90° about y, so ahead is +x and to the right is −z.
            pivot.transform.localRotation = Quaternion.Euler(0, 90, 0);
        });
        walker.allowJump = true;
        // Ten frames let the walker settle on the floor before its start is read.
        Frames(10);
        var start = walker.transform.position;

        // A second of the arrow held ahead: 1.5 m along the way the head faces (+x).
        for (var i = 0; i < 60; i++)
        {
            Engine.PressKey(KeyCode.UpArrow);
            Engine.Frame();
        }
        Assert.Equal(start.x + 1.5f, walker.transform.position.x, 1);
        Assert.Equal(start.z, walker.transform.position.z, 2);

        MSDK.Instance.ConnectController();
        // Joystick to the right: facing +x, 60 frames walk 1.5 m towards −z.
        Controller().controllerJoystickX = 1;
        Frames(60);
        Controller().controllerJoystickX = 0;
        Assert.Equal(start.z - 1.5f, walker.transform.position.z, 1);

        // Space jumps: more than 3 m up 30 frames later, and back at the start height after 120
        // more.
        Engine.PressKey(KeyCode.Space);
        Frames(30);
        Assert.True(walker.transform.position.y > start.y + 3);
        Frames(120);
        Assert.Equal(start.y, walker.transform.position.y, 2);
    }
}
