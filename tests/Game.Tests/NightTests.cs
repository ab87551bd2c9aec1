/*
 * Drives whole nights in the house scene and checks the results through scene objects, private
 * fields and captured console text. Enter loads the scene at a chosen night, and its callback can
 * replace that night's events before the first frame runs. Gaze, Follow and Program.Run stand in
 * for the player. Get reads non-public fields anywhere in a type's base chain. Each test starts
 * from World.ResetForTheHouse, and Dispose clears the static starting night afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NightTests : System.IDisposable
{
    public NightTests()
    {
        // Every test starts from a freshly reset house, because earlier tests change lights,
        // pages, monsters and the static progression.
        World.ResetForTheHouse();
    }

    /// <summary>The night chosen here is not left to the tests after.</summary>
    public void Dispose()
    {
        Progression.startingNight = -1;
    }

    static void Wait(float seconds)
    {
        Program.Wait(seconds);
    }

    /// <summary>The house loaded on its own at the night given; the night is set up, but not started, when it runs.</summary>
    static void Enter(int night, System.Action<Night> setUp = null)
    {
        // Progression reads the static starting night when the scene loads, so it has to be set
        // before LoadScene.
        Progression.startingNight = night;
        Engine.LoadScene(House.Scene);
        // The callback runs after the scene is loaded and before any frame, so the events it
        // installs are the only ones the night ever checks. First throws if no Night in the scene
        // has this number.
        if (setUp != null)
            setUp(Nights.First(n => n.night == night));
        // One frame at 1/30 s lets the scene start the night.
        Wait(1 / 30f);
    }

    static IEnumerable<Night> Nights
    {
        // FindObjectsOfType returns only active Night components.
        get { return Object.FindObjectsOfType<Night>(); }
    }

    static Progression Progression
    {
        get { return Progression.instance; }
    }

    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static void Gaze(string name, float seconds = 1.8f)
    {
        // House.Look turns the camera onto the object at once; the wait that follows gives the
        // gaze time to act, 1.8 s unless a test asks for another length.
        House.Look(Camera.main.transform, GameObject.Find(name).transform);
        Wait(seconds);
    }

    static string Subtitle
    {
        get
        {
            var text = GameObject.Find("Subtitle Text");
            // Returns null when no active "Subtitle Text" object exists, which is how tests check
            // that no subtitle is shown.
            return text != null ? text.GetComponent<Text>().text : null;
        }
    }

    static object Get(object target, string name)
    {
        // GetField on a derived type does not return private fields declared in a base class, so
        // each type up the chain is searched in turn, nearest first.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
                return field.GetValue(target);
        }
        // This is reached only when no type in the chain declares the field; the exception names
        // the runtime type of the target.
        throw new System.MissingFieldException(target.GetType().Name, name);
    }

    static int Pages
    {
        get { return CollectionManager.instance.GetNumCollected("page"); }
    }

    [Fact]
    public void TheMenusPlayStartsTheNightAndARestartSetsTheHouseBackForIt()
    {
        using (var console = new ConsoleCapture())
        {
            // The program starts from its first scene, and looking at Play opens the house at
            // night 0.
            Program.Start();
            Program.Run("look Play");
            Wait(2);
            Assert.Equal(House.Scene, Engine.Scene);
            Assert.True(Progression.IsPlaying());
            Assert.Equal(0, Progression.GetNight().night);
            Assert.Equal("Hall Start", PlayerNodeController.instance.currentNode.name);
            // Two seconds in, the chapter title is showing and the intro voice has not yet played;
            // it follows within the next 3 s.
            Assert.Equal("Chapter 1: The Hall", Subtitle);
            Assert.DoesNotContain("vo_intro_1", console.Text);
            Wait(3);
            Assert.Contains("plays vo_intro_1", console.Text);
            Assert.StartsWith("Find the", Subtitle);
        }

        // The night gone wrong: a page taken, the door open, the burned book read, Slappy up.
        Gaze("Page 1", 3);
        // The five-second gaze reads the burned book, which then disappears, as the assert below
        // shows.
        Gaze("Burned Book", 5);
        Gaze("Hall By The Door");
        Gaze("Door");
        Assert.Equal(1, Pages);
        // Taking the first page has woken Slappy.
        Assert.True(Monster.GetMonster(Monster.Type.Slappy).gameObject.activeSelf);
        Assert.False(GameObject.Find("Burned Book"));

        // These night settings change before the retry, so the asserts after it show that a retry
        // applies the night's current settings.
        var night = Progression.GetNight();
        night.startWithoutBook = true;
        night.pagesToWin = 2;
        Progression.RetryButton();
        Wait(0.1f);
        var page = Find<Collectible>("Page 1");
        // The retry puts the page back at its start position, gazeable again, and sets the page
        // count back to 0.
        Assert.Equal(new Vector3(1.5f, 1, 2), page.transform.position);
        Assert.True(page.GetComponent<LookyLoo>().enabled);
        Assert.Equal(0, Pages);
        Assert.False(Find<Door>("Door").GetComponent<Animator>().GetBool("open"));
        Assert.True(GameObject.Find("Burned Book").GetComponent<LookyLoo>().enabled);
        Assert.False(Monster.GetMonster(Monster.Type.Slappy).gameObject.activeSelf);
        // With startWithoutBook set, no Magic Book appears on the retried night.
        Assert.False(GameObject.Find("Magic Book"));
        // The pagesToWin of 2 shows up as the number of things Slappy's gate requires.
        Assert.Equal(2, Monster.GetMonster(Monster.Type.Slappy).GetComponentInChildren<InventoryGate>(true).numThingsRequired);
        Assert.Equal("Hall Start", PlayerNodeController.instance.currentNode.name);
        // The night's clock reads about 0.1 s after 0.1 s of waiting, to two decimal places, so
        // the retry restarted it from zero.
        Assert.Equal(0.1f, (float)Get(night, "timeOfNight"), 2);
        Wait(1);
        Assert.Equal("Chapter 1: The Hall", Subtitle);

        // The book read just before a restart stays for the night started again.
        Gaze("Burned Book", 1);
        Progression.RetryButton();
        // Five seconds at the door would otherwise be time for the book to go.
        Gaze("Door", 5);
        Assert.True(GameObject.Find("Burned Book"));
    }

    /// <summary>An event that plays the playlist clip of its name once its condition holds.</summary>
    static NightEvent Marker(string name, NightCondition.NightConditionType type, params object[] fields)
    {
        // The fields come in name and value pairs, and a trailing name without a value is skipped.
        var condition = new NightCondition { type = type };
        for (var i = 0; i + 1 < fields.Length; i += 2)
            Scenes.Set(condition, (string)fields[i], fields[i + 1]);
        // Only a RANDOM_TIME marker repeats; every other marker fires once.
        var e = new NightEvent { name = name, repeats = type == NightCondition.NightConditionType.RANDOM_TIME };
        e.conditions.Add(condition);
        // The marker's action plays a playlist clip named after the marker, so the console shows
        // which markers fired.
        e.actions.Add(new NightAction { type = NightAction.Type.PLAY_MUSIC_CLIP, s = name });
        return e;
    }

    static void AssertFired(ConsoleCapture console, params string[] names)
    {
        // Each "playlist plays" line gives one marker name.
        var fired = Regex.Matches(console.Text, "playlist plays (.*)").Cast<Match>().Select(m => m.Groups[1].Value.Trim());
        // Names are compared sorted and without duplicates, so order and repeats do not matter,
        // but any missing or extra marker fails the assert.
        Assert.Equal(names.OrderBy(n => n), fired.Distinct().OrderBy(n => n));
    }

    [Fact]
    public void EachNightEventFiresOnceItsConditionsHold()
    {
        // This is the enum's zero value. The markers built with it take a "time" field, and with
        // "not" set the first one holds only before 1 s.
        const NightCondition.NightConditionType when = default(NightCondition.NightConditionType);
        var hall = default(Room);
        var bedroom = default(Room);
        // A new floor, made before the scene loads, for the markers that watch the player arrive
        // on and leave a floor.
        var landing = new GameObject("Landing").AddComponent<Floor>();
        // The capture is made before Enter so that it also covers the frame Enter waits.
        var console = new ConsoleCapture();
        Enter(0, night =>
        {
            hall = Find<Room>("Hall");
            bedroom = Find<Room>("Bedroom");
            // The window's player node is put on the new floor, so walking to the window arrives
            // on the landing and walking away leaves it.
            Find<PlayerNode>("Window").floor = landing;
            night.nightEvents = new List<NightEvent>
            {
                Marker("before 1 s", when, "time", 1f, "not", true),
                Marker("after 2 s", when, "time", 2f),
                Marker("every 5 s", NightCondition.NightConditionType.RANDOM_TIME, "time", 5f),
                Marker("in the first room", NightCondition.NightConditionType.IN_FIRST_ROOM),
                Marker("out of the first room", NightCondition.NightConditionType.IN_FIRST_ROOM, "not", true),
                Marker("always", NightCondition.NightConditionType.PREVIOUS_COMPLETE_DEPRECATED),
                Marker("standing 3 s", NightCondition.NightConditionType.TIME_SINCE_PLAYER_MOVED, "f", 3f),
                Marker("page 1 taken", NightCondition.NightConditionType.COLLECTED_OBJECT, "triggerObject", GameObject.Find("Page 1")),
                Marker("1 page", NightCondition.NightConditionType.COLLECTED_EXACTLY_THIS_MANY_OF_TYPE, "s", "page", "num", 1),
                Marker("2 pages", NightCondition.NightConditionType.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE, "s", "page", "num", 2),
                Marker("hall dark", NightCondition.NightConditionType.LIGHT_ON, "room", hall, "not", true),
                Marker("book seen", NightCondition.NightConditionType.OBJECT_SEEN, "triggerObject", GameObject.Find("Burned Book"), "f", 0.3f),
                Marker("cord in sight", NightCondition.NightConditionType.COLLIDER_CAMERA_CAST, "triggerObject", GameObject.Find("Curtain Cord")),
                Marker("left the start", NightCondition.NightConditionType.PLAYER_EXIT_NODE, "playerNode", Find<PlayerNode>("Hall Start")),
                Marker("came to the door", NightCondition.NightConditionType.PLAYER_ARRIVE_AT_NODE, "playerNode", Find<PlayerNode>("Hall By The Door")),
                Marker("at the door", NightCondition.NightConditionType.PLAYER_AT_NODE, "playerNode", Find<PlayerNode>("Hall By The Door")),
                Marker("door open", NightCondition.NightConditionType.DOOR_OPEN, "triggerObject", GameObject.Find("Door")),
                Marker("into the bedroom", NightCondition.NightConditionType.PLAYER_ARRIVE_IN_ROOM, "room", bedroom),
                Marker("out of the hall", NightCondition.NightConditionType.PLAYER_DEPART_ROOM, "room", hall),
                Marker("in the bedroom", NightCondition.NightConditionType.PLAYER_IN_ROOM, "room", bedroom),
                Marker("up on the landing", NightCondition.NightConditionType.PLAYER_ARRIVE_FLOOR, "triggerObject", landing.gameObject),
                Marker("off the landing", NightCondition.NightConditionType.PLAYER_ARRIVE_FLOOR, "triggerObject", landing.gameObject, "not", true)
            };
        });
        using (console)
        {
            // At 3.2 s the clock has passed 2 s and the player has stood still 3 s. The 5 s marker
            // has not yet fired, and the player is still in the first room.
            Wait(3.2f);
            AssertFired(console, "before 1 s", "after 2 s", "in the first room", "always", "standing 3 s");
            Gaze("Page 1", 3);
            // The 3 s gaze takes the night past 5 s, and the page is collected, which makes
            // exactly one page so far.
            AssertFired(console, "before 1 s", "after 2 s", "in the first room", "always", "standing 3 s", "every 5 s", "page 1 taken", "1 page");
            // Gazing at the hall switch puts the hall light out.
            Gaze("Hall Switch");
            // The book and the cord each get only 0.1 s of look before the gaze moves on; the next
            // assert shows that both markers fired all the same.
            House.Look(Camera.main.transform, GameObject.Find("Burned Book").transform);
            Wait(0.1f);
            House.Look(Camera.main.transform, GameObject.Find("Curtain Cord").transform);
            Wait(0.1f);
            Gaze("Hall By The Door");
            Gaze("Door");
            AssertFired(console, "before 1 s", "after 2 s", "in the first room", "always", "standing 3 s", "every 5 s", "page 1 taken", "1 page",
                "hall dark", "book seen", "cord in sight", "left the start", "came to the door", "at the door", "door open");
            // The walk to the bedroom, the second page and the window give the room, page-count
            // and floor markers; going back to the middle fires "off the landing".
            Gaze("Bedroom Middle");
            Gaze("Page 2", 3);
            Gaze("Window");
            Gaze("Bedroom Middle");
            AssertFired(console, "before 1 s", "after 2 s", "in the first room", "always", "standing 3 s", "every 5 s", "page 1 taken", "1 page",
                "hall dark", "book seen", "cord in sight", "left the start", "came to the door", "at the door", "door open",
                "into the bedroom", "out of the hall", "in the bedroom", "out of the first room", "2 pages", "up on the landing", "off the landing");
            // The random event repeats every 5 s of the night's clock.
            var t = (float)Get(Progression.GetNight(), "timeOfNight");
            // The repeat count is the whole number of 5 s spans in the clock, so t = 23.4 gives 4
            // plays.
            Assert.Equal((int)(t / 5), Regex.Matches(console.Text, "playlist plays every 5 s").Count);
        }
    }

    [Fact]
    public void ANightEventsActionsRunInTurnOnTheHouse()
    {
        var hall = default(Room);
        // The same pooled prefab is spawned twice below: once at the marker and once in front of
        // the camera.
        var prefab = new AssetManagerRef("_FX_LightSwitchActivate");
        var marker = new GameObject("Marker");
        marker.transform.position = new Vector3(1, 2, 3);
        Enter(1, night =>
        {
            hall = Find<Room>("Hall");
            var door = GameObject.Find("Door");
            // No chapter or intro texts, which the event's texts would queue behind.
            night.chapterTextRef = night.introTextRef = default(ManagedEntryRef);
            night.introVO = null;
            var e = new NightEvent { name = "all of it" };
            // With no type given, the condition has the enum's zero value; setting its time to 1
            // makes the event fire at 1 s of the night.
            e.conditions.Add(new NightCondition());
            Scenes.Set(e.conditions[0], "time", 1f);
            e.actions.AddRange(new[]
            {
                new NightAction { type = NightAction.Type.LIGHT_OFF, room = hall },
                new NightAction { type = NightAction.Type.DOOR_UNLOCK, obj = door },
                new NightAction { type = NightAction.Type.DOOR_OPEN, obj = door },
                new NightAction { type = NightAction.Type.ANIM_PLAY, obj = door, s = "creak" },
                new NightAction { type = NightAction.Type.ANIM_PLAY_MONSTER, monster = Monster.Type.Slappy, s = "wave" },
                new NightAction { type = NightAction.Type.OBJECT_DISABLE, obj = GameObject.Find("Curtain") },
                new NightAction { type = NightAction.Type.SOUND_PLAY, s = "fx_thunder", obj = GameObject.Find("Hall Switch") },
                new NightAction { type = NightAction.Type.SOUND_FADE, s = "fx_thunder", num = 2 },
                new NightAction { type = NightAction.Type.PLAY_VO, s = "vo_intro_1" },
                new NightAction { type = NightAction.Type.PLAY_MUSIC_CLIP, s = "storm" },
                new NightAction { type = NightAction.Type.SPAWN_PREFAB, prefab = prefab, obj = marker },
                new NightAction { type = NightAction.Type.SPAWN_PREFAB_ON_CAMERA, prefab = prefab, num = 1 },
                new NightAction { type = NightAction.Type.LOOKYLOO_ONLY_ROOM, room = hall },
                new NightAction { type = NightAction.Type.SUBTITLE_TEXT, locString = new ManagedEntryRef(1210, null), num = 2 },
                new NightAction { type = NightAction.Type.SOUND_STOP, s = "fx_thunder", delayAfterPrevious = 1 },
                new NightAction { type = NightAction.Type.LIGHT_ON, room = hall },
                new NightAction { type = NightAction.Type.DOOR_CLOSE, obj = door },
                new NightAction { type = NightAction.Type.ANIM_STOP, obj = door, s = "creak" },
                new NightAction { type = NightAction.Type.ANIM_STOP_MONSTER, monster = Monster.Type.Slappy, s = "wave" },
                new NightAction { type = NightAction.Type.OBJECT_ENABLE, obj = GameObject.Find("Curtain") },
                new NightAction { type = NightAction.Type.SET_CAMERA_TRANSFORM, obj = GameObject.Find("Hall By The Door") },
                new NightAction { type = NightAction.Type.VICTORY_DIALOG, locString = new ManagedEntryRef(1205, null), num = 1 },
                new NightAction { type = NightAction.Type.FORCE_VICTORY }
            });
            night.nightEvents = new List<NightEvent> { e };
        });
        var doorAnimator = Find<Animator>("Door");
        var slappyAnimator = Monster.GetMonster(Monster.Type.Slappy).GetComponent<Animator>();
        using (var console = new ConsoleCapture())
        {
            // At 1.1 s the event has fired, and every action before the subtitle has already run
            // in the same step.
            Wait(1.1f);
            Assert.False(hall.Lit);
            Assert.True(doorAnimator.GetBool("open"));
            Assert.True(doorAnimator.GetBool("creak"));
            Assert.True(slappyAnimator.GetBool("wave"));
            Assert.False(GameObject.Find("Curtain"));
            Assert.Contains("plays fx_thunder at Hall Switch", console.Text);
            Assert.Contains("fades out fx_thunder over 2 s", console.Text);
            Assert.Contains("plays vo_intro_1", console.Text);
            Assert.Contains("playlist plays storm", console.Text);
            Assert.Equal(hall, PlayerNodeController.instance.lookyLooOnlyRoom);
            // SPAWN_PREFAB places the prefab at the marker object's position.
            Assert.Contains(new Vector3(1, 2, 3), Spawned());
            // SPAWN_PREFAB_ON_CAMERA with num 1 places it 1 unit along the camera's negative z
            // from the camera.
            Assert.Contains(Camera.main.transform.position + new Vector3(0, 0, -1), Spawned());

            // The subtitle holds the event for its 2 s, and the sound's stop waits 1 s more; the camera's spawn goes
            // after its second.
            Wait(1.5f);
            // At 2.6 s the subtitle started at 1 s is still holding for its 2 s.
            Assert.StartsWith("Something stirs", Subtitle);
            Assert.Equal(new[] { new Vector3(1, 2, 3) }, Spawned());
            // The subtitle ends at 3 s, and the stop then waits 1 s, until about 4 s. So at 3.6 s
            // the sound is still playing, and by 4.2 s it has stopped.
            Wait(1);
            Assert.DoesNotContain("stops fx_thunder", console.Text);
            // Once the delayed stop has run, the actions after it run at once, undoing the first
            // half's light, door, animations and curtain.
            Wait(0.6f);
            Assert.Contains("stops fx_thunder", console.Text);
            Assert.True(hall.Lit);
            Assert.False(doorAnimator.GetBool("open"));
            Assert.False(doorAnimator.GetBool("creak"));
            Assert.False(slappyAnimator.GetBool("wave"));
            Assert.True(GameObject.Find("Curtain"));
            Wait(0.5f);
            // SET_CAMERA_TRANSFORM moves the player onto the node named by the object, along with
            // the camera's position.
            Assert.Equal("Hall By The Door", PlayerNodeController.instance.currentNode.name);
            Assert.Equal(new Vector3(-0.8f, 1.5f, 3.5f), Camera.main.transform.position);
            Assert.StartsWith("The mon", Subtitle);
            // At 4.7 s the victory dialog is showing but victory is not yet set; by 5.3 s the
            // FORCE_VICTORY action after it has run.
            Assert.False(Progression.IsVictory());
            Wait(0.6f);
            Assert.True(Progression.IsVictory());
        }
    }

    [Fact]
    public void GazedPagesFlyIntoTheBookUntilItIsCompleteAndAKeyOpensItsDoor()
    {
        Enter(0);
        var book = Find<Animator>("Book Model");
        var page = GameObject.Find("Page 1");
        using (var console = new ConsoleCapture())
        {
            // A 1.2 s gaze is enough to take the page, which disables its LookyLoo and lifts the
            // book.
            Gaze("Page 1", 1.2f);
            Assert.False(page.GetComponent<LookyLoo>().enabled);
            Assert.True(book.GetBool("Lift"));
            Wait(0.6f);
            // 0.6 s later the page is still in flight above a height of 2 and not yet counted; it
            // is counted 1 s after that.
            Assert.True(page.transform.position.y > 2, "the page rises on its way into the book");
            Assert.Equal(0, Pages);
            Wait(1);
            Assert.Equal(1, Pages);
            Assert.False(page.activeSelf);
            Assert.Contains("plays fx_page", console.Text);
            // One page is not a complete book.
            Assert.False((bool)Get(Progression, "bookComplete"));

            Gaze("Hall By The Door");
            Gaze("Door");
            Gaze("Bedroom Middle");
            Gaze("Page 2", 3);
            Gaze("Closet");
            Gaze("Page 3", 3);
            Assert.Equal(3, Pages);
            // The third page completes the book, which sets the flag and plays the completion
            // voice.
            Assert.True((bool)Get(Progression, "bookComplete"));
            Assert.True(Progression.IsAllPagesCollected());
            Assert.Contains("plays vo_book_complete", console.Text);
            Wait(1);
            Assert.StartsWith("The book is whole", Subtitle);
            // The book is lowered again within the next 3 s.
            Wait(3);
            Assert.False(book.GetBool("Lift"));
        }
    }

    [Fact]
    public void TheDoorLockedTonightOpensOnceItsKeyIsCollected()
    {
        Enter(1);
        Gaze("Hall By The Door");
        Gaze("Door");
        // The door is locked on night 1, so gazing at it does not open it.
        Assert.False(Find<Animator>("Door").GetBool("open"));
        Gaze("Key", 2);
        Assert.Equal(1, CollectionManager.instance.GetNumCollected("key"));
        // Collecting the key leaves the book down, unlike a page.
        Assert.False(Find<Animator>("Book Model").GetBool("Lift"));
        // With the key found, the night's event opens the door.
        Assert.True(Find<Animator>("Door").GetBool("open"));
    }

    /// <summary>Follows a monster with the gaze for the time given.</summary>
    static void Follow(string name, float seconds)
    {
        // Runs at most seconds × 60 frames, for example 30 for 0.5 s. It stops early once the
        // named object can no longer be found, such as when a captured monster is deactivated.
        for (var i = 0; i < seconds * 60 && GameObject.Find(name); i++)
        {
            House.Look(Camera.main.transform, GameObject.Find(name).transform);
            Engine.Frame(Program.FrameTime);
        }
    }

    [Fact]
    public void WithTheBookCompleteGazingAtSlappyCapturesItAndWinsTheNight()
    {
        Enter(0);
        // The first page wakes Slappy, by the window, out of sight.
        House.Look(Camera.main.transform, GameObject.Find("Hall Switch").transform);
        // CollectOne counts a page directly, without a page object or a gaze.
        CollectionManager.instance.CollectOne("page");
        Wait(0.5f);
        var slappy = Monster.GetMonster(Monster.Type.Slappy);
        Assert.True(slappy.gameObject.activeSelf);
        // With one page, Slappy is up but its gate object stays inactive.
        Assert.False(slappy.GetComponentInChildren<InventoryGate>(true).gameObject.activeSelf);
        Gaze("Hall By The Door");
        Gaze("Door");
        Gaze("Bedroom Middle");
        CollectionManager.instance.CollectOne("page");
        CollectionManager.instance.CollectOne("page");
        // Slappy cornered by the window, where it has nowhere to retreat to.
        Progression.GetNight().Fire(new NightAction { type = NightAction.Type.MONSTER_SPAWN_AI_PATROL, monster = Monster.Type.Slappy, obj = GameObject.Find("MN Window") });
        Wait(1);
        // The "Slappy Gaze" object can be found only while it is active, so three pages and Slappy
        // at the window have switched it on.
        Assert.True(GameObject.Find("Slappy Gaze"));

        using (var console = new ConsoleCapture())
        {
            // The touch mode gazes at a monster with a finger held on the screen.
            Engine.TouchDown(new Vector2(Screen.width / 2f, Screen.height / 2f));
            // Half a second of gaze on Slappy's head lifts the book.
            Follow("Slappy/Head", 0.5f);
            Assert.True(Find<Animator>("Book Model").GetBool("Lift"));
            Assert.Contains("plays fx_book_lift", console.Text);
            // The further 1.5 s completes the capture, which wins the night and stops play.
            Follow("Slappy/Head", 1.5f);
            Engine.TouchUp();
            Assert.False(slappy.gameObject.activeSelf);
            Assert.True(Progression.IsVictory());
            Assert.False(Progression.IsPlaying());
            Assert.Contains("plays fx_capture", console.Text);
            Assert.Contains("plays fx_book_close", console.Text);
            // The victory voice and the dawn dialog follow the capture within about 3.2 s.
            Wait(3.2f);
            Assert.Contains("plays vo_victory", console.Text);
            Assert.Equal("Dawn", Find<Text>("Title").text);
            Assert.Equal("The monster is back in the book.", Find<Text>("Line 1").text);
            Assert.True(GameObject.Find("Next Night"));
        }
    }

    [Fact]
    public void AWinEndsTheTextsAndVoiceTheNightWasStillShowing()
    {
        Enter(0);
        House.Look(Camera.main.transform, GameObject.Find("Hall Switch").transform);
        using (var console = new ConsoleCapture())
        {
            // Winning straight after entering cuts off the night's chapter and intro.
            Progression.Win();
            // 4.5 s later neither the intro voice nor any subtitle has appeared.
            Wait(4.5f);
            Assert.DoesNotContain("vo_intro_1", console.Text);
            Assert.Null(Subtitle);
        }
    }

    [Fact]
    public void TheWayOnStartsTheNextNightAndLeavingTheLevelEndsTheNight()
    {
        // The way back leads to the menu, which shows LevelLogic's choices: the program's first scene makes it.
        LevelLogic.InitializeSystem();
        Enter(0);
        Progression.Win();
        // The victory dialog with its Next Night button needs about 3 s to appear.
        Wait(3.1f);
        // Gazing at the button for 1.5 s moves on to the next night.
        Gaze("Next Night", 1.5f);
        // Both the progression's counter and the active Night now read night 1.
        Assert.Equal(1, Progression.night);
        Assert.Equal(1, Progression.GetNight().night);
        Assert.True(Progression.IsPlaying());
        Assert.False(GameObject.Find("Next Night"));
        Assert.False(GameObject.Find("Title"));
        Assert.True(GameObject.Find("Key"));
        Assert.StartsWith("Chapter 2", Subtitle);

        Progression.GetNight().Fire(new NightAction { type = NightAction.Type.SPAWN_PREFAB, prefab = new AssetManagerRef("_FX_LightSwitchActivate"), obj = GameObject.Find("Key") });
        // Single throws unless exactly one pooled object is active, so this also checks that only
        // one was spawned.
        var spawned = Object.FindObjectsOfType<PoolObject>().Single(p => p.gameObject.activeInHierarchy);
        Progression.BackToMainMenu();
        // Going back to the menu returns pooled objects at once; the scene change itself only
        // shows after the next frame.
        Assert.False(spawned.gameObject.activeInHierarchy);
        Wait(0.1f);
        Assert.Equal(Scenes.Menu, Engine.Scene);

        // After the last night the way on leads back to the menu.
        Enter(1);
        // Advancing from night 1 goes back to the menu rather than to another night.
        Progression.AdvanceNight();
        Wait(0.1f);
        Assert.Equal(Scenes.Menu, Engine.Scene);
    }

    [Fact]
    public void PausingStopsTheClockTheGazeAndAPageOnItsWay()
    {
        Enter(0);
        // A 1.9 s gaze has taken the first page, which is on its way to the book when the pause
        // starts.
        Gaze("Page 1", 1.9f);
        var night = Progression.GetNight();
        Program.Run("tap Options Button");
        var page = GameObject.Find("Page 1").transform.position;
        Assert.True(Progression.paused);
        // The delta time is 0 while paused, which holds the night's clock, the gaze and the page's
        // flight.
        Assert.Equal(0, Progression.GetDeltaTime());
        var time = (float)Get(night, "timeOfNight");
        // A full gaze at the switch during the pause neither advances the clock nor puts the light
        // out.
        Gaze("Hall Switch");
        Assert.Equal(time, (float)Get(night, "timeOfNight"));
        Assert.True(Find<Room>("Hall").Lit);
        // The page has not moved while paused.
        Assert.Equal(page, GameObject.Find("Page 1").transform.position);

        Program.Run("tap Options Button");
        Assert.False(Progression.paused);
        Gaze("Hall Switch");
        // After resuming, the same gaze puts the light out, and the page that was on its way is
        // counted.
        Assert.False(Find<Room>("Hall").Lit);
        Assert.Equal(1, Pages);
    }

    [Fact]
    public void TheCheatKeysAndTheDebugPanelSpawnHuntersCaptureSlappyAndQuit()
    {
        // The way back leads to the menu, which shows LevelLogic's choices: the program's first scene makes it.
        LevelLogic.InitializeSystem();
        Enter(0);
        // Hunters come where the player doesn't look.
        House.Look(Camera.main.transform, GameObject.Find("Hall Switch").transform);
        // The Debug button toggles the debug panel: open, closed, then open again for the spawn
        // button.
        Program.Run("tap Debug");
        Assert.True(GameObject.Find("Debug Options"));
        Program.Run("tap Debug");
        Assert.False(GameObject.Find("Debug Options"));
        Program.Run("tap Debug");
        Program.Run("tap Spawn Scary Wolf");
        var wolf = Monster.GetMonster(Monster.Type.Werewolf);
        Assert.True(wolf.gameObject.activeSelf);
        // The wolf from the debug panel spawns as a hunter.
        Assert.True((bool)Get(wolf, "iHunt"));

        var zombie = Monster.GetMonster(Monster.Type.Zombie);
        // Z alone spawns nothing.
        Program.Run("key Z");
        Assert.False(zombie.gameObject.activeSelf);
        // Pressed after Alpha1, Z spawns the zombie as a hunter.
        Program.Run("key Alpha1 Z");
        Assert.True(zombie.gameObject.activeSelf);
        Assert.True((bool)Get(zombie, "iHunt"));

        using (var console = new ConsoleCapture())
        {
            Program.Run("key W I N");
            Assert.DoesNotContain("Exception", console.Text);
        }
        Assert.True(Progression.IsVictory());

        Program.Run("tap Quit Level");
        Wait(0.1f);
        Assert.Equal(Scenes.Menu, Engine.Scene);
        // Leaving the level empties the static monster list.
        Assert.Empty(Monster.MonsterArray);
    }

    [Fact]
    public void AnEventsActionsWaitTheirDelaysInTurnAndOnlyARepeatingEventRunsAgain()
    {
        var hall = default(Room);
        NightEvent once = null, again = null;
        Enter(0, night =>
        {
            hall = Find<Room>("Hall");
            once = new NightEvent { name = "once" };
            // Each delay counts from the previous action, so the light goes out at 1 s and comes
            // back at 1 + 2 = 3 s.
            once.actions.Add(new NightAction { type = NightAction.Type.LIGHT_OFF, room = hall, delayAfterPrevious = 1 });
            once.actions.Add(new NightAction { type = NightAction.Type.LIGHT_ON, room = hall, delayAfterPrevious = 2 });
            again = new NightEvent { name = "again", repeats = true };
            // The repeating event holds whenever the hall is dark and plays "dark" each time.
            again.conditions.Add(new NightCondition { type = NightCondition.NightConditionType.LIGHT_ON, not = true });
            Scenes.Set(again.conditions[0], "room", hall);
            again.actions.Add(new NightAction { type = NightAction.Type.PLAY_MUSIC_CLIP, s = "dark" });
            night.nightEvents = new List<NightEvent> { once, again };
        });
        using (var console = new ConsoleCapture())
        {
            // At 0.9 s the light is still on; by 1.1 s it is out.
            Wait(0.9f);
            Assert.True(hall.Lit);
            Wait(0.2f);
            Assert.False(hall.Lit);
            // It stays out at 2.9 s and is back on by 3.1 s.
            Wait(1.8f);
            Assert.False(hall.Lit);
            Wait(0.2f);
            Assert.True(hall.Lit);
            // The dark lasted 2 s, and the repeating event played at each frame of it; the other ran once.
            Assert.InRange(Regex.Matches(console.Text, "playlist plays dark").Count, 115, 125);
            // Three more seconds with the light on show that the event without repeats did not run
            // again.
            Wait(3);
            Assert.True(hall.Lit);
        }
    }

    static List<Vector3> Spawned()
    {
        // Only active pooled objects count, so objects returned to the pool are left out.
        return Object.FindObjectsOfType<PoolObject>().Where(p => p.gameObject.activeInHierarchy).Select(p => p.transform.position).ToList();
    }
}
