/*
 * Drives the house scene through a simulated engine and checks what the player sees and does:
 * camera modes, gaze and touch activation, blinking between nodes, doors, lights, hiding and the
 * curios. The house is loaded either directly or through the menu. Time then moves forward through
 * Wait, which counts 60 frames to a second. Each check reads the head camera or the player's
 * current node. Gaze turns the head to a named object and holds it long enough for the gaze to
 * act, so the order of Gaze calls in a test is the player's route through the house, and a target
 * only answers once the route has brought the player near it.
 */
using System.Reflection;
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HouseTests
{
    public HouseTests()
    {
        // xUnit builds a new instance for every test, so the world is reset before each one and
        // nothing from one test's scene carries into the next.
        World.ResetForTheHouse();
    }

    static void Frames(int count)
    {
        // A count of zero or less runs no frame.
        for (var i = 0; i < count; i++)
            Engine.Frame();
    }

    static void Wait(float seconds)
    {
        // The cast truncates: 0.75 s gives 45 frames, and anything under 1/60 s gives none.
        Frames((int)(seconds * 60));
    }

    /// <summary>The house loaded on its own: the touch mode its CameraController keeps without the menu.</summary>
    static void Enter(int night = 0)
    {
        // The night is set before the load, so it is in place when the house starts; the two
        // frames afterwards let the scene's objects start up before a test reads them.
        Progression.startingNight = night;
        Engine.LoadScene(House.Scene);
        Frames(2);
    }

    /// <summary>The house entered from the menu in the chosen mode: tap Mode until it shows, then gaze at Play.</summary>
    static void EnterFromMenu(string mode)
    {
        Program.Start();
        // At most three taps on Mode. If the label still does not read the wanted mode, the loop
        // stops and the test's own checks on the mode are what fail.
        for (var i = 0; i < 3 && GameObject.Find("Mode").GetComponentInChildren<Text>().text != mode; i++)
            Program.Run("tap Mode");
        // In the headset the gaze chooses; otherwise a finger held on Play does.
        Program.Run(mode == "Headset" ? "look Play" : "hold Play 1");
        // One second for the menu to change scene. The assertion fails at once if Play was not
        // chosen.
        Wait(1);
        Assert.Equal(House.Scene, Engine.Scene);
        Frames(2);
    }

    static Transform Head
    {
        // This follows whichever camera is main; in the headset mode that is the one named
        // CameraRaycast.
        get { return Camera.main.transform; }
    }

    static PlayerNode Node
    {
        get { return PlayerNodeController.instance.currentNode; }
    }

    /// <summary>Gazes at the object, as the host's look command does, for the time given.</summary>
    static void Gaze(string name, float seconds = 1.8f)
    {
        // Look only aims the head. The wait that follows is what lets the gaze act, with 1.8 s as
        // the default.
        House.Look(Head, GameObject.Find(name).transform);
        Wait(seconds);
    }

    [Fact]
    public void TheModeChosenInTheMenuIsTheHeadsAndTheGyroTurnsItInTheGyroAndHeadsetModes()
    {
        EnterFromMenu("Gyroscope");
        var cc = CameraController.instance;
        // In the gyroscope mode the level's mode and the controller's mode must agree.
        Assert.Equal(CameraController.Mode.GyroFullScreen, LevelLogic.instance.mode);
        Assert.Equal(LevelLogic.instance.mode, cc.mode);

        Engine.SetGyroAttitude(Quaternion.Euler(90, 0, 0));
        // The attitude at 90° pitch is taken as the forward reference. A 90° roll about z on top
        // of it must then turn the view by 90°, within one degree.
        cc.ResetForwardDirection();
        Frames(1);
        var ahead = Head.forward;
        Engine.SetGyroAttitude(Quaternion.Euler(0, 0, 90) * Quaternion.Euler(90, 0, 0));
        Frames(1);
        Assert.Equal(90, Vector3.Angle(ahead, Head.forward), 1);
        // At 60° pitch, 30° short of the reference, the view must point down with a y below -0.4.
        Engine.SetGyroAttitude(Quaternion.Euler(60, 0, 0));
        Frames(1);
        Assert.True(Head.forward.y < -0.4f, "tilting the phone down looks down");

        // The engine is reset and Monster.DestroyList called so that the second pass through the
        // menu starts anew.
        Engine.Reset();
        Monster.DestroyList();
        EnterFromMenu("Headset");
        Assert.Equal(CameraController.Mode.VR, CameraController.instance.mode);
        Assert.Equal("CameraRaycast", Camera.main.name);
        // In the headset mode no object named Head Camera remains.
        Assert.False(GameObject.Find("Head Camera"));
        Engine.SetGyroAttitude(Quaternion.Euler(90, 0, 0));
        CameraController.instance.ResetForwardDirection();
        Frames(1);
        ahead = Head.forward;
        Engine.SetGyroAttitude(Quaternion.Euler(0, 0, -45) * Quaternion.Euler(90, 0, 0));
        Frames(1);
        // The roll of -45° must turn the view by 45°. Vector3.Angle gives no sign, so only the
        // size of the turn is checked.
        Assert.Equal(45, Vector3.Angle(ahead, Head.forward), 1);
    }

    [Fact]
    public void ATouchDragTurnsTheViewAndTheReticleFillsWhileTheGazeRestsOnATarget()
    {
        Enter();
        Assert.Equal(CameraController.Mode.TouchOnly, CameraController.instance.mode);
        Assert.Equal("Hall Start", Node.name);
        Program.Run("drag 441 0");
        // An inch of drag turns touchToTurnSpeed degrees, to the right.
        Assert.Equal(60, Vector3.Angle(Vector3.forward, Head.forward), 1);
        Assert.True(Head.forward.x > 0);

        var reticle = GameObject.Find("Reticle").GetComponent<ReticleFiller>();
        // The gaze rests on the switch for 0.2 s (12 frames), well short of Gaze's 1.8 s. The fill
        // must then be partway, and still higher after another 0.1 s, so it climbs over time
        // rather than jumping.
        House.Look(Head, GameObject.Find("Hall Switch").transform);
        Wait(0.2f);
        var fill = reticle.GetFill();
        Assert.InRange(fill, 0.2f, 0.8f);
        Wait(0.1f);
        Assert.True(reticle.GetFill() > fill);
    }

    [Fact]
    public void GazingAtANodeBlinksThePlayerThere()
    {
        Enter();
        var lid = GameObject.Find("Upper Lid").transform;
        // With the eyes open the upper lid rests at local z 10.
        Assert.Equal(10, lid.localPosition.z, 2);

        // After 0.75 s the move has begun and the lid has come down below 9.
        Gaze("Hall By The Door", 0.75f);
        Assert.True(FindPlayer().IsMoving());
        Assert.True(lid.localPosition.z < 9, "the eyes close");
        Wait(0.3f);
        // Another 0.3 s on, the head is already at the door node's position while the blink goes
        // on. After 0.8 s more the move is over and the lid is back at 10.
        Assert.Equal(new Vector3(-0.8f, 1.5f, 3.5f), Head.position);
        Wait(0.8f);
        Assert.False(FindPlayer().IsMoving());
        Assert.Equal("Hall By The Door", Node.name);
        Assert.Equal(10, lid.localPosition.z, 2);
    }

    [Fact]
    public void GazingOpensADoorTogglesALightFlipsAnEnablerAndReadsABurnedBook()
    {
        Enter();
        var hall = GameObject.Find("Hall").GetComponent<Room>();
        // The capture gathers console output, so the cue names the game logs can be searched.
        using (var console = new ConsoleCapture())
        {
            // The hall starts lit, so the first gaze at the switch turns it off and removes the
            // lamp. A short look at Hall Start comes before the second gaze, which lights the hall
            // again.
            Gaze("Hall Switch");
            Assert.False(hall.Lit);
            Assert.False(GameObject.Find("Hall Lamp"));
            Assert.Contains("fx_light_switch", console.Text);
            Gaze("Hall Start", 0.2f);
            Gaze("Hall Switch");
            Assert.True(hall.Lit);

            Gaze("Burned Book");
            Assert.Contains("vo_burned_book", console.Text);
            // The subtitle shows 1.5 s after the book's voice cue, and the book object is gone 3 s
            // after that.
            Wait(1.5f);
            Assert.StartsWith("The puppet moves", GameObject.Find("Subtitle Text").GetComponent<Text>().text);
            Wait(3);
            Assert.False(GameObject.Find("Burned Book"));
        }

        Gaze("Hall By The Door");
        Gaze("Door");
        Assert.True(GameObject.Find("Door").GetComponent<Animator>().GetBool("open"));
        Gaze("Bedroom Middle");
        Gaze("Window");
        Gaze("Curtain Cord");
        Assert.False(GameObject.Find("Curtain"));
        // Pulling the cord removes the curtain but leaves the player at the Window node.
        Assert.Equal("Window", Node.name);
    }

    [Fact]
    public void ATextPanelTypesAtTheSpeedItIsGiven()
    {
        Enter();
        var panel = GameObject.Find("UI Chair").GetComponentInChildren<TextPanel>(true);
        // With 0.15 s per character, one second (60 frames) shows six characters: 1 / 0.15 ≈ 6.7,
        // which gives six.
        panel.MakeActive(new ManagedEntryRef(1207, null).As<LocalizedStringEntry>(), 0.15f);
        Wait(1);
        Assert.Equal("The pu", GameObject.Find("Subtitle Text").GetComponent<Text>().text);
    }

    [Fact]
    public void ALockedDoorStaysShutWithItsSoundAndTheRoomBehindItStaysOutOfReach()
    {
        // Night 1, on which the door does not open.
        Enter(1);
        Gaze("Hall By The Door");
        using (var console = new ConsoleCapture())
        {
            Gaze("Door");
            Assert.Contains("fx_door_locked", console.Text);
        }
        // The locked door's animator never gets open set.
        Assert.False(GameObject.Find("Door").GetComponent<Animator>().GetBool("open"));

        // Behind the shut door, behind a wall, and not next to the player's node: none answers the gaze.
        Gaze("Bedroom Middle");
        Gaze("Window");
        Gaze("Page 3");
        // The player has not moved, and the page's LookyLoo is still enabled, so it was never
        // activated.
        Assert.Equal("Hall By The Door", Node.name);
        Assert.True(GameObject.Find("Page 3").GetComponent<LookyLoo>().enabled);
        // Each look lasts 0.9 s. The move to Hall Start is still under way when the gaze turns
        // back to the door's node, and that look does not send the player back: the player ends at
        // Hall Start, standing still.
        Gaze("Hall Start", 0.9f);
        Gaze("Hall By The Door", 0.9f);
        Assert.Equal("Hall Start", Node.name);
        Assert.False(FindPlayer().IsMoving());
    }

    [Fact]
    public void AShortTapActivatesATargetAndALongPressDoesNot()
    {
        Enter();
        var hall = GameObject.Find("Hall").GetComponent<Room>();
        // A single tap toggles the lit hall off.
        Program.Run("tap Hall Switch");
        Assert.False(hall.Lit);

        Wait(1.1f);
        // A half-second press is no tap: the hall stays dark.
        Program.Run("hold Hall Switch 0.5");
        Assert.False(hall.Lit);
        // A tap on a node moves the player there within a second.
        Program.Run("tap Hall By The Door");
        Wait(1);
        Assert.Equal("Hall By The Door", Node.name);
    }

    [Fact]
    public void OfTargetsTappedCloseTogetherOnlyTheNearestActsAndAReticleWithoutAFaderFollowsTheFinger()
    {
        Enter();
        // The burned book, made small, lies just above the page: on screen within a tap's margin of it.
        var book = GameObject.Find("Burned Book");
        book.transform.position = new Vector3(1.5f, 1.1f, 2);
        book.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
        var reticle = GameObject.Find("Reticle").GetComponent<ReticleFiller>();
        // Clearing fader leaves the reticle without one. The hold on the switch below must then
        // run without an exception.
        Scenes.Set(reticle, "fader", null);
        using (var console = new ConsoleCapture())
        {
            Program.Run("tap Page 1");
            Wait(0.5f);
            Assert.Contains("fx_page", console.Text);
            // Only the page acts: the book's voice cue is not logged.
            Assert.DoesNotContain("vo_burned_book", console.Text);

            Program.Run("hold Hall Switch 0.5");
            Assert.DoesNotContain("Exception", console.Text);
        }
        var cursor = (Vector2)Camera.main.WorldToScreenPoint(GameObject.Find("Cursor").transform.position);
        // The cursor's screen point must lie within 2 pixels of the switch's screen point, where
        // the finger held.
        Assert.True(Vector2.Distance(Program.OnScreen(GameObject.Find("Hall Switch")), cursor) < 2, "the cursor is where the finger was");
    }

    [Fact]
    public void ALungeGoesOutAndBackAndAChainedTargetFiresAsAPlainActivation()
    {
        Enter();
        var cc = CameraController.instance;
        var start = cc.transform.position;
        // After 0.5 s the camera is 1 unit out, halfway to the point 2 ahead, and by 1.1 s it is
        // back exactly at the start.
        cc.Lunge(start + new Vector3(0, 0, 2), 1, 0.5f);
        Wait(0.5f);
        Assert.True(Vector3.Distance(start + new Vector3(0, 0, 1), cc.transform.position) < 0.05f);
        Wait(0.6f);
        Assert.Equal(start, cc.transform.position);

        // The hall's switch passes its activation on to the node by the door: the player walks there.
        var byTheDoor = GameObject.Find("Hall By The Door").GetComponent<LookyLoo>();
        // With triggerLooky set, gazing at the switch leaves the hall's light as it is, logs no
        // run cue, and marks the node as triggered.
        GameObject.Find("Hall Switch").GetComponent<LookyLoo>().triggerLooky = byTheDoor;
        using (var console = new ConsoleCapture())
        {
            Gaze("Hall Switch");
            Assert.False(GameObject.Find("Hall").GetComponent<Room>().Lit);
            Assert.DoesNotContain("fx_player_run", console.Text);
        }
        Assert.True(byTheDoor.Triggered);
        Assert.Equal("Hall By The Door", Node.name);
    }

    [Fact]
    public void AtAHidingPlaceThePlayerHidesAndPeekingMovesTheHeadToThePeekBoxsFace()
    {
        Enter();
        Gaze("Hall By The Door");
        Gaze("Door");
        Gaze("Bedroom Middle");
        Gaze("Closet");
        // The closet is a node where the player hides, and the peek stick is shown there.
        Assert.Equal("Closet", Node.name);
        Assert.True(FindPlayer().IsHiding());
        Assert.True(GameObject.Find("Peek Stick").activeSelf);

        Program.Run("hold Peek Stick 2");
        // Right after the hold the head is at x 3. Two seconds later it is at x 2.5, within 0.02
        // each time.
        Assert.True(Vector3.Distance(new Vector3(3, 1.5f, 9.5f), Head.position) < 0.02f);
        Wait(2);
        Assert.True(Vector3.Distance(new Vector3(2.5f, 1.5f, 9.5f), Head.position) < 0.02f);
        Gaze("Bedroom Middle");
        // Leaving the closet ends the hiding and removes the peek stick from the scene.
        Assert.False(FindPlayer().IsHiding());
        Assert.Null(GameObject.Find("Peek Stick"));
    }

    [Fact]
    public void TheCuriosAnswerTheGazeAsTheirKindsDoAndARoomsArtShowsWhileItIsInView()
    {
        Enter();
        // The night's first view, held: the bat behind the wall is not chased off by it.
        Wait(6);
        var bedroomArt = GameObject.Find("Art").transform.Find("Bedroom").gameObject;
        Assert.False(bedroomArt.activeSelf);
        Gaze("Hall By The Door");
        // The bedroom's art is hidden from the first view and shown once the player stands by the
        // door.
        Assert.True(bedroomArt.activeSelf);

        // The fuse box outlines under the gaze and passes its activation on to the bedroom's lights.
        var fuseBox = GameObject.Find("Fuse Box");
        Gaze("Fuse Box", 0.3f);
        // After 0.3 s of gaze the fuse box's outline has some intensity.
        Assert.True(fuseBox.GetComponent<OutlineBlinger>().intensity > 0);
        Wait(0.5f);
        Assert.False(GameObject.Find("Bedroom").GetComponent<Room>().Lit);
        // The music box's lid answers for the whole box: the gaze on it, with a finger on the screen.
        Gaze("Lid", 0.5f);
        Program.Run("hold Lid 1");
        // The Dancer object is present after the hold on the lid.
        Assert.NotNull(GameObject.Find("Dancer"));

        Gaze("Door");
        Gaze("Bedroom Middle", 3);
        Gaze("Typewriter", 0.9f);
        Gaze("Curtain", 6);
        // After six seconds on the curtain, the typewriter's page shows this full line.
        Assert.Equal("They come out when the lights go off.", GameObject.Find("Typewriter Page Text").GetComponent<Text>().text);
        // The bat flies across the room; a look chases it off.
        var bat = GameObject.Find("Bat").transform;
        var x = bat.position.x;
        Gaze("Bat", 1.2f);
        // The bat must have moved during the 1.2 s look and then been switched off.
        Assert.NotEqual(x, bat.position.x);
        Assert.False(bat.gameObject.activeSelf);
    }

    static Player FindPlayer()
    {
        // Gives the first active Player found, or null if there is none.
        return Object.FindObjectOfType<Player>();
    }
}
