// The house level, made in code: what Unity would load from the level's scene file. Two rooms on one floor (the hall
// and the bedroom) with a door between them and a light switch in each, five player nodes (one a hiding place with
// its peek box, in a closet that hides the player), the player's chair with its cameras, the book, three pages, a
// burned book, the monster nodes, Slappy and a zombie, and two nights. Blank placeholders for art. Also the finger
// input the host gives in the level.
using System.Collections.Generic;
using System.Globalization;
using DALVERO.Core;
using DALVERO.SharedCore;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

public static class House
{
    public const string Scene = "house";

    /// <summary>Height of the head above the floor; player nodes are where the head is.</summary>
    const float HeadHeight = 1.5f;

    public static void Build()
    {
        // The chair comes first so its CameraController has set up its cameras before Progression starts the
        // night; Progression comes before the nights so it polls their events before their own Update.
        foreach (var fx in new[] { "_FX_FootPrintHover", "_FX_FootPrintActivate", "_FX_LightSwitchActivate" })
            if (Resources.Load<GameObject>(fx) == null)
                Engine.AddPrefab(fx, root =>
                {
                    root.AddComponent<PoolObject>();
                    Scenes.Placeholder("Glow", root.transform, Vector3.zero).AddComponent<MeshRenderer>().gameObject.AddComponent<Fader>();
                });
        var player = Chair();
        var progression = new GameObject("Progression").AddComponent<Progression>();
        // The nights come right after Progression and before everything that makes sounds: Progression polls their
        // events, then Night.Update clears the sound that no monster heard, and the sounds made after that are
        // polled the next frame.
        var firstNight = new GameObject("Night 1");
        var secondNight = new GameObject("Night 2");
        new GameObject("Player Nodes").AddComponent<PlayerNodeController>();
        new GameObject("Monster Nodes").AddComponent<MonsterNodeController>();
        new GameObject("House Audio").AddComponent<HouseAudio>();
        // The house's sound groups, which Master Audio plays by name (blank: the sounds are art).
        var sounds = new GameObject("Sound Groups").AddComponent<DynamicSoundGroupCreator>();
        foreach (var group in new[] { "fx_book_close", "fx_book_lift", "fx_capture", "fx_door_locked", "fx_light_switch",
                     "fx_page", "fx_scare_slappy", "fx_scare_zombie", "fx_thunder", "vo_book_complete", "vo_burned_book",
                     "vo_intro_1", "vo_intro_2", "vo_restart", "vo_victory" })
            new GameObject(group).transform.SetParent(sounds.transform, false);
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var ui = new GameObject("UI");
        var canvas = Scenes.Canvas("Canvas");
        canvas.SetParent(ui.transform, false);
        Scenes.Button("Peek Stick", canvas, new Vector2(-760, -340), new Vector2(240, 240));
        Scenes.Button("Options Button", canvas, new Vector2(860, 440), new Vector2(120, 120))
            .onClick.AddListener(() => Progression.instance.Pause());
        progression.uiRef = ui;
        progression.victoryScreen = Scenes.TypewriterScreen(Scenes.Canvas("Victory"), 2);

        // The collection manager counts the collectibles under it: every page of the house.
        var floor = new GameObject("Ground Floor").AddComponent<Floor>();
        floor.gameObject.AddComponent<CollectionManager>();
        var hall = AddRoom("Hall", floor.transform);
        var bedroom = AddRoom("Bedroom", floor.transform);

        // The wall between the rooms, with the doorway in its middle; the gaze meets the door at its handle.
        Wall("Left Wall", floor.transform, -1.8f);
        Wall("Right Wall", floor.transform, 1.8f);
        var door = Target("Door", floor.transform, new Vector3(0, 1, 5), new Vector3(0.2f, 0.2f, 0.1f)).AddComponent<Door>();
        door.GetComponent<BoxCollider>().center = new Vector3(0.4f, 0, 0);
        door.gameObject.layer = LayerMask.NameToLayer("Door");
        door.doorAnimator = door.gameObject.AddComponent<Animator>();
        door.doorLockedSound = "fx_door_locked";
        door.startsOpenNights = new List<int>();
        door.playerLockedNights = new List<int> { 1 };
        door.monsterLockedNights = new List<int>();

        var hallSwitch = Switch("Hall Switch", hall, new Vector3(2.9f, HeadHeight, 1));
        var bedroomSwitch = Switch("Bedroom Switch", bedroom, new Vector3(-2.9f, HeadHeight, 6));

        var start = Node("Hall Start", hall, new Vector3(1.5f, HeadHeight, 0));
        var hallDoor = Node("Hall By The Door", hall, new Vector3(-0.8f, HeadHeight, 3.5f));
        var bedroomNode = Node("Bedroom Middle", bedroom, new Vector3(0.5f, HeadHeight, 7));
        bedroomNode.GetComponent<LookyLoo>().doorBlock = door;
        var closet = Node("Closet", bedroom, new Vector3(2.5f, HeadHeight, 9.5f));
        closet.hidingPlace = true;
        closet.oneTouchHideDirection = PlayerNode.BestHideDirection.RIGHT;
        closet.peekBox = new GameObject("Peek Box").AddComponent<BoxCollider>();
        closet.peekBox.transform.SetParent(closet.transform, false);
        closet.peekBox.size = new Vector3(1, 0.6f, 0.6f);
        closet.peekBox.gameObject.layer = LayerMask.NameToLayer("HidingBox");
        // The closet itself, round the player hiding in it: a monster's sight stops at it (a ray that starts inside
        // it, the player's own, goes out).
        var closetFront = Scenes.Placeholder("Closet Front", bedroom.transform, closet.transform.position);
        closetFront.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        closetFront.layer = LayerMask.NameToLayer("HidingBox");
        var window = Node("Window", bedroom, new Vector3(-2.5f, HeadHeight, 9.5f));

        var burned = Target("Burned Book", hall.transform, new Vector3(-2, 1, 1), Vector3.one * 0.4f).AddComponent<BurnedBook>();
        burned.vo = "vo_burned_book";
        burned.nights = new List<int>();
        burned.monsterDescription = new ManagedEntryRef(1207, null);
        burned.timeForText = 3;
        burned.timeAfterTextForBookToDisappear = 1;

        var curtain = Scenes.Placeholder("Curtain", bedroom.transform, new Vector3(-2.5f, 2, 10.5f));
        var cord = Target("Curtain Cord", bedroom.transform, new Vector3(-1.5f, HeadHeight, 10.5f), Vector3.one * 0.2f);
        cord.AddComponent<Enabler>().thing = curtain;

        var pages = new[]
        {
            Page("Page 1", hall, new Vector3(1.5f, 1, 2)),
            Page("Page 2", bedroom, new Vector3(-1.5f, 1, 8)),
            Page("Page 3", bedroom, new Vector3(2.8f, 1, 6))
        };

        Link(start, hallDoor.GetComponent<LookyLoo>(), hallSwitch, burned, pages[0]);
        Link(hallDoor, start.GetComponent<LookyLoo>(), bedroomNode.GetComponent<LookyLoo>(), door, hallSwitch, pages[0]);
        Link(bedroomNode, hallDoor.GetComponent<LookyLoo>(), closet.GetComponent<LookyLoo>(), window.GetComponent<LookyLoo>(), door, bedroomSwitch, pages[1]);
        Link(closet, bedroomNode.GetComponent<LookyLoo>(), pages[2]);
        Link(window, bedroomNode.GetComponent<LookyLoo>(), cord.GetComponent<LookyLoo>(), pages[1], pages[2]);

        var corner = AddMonsterNode("MN Hall Corner", hall, new Vector3(-2, 0, -1));
        corner.spawnPoint = true;
        var byHallSwitch = AddMonsterNode("MN Hall Switch", hall, new Vector3(2.5f, 0, 1));
        byHallSwitch.lightSwitch = hallSwitch.GetComponent<LightSwitch>();
        var hallSide = AddMonsterNode("MN Hall Door", hall, new Vector3(-1, 0, 4.5f));
        hallSide.doors.Add(door);
        var bedroomSide = AddMonsterNode("MN Bedroom Door", bedroom, new Vector3(-1, 0, 5.5f));
        bedroomSide.doors.Add(door);
        var byBedroomSwitch = AddMonsterNode("MN Bedroom Switch", bedroom, new Vector3(-2.5f, 0, 6));
        byBedroomSwitch.lightSwitch = bedroomSwitch.GetComponent<LightSwitch>();
        var bed = AddMonsterNode("MN Under The Bed", bedroom, new Vector3(-2, 0, 8));
        bed.hidingType = MonsterNode.HidingType.BedLeft;
        bed.animInput = "HideBed";
        var byWindow = AddMonsterNode("MN Window", bedroom, new Vector3(-2, 0, 10));
        byWindow.spawnPoint = true;
        Connect(corner, byHallSwitch, hallSide);
        Connect(byHallSwitch, hallSide);
        Connect(hallSide, bedroomSide);
        Connect(bedroomSide, byBedroomSwitch, bed);
        Connect(bed, byWindow);
        Connect(byBedroomSwitch, byWindow);

        var slappy = AddMonster("Slappy", Monster.Type.Slappy, byWindow);
        var gaze = Scenes.Placeholder("Slappy Gaze", slappy.transform, new Vector3(0, 2.2f, 0));
        gaze.AddComponent<LookyLoo>();
        var gate = gaze.AddComponent<InventoryGate>();
        gate.objectToTrigger = slappy.gameObject;
        gate.numThingsRequired = 3;
        AddMonster("Zombie", Monster.Type.Zombie, corner);

        var first = AddNight(firstNight, 0, start, 1200, 1201);
        first.nightEvents.Add(SlappyWakes());
        first.nightEvents.Add(Event("Thunder answers a sound that no monster heard",
            Condition(NightCondition.NightConditionType.SOUND_SUMMON_TRIGGER, "f", 3f),
            new NightAction { type = NightAction.Type.SOUND_PLAY, s = "fx_thunder", obj = hallSwitch.gameObject }));
        first.nightEvents.Add(Event("The hall goes dark",
            Condition(NightCondition.NightConditionType.TIME_IN_NIGHT, "time", 120f),
            new NightAction { type = NightAction.Type.LIGHT_OFF, room = hall },
            new NightAction { type = NightAction.Type.SOUND_PLAY, s = "fx_thunder", obj = hallSwitch.gameObject }));
        first.nightEvents.Add(Event("A zombie comes",
            Condition(NightCondition.NightConditionType.TIME_IN_NIGHT, "time", 180f),
            new NightAction { type = NightAction.Type.MONSTER_SPAWN_AI_HUNTER_FAR, monster = Monster.Type.Zombie, num = 1 }));
        first.victoryEvents.Add(Event("Victory",
            Condition(NightCondition.NightConditionType.VICTORY),
            new NightAction { type = NightAction.Type.PLAY_VO, s = "vo_victory" }));
        var second = AddNight(secondNight, 1, start, 1208, 1209);
        second.nightEvents.Add(SlappyWakes());
        // The door is locked for the player tonight: it creaks open once the key is found.
        second.nightEvents.Add(Event("The door creaks open",
            Condition(NightCondition.NightConditionType.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE, "s", "key", "num", 1),
            new NightAction { type = NightAction.Type.DOOR_OPEN, obj = door.gameObject }));
        AddMonsterCast(floor, bedroom, corner, byHallSwitch, byWindow, first, second);
        Curios(hall, bedroom, hallDoor, bedroomNode, window);
        NightPlay(player, hall, door, first, second);
    }

    static NightEvent SlappyWakes()
    {
        return Event("Slappy wakes with the first page",
            Condition(NightCondition.NightConditionType.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE, "s", "page", "num", 1),
            new NightAction { type = NightAction.Type.MONSTER_SPAWN_AI_PATROL, monster = Monster.Type.Slappy, num = 1 },
            new NightAction { type = NightAction.Type.SUBTITLE_TEXT, locString = new ManagedEntryRef(1210, null), num = 3 });
    }

    /// <summary>
    /// The player's chair: Player and CameraController, a camera for the touch and gyro modes and the headset rig
    /// (host/Headset.cs), each with a reticle, the eyelid planes of the blink, the book and the subtitle panel.
    /// </summary>
    static Player Chair()
    {
        var chair = new GameObject("Player");
        var player = chair.AddComponent<Player>();
        var cc = chair.AddComponent<CameraController>();
        cc.useClick = true;
        cc.singleCamParent = Head("Head Camera", chair.transform).transform;
        cc.dualCamParent = Headset.BuildRig(chair.transform);
        Viewpoint(cc.dualCamParent.Find("CameraRaycast").gameObject);

        player.blinkCam = Scenes.Placeholder("Blink", chair.transform, Vector3.zero);
        Scenes.Placeholder("Upper Lid", player.blinkCam.transform, new Vector3(0, 0, 10)).AddComponent<MeshRenderer>();
        Scenes.Placeholder("Lower Lid", player.blinkCam.transform, new Vector3(0, 0, -10)).AddComponent<MeshRenderer>();

        var book = Scenes.Placeholder("Magic Book", chair.transform, new Vector3(0, -0.5f, 0.4f)).AddComponent<MagicBook>();
        book.liftSound = "fx_book_lift";
        book.closeSound = "fx_book_close";
        Scenes.Placeholder("Book Model", book.transform, Vector3.zero).AddComponent<Animator>();

        var uiChair = Scenes.Placeholder("UI Chair", chair.transform, Vector3.zero).AddComponent<UIChair>();
        var canvas = uiChair.gameObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;
        Scenes.Set(uiChair, "subtitle", Panel("Subtitle", uiChair.transform));
        return player;
    }

    /// <summary>A text panel on a world-space canvas, its text typed by a TypewriterShader (inactive until shown).</summary>
    static TextPanel Panel(string name, Transform canvas)
    {
        var panel = new GameObject(name).AddComponent<RectTransform>().gameObject.AddComponent<TextPanel>();
        panel.transform.SetParent(canvas, false);
        Scenes.Label(name + " Text", panel.transform, 0).gameObject.AddComponent<TypewriterShader>();
        panel.gameObject.SetActive(false);
        return panel;
    }

    /// <summary>A main camera at the chair, with its reticle and bloom.</summary>
    static GameObject Head(string name, Transform chair)
    {
        var head = Scenes.Placeholder(name, chair, Vector3.zero);
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
        return Viewpoint(head);
    }

    /// <summary>The reticle and bloom of a camera the player sees through.</summary>
    static GameObject Viewpoint(GameObject head)
    {
        head.AddComponent<Bloom>().enabled = false;
        var reticle = Scenes.Placeholder("Reticle", head.transform, Vector3.zero).AddComponent<ReticleFiller>();
        new GameObject("Reticle Canvas").AddComponent<Canvas>().transform.SetParent(reticle.transform, false);
        var cursor = new GameObject("Cursor").AddComponent<Image>();
        cursor.transform.SetParent(reticle.transform, false);
        cursor.transform.localPosition = new Vector3(0, 0, 2);
        Scenes.Set(reticle, "cursor", cursor.transform);
        Scenes.Set(reticle, "fillImage", cursor);
        Scenes.Set(reticle, "fader", cursor.gameObject.AddComponent<Fader>());
        return head;
    }

    static Room AddRoom(string name, Transform floor)
    {
        var room = new GameObject(name).AddComponent<Room>();
        room.transform.SetParent(floor, false);
        room.lamps.Add(Scenes.Placeholder(name + " Lamp", room.transform, new Vector3(0, 2.8f, 0)));
        room.lamps[0].AddComponent<MeshRenderer>();
        return room;
    }

    /// <summary>A gaze target: a box the gaze and taps find, with its LookyLoo.</summary>
    static GameObject Target(string name, Transform parent, Vector3 position, Vector3 size)
    {
        var target = Scenes.Placeholder(name, parent, position);
        target.AddComponent<BoxCollider>().size = size;
        target.AddComponent<MeshRenderer>();
        target.AddComponent<LookyLoo>();
        return target;
    }

    /// <summary>
    /// A wall across the house at the door's line, which hides what is behind it and muffles sound; it reaches just
    /// below the floor, where the monsters' ears are.
    /// </summary>
    static void Wall(string name, Transform floor, float x)
    {
        var wall = Scenes.Placeholder(name, floor, new Vector3(x, 1.5f, 5));
        wall.AddComponent<BoxCollider>().size = new Vector3(2.4f, 3.4f, 0.2f);
        wall.layer = LayerMask.NameToLayer("SoundOcclusion");
        wall.AddComponent<VolumeOccluder>();
    }

    static LookyLoo Switch(string name, Room room, Vector3 position)
    {
        var target = Target(name, room.transform, position, Vector3.one * 0.2f);
        target.AddComponent<LightSwitch>().room = room;
        return target.GetComponent<LookyLoo>();
    }

    static LookyLoo Page(string name, Room room, Vector3 position)
    {
        var target = Target(name, room.transform, position, new Vector3(0.3f, 0.02f, 0.4f));
        var page = target.AddComponent<Collectible>();
        page.activeNights = new List<int> { 0, 1 };
        page.sfx = "fx_page";
        page.timeToCollect = 1;
        return target.GetComponent<LookyLoo>();
    }

    /// <summary>A spot to stand on, where the head will be; its LookyLoo moves the player there.</summary>
    static PlayerNode Node(string name, Room room, Vector3 position)
    {
        var node = Scenes.Placeholder(name, room.transform, position).AddComponent<PlayerNode>();
        node.room = room;
        node.gameObject.AddComponent<LookyLoo>();
        return node;
    }

    static void Link(PlayerNode node, params Component[] targets)
    {
        foreach (var target in targets)
            node.adjacentNodes.Add(target.GetComponent<LookyLoo>());
    }

    static MonsterNode AddMonsterNode(string name, Room room, Vector3 position)
    {
        var node = Scenes.Placeholder(name, room.transform, position).AddComponent<MonsterNode>();
        node.room = room;
        node.floor = room.GetComponentInParent<Floor>();
        return node;
    }

    static void Connect(MonsterNode node, params MonsterNode[] others)
    {
        node.connections.AddRange(others);
    }

    /// <summary>A monster standing on a node: its body box, head, senses and jump-scare camera.</summary>
    static Monster AddMonster(string name, Monster.Type type, MonsterNode node)
    {
        var go = new GameObject(name);
        go.transform.position = node.transform.position;
        go.AddComponent<Animator>();
        var body = Scenes.Placeholder("Body", go.transform, new Vector3(0, 1, 0)).AddComponent<BoxCollider>();
        body.size = new Vector3(0.6f, 2, 0.6f);
        body.gameObject.layer = LayerMask.NameToLayer("Monster");
        var detector = go.AddComponent<PlayerDetector>();
        detector.head = Scenes.Placeholder("Head", go.transform, new Vector3(0, 1.6f, 0)).transform;
        var monster = go.AddComponent<Monster>();
        monster.type = type;
        monster.walkSpeed = 1;
        monster.runSpeed = 2.5f;
        monster.captureSFX = "fx_capture";
        // The scare rig stands apart from the monster, which is despawned as the scare starts.
        monster.inYourFaceCamera = Scenes.Placeholder(name + " Jump Scare", null).AddComponent<JumpScareCam>();
        monster.inYourFaceCamera.scareSound = "fx_scare_" + name.ToLowerInvariant();
        monster.inYourFaceCamera.gameObject.SetActive(false);
        return monster;
    }

    static Night AddNight(GameObject go, int number, PlayerNode start, int chapter, int intro)
    {
        var night = go.AddComponent<Night>();
        night.night = number;
        night.pagesToWin = 3;
        night.startingPlayerNode = start;
        night.chapterTextRef = new ManagedEntryRef(chapter, null);
        night.introTextRef = new ManagedEntryRef(intro, null);
        night.introVO = "vo_intro_" + (number + 1);
        night.bookCompleteLoc = new ManagedEntryRef(1202, null);
        night.bookCompleteVO = "vo_book_complete";
        night.restartLoc = new ManagedEntryRef(1203, null);
        night.restartVO = "vo_restart";
        night.victoryTitle = new ManagedEntryRef(1204, null);
        night.victoryTexts = new List<ManagedEntryRef> { new ManagedEntryRef(1205, null), new ManagedEntryRef(1206, null) };
        night.nightEvents = new List<NightEvent>();
        night.victoryEvents = new List<NightEvent>();
        return night;
    }

    static NightEvent Event(string name, NightCondition condition, params NightAction[] actions)
    {
        var e = new NightEvent { name = name };
        e.conditions.Add(condition);
        e.actions.AddRange(actions);
        return e;
    }

    /// <summary>A condition of the type with its serialized fields set, given as name and value pairs.</summary>
    static NightCondition Condition(NightCondition.NightConditionType type, params object[] fields)
    {
        var condition = new NightCondition { type = type };
        for (var i = 0; i + 1 < fields.Length; i += 2)
            Scenes.Set(condition, (string)fields[i], fields[i + 1]);
        return condition;
    }

    /// <summary>
    /// Turns the head toward the target. In the gyro modes the phone is turned: held upright and tilted to the
    /// target's pitch, with the view re-centred on the target as the game re-centres it when resumed.
    /// </summary>
    public static void Look(Transform head, Transform target)
    {
        var cc = CameraController.instance;
        if (cc != null)
            head = cc.mode == CameraController.Mode.VR ? cc.dualCamParent : cc.singleCamParent;
        head.LookAt(target);
        if (cc == null || cc.mode == CameraController.Mode.TouchOnly)
            return;
        var pitch = head.eulerAngles.x > 180 ? head.eulerAngles.x - 360 : head.eulerAngles.x;
        Engine.SetGyroAttitude(Quaternion.Euler(90 - pitch, 0, 0));
        cc.RotateCamera(Vector3.zero);
    }

    /// <summary>"where": the node the player stands on, its room, and where the head is.</summary>
    public static void Where()
    {
        var nodes = PlayerNodeController.instance;
        var cc = CameraController.instance;
        if (nodes == null || cc == null)
        {
            System.Console.WriteLine("where: not in the house");
            return;
        }
        var node = nodes.currentNode;
        System.Console.WriteLine("  at " + (node != null ? node.name + " (" + node.room.name + ")" : "no node")
            + (FindObjectOfPlayer().IsMoving() ? ", moving" : "") + "; head at " + Camera.main.transform.position
            + " facing " + Camera.main.transform.forward);
        // What the player sees besides: the rooms lit and the art shown, outlines, a jump scare.
        var rooms = new List<string>();
        foreach (var room in Object.FindObjectsOfType<Room>())
            rooms.Add(room.name + (room.Lit ? " lit" : " dark") + (GameObject.Find("Art/" + room.name) != null ? ", art shown" : ""));
        System.Console.WriteLine("  rooms: " + string.Join("; ", rooms));
        foreach (var outline in Object.FindObjectsOfType<OutlineBlinger>())
            if (outline.intensity > 0)
                System.Console.WriteLine("  outlined: " + outline.name + " " + outline.intensity.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (var scare in Object.FindObjectsOfType<JumpScareCam>())
            System.Console.WriteLine("  in your face: " + scare.name);
    }

    static Player FindObjectOfPlayer()
    {
        return Object.FindObjectOfType<Player>();
    }

    /// <summary>"drag dx dy": a finger drawn across the screen from its middle by dx, dy pixels in half a second.</summary>
    public static void Drag(string argument)
    {
        var words = argument.Split(' ');
        float dx, dy;
        if (words.Length != 2 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
            || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
        {
            System.Console.WriteLine("drag: give the pixels across and up, e.g. drag 300 0");
            return;
        }
        var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Engine.TouchDown(from);
        Engine.Frame();
        for (var i = 1; i <= 30; i++)
        {
            Engine.TouchMove(from + new Vector2(dx, dy) * (i / 30f));
            Engine.Frame();
        }
        Engine.TouchUp();
        Engine.Frame();
    }

    /// <summary>"hold object seconds": a finger held on the named object where it shows on screen, then lifted.</summary>
    public static void Hold(string argument)
    {
        var split = argument.LastIndexOf(' ');
        float seconds;
        if (split < 0 || !float.TryParse(argument.Substring(split + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            System.Console.WriteLine("hold: give an object and seconds, e.g. hold Peek Stick 1");
            return;
        }
        var target = GameObject.Find(argument.Substring(0, split));
        if (target == null)
        {
            System.Console.WriteLine("hold: no object named " + argument.Substring(0, split));
            return;
        }
        Engine.TouchDown(Program.OnScreen(target));
        Program.Wait(seconds);
        Engine.TouchUp();
        Engine.Frame();
    }

    /// <summary>
    /// The other kinds of gaze target, and the rooms' art. In the hall a fuse box that outlines as it is looked at and
    /// passes its activation on to the bedroom (its lights go on or off), and a music box of two pieces hit as one,
    /// whose dancer comes up or goes down; in the bedroom a typewriter that types its page, and a bat flying in the
    /// corner right of the door, chased off by a look. A moving thing's look is not stopped by walls, so the bat flies
    /// where no view from the hall (its start, or through the door) comes within its activation angle. The art of each
    /// room is shown while the player can see into it.
    /// </summary>
    static void Curios(Room hall, Room bedroom, PlayerNode hallDoor, PlayerNode bedroomNode, PlayerNode window)
    {
        var fuseBox = Target("Fuse Box", hall.transform, new Vector3(-2.9f, 1.8f, 3.5f), new Vector3(0.1f, 0.4f, 0.3f));
        fuseBox.AddComponent<OutlineBlinger>();
        fuseBox.AddComponent<Triggerer>().targets = new[] { bedroom.gameObject };

        var musicBox = Scenes.Placeholder("Music Box", hall.transform, new Vector3(2.5f, 1, 3.5f));
        musicBox.AddComponent<LookyLoo>();
        musicBox.AddComponent<MultiCollider>();
        Scenes.Placeholder("Box", musicBox.transform, Vector3.zero).AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.15f, 0.2f);
        Scenes.Placeholder("Lid", musicBox.transform, new Vector3(0, 0.15f, -0.1f)).AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.02f, 0.2f);
        var dancer = Scenes.Placeholder("Dancer", musicBox.transform, new Vector3(0, 0.15f, 0));
        dancer.SetActive(false);
        musicBox.AddComponent<Enabler>().thing = dancer;

        var typewriter = Target("Typewriter", bedroom.transform, new Vector3(-2.2f, 1, 7.5f), new Vector3(0.4f, 0.2f, 0.3f)).AddComponent<Typewriter>();
        typewriter.text = new ManagedEntryRef(1211, null);
        var sheet = Scenes.Placeholder("Typewriter Sheet", typewriter.transform, new Vector3(0, 0.4f, 0)).AddComponent<Canvas>();
        sheet.renderMode = RenderMode.WorldSpace;
        typewriter.panel = Panel("Typewriter Page", sheet.transform);

        var bat = Target("Bat", bedroom.transform, new Vector3(2.2f, 2.8f, 5.3f), new Vector3(0.3f, 0.1f, 0.2f));
        var flight = bat.AddComponent<MovingThing>();
        flight.speed = 0.3f;
        flight.path.Add(Scenes.Placeholder("Bat Right", bedroom.transform, new Vector3(2.9f, 2.8f, 5.3f)).transform);
        flight.path.Add(Scenes.Placeholder("Bat Left", bedroom.transform, new Vector3(2.2f, 2.8f, 5.3f)).transform);
        bat.AddComponent<Enabler>().thing = bat;

        Link(hallDoor, fuseBox.transform, musicBox.transform);
        Link(bedroomNode, typewriter);
        Link(window, typewriter);

        var art = new GameObject("Art").AddComponent<ArtHouse>();
        foreach (var room in Object.FindObjectsOfType<Room>())
            Scenes.Placeholder(room.name, art.transform, room.transform.position).AddComponent<ArtRoom>().gameObject.AddComponent<MeshRenderer>();
    }

    // The other monster types, the cellar below the hall that monsters reach through
    // its stairs, and the prefab of the page a blue gnome drops.

    /// <summary>The page a blue gnome carries; it drops it, spawned through the pool, when it dies.</summary>
    public const string DroppedPage = "_Page_Dropped";

    /// <summary>
    /// The dog, the clown (with a wardrobe as its second hiding place in the bedroom), the werewolf, a yellow, a
    /// blue and a red gnome (each gazed dead at its kill target, over its head; the blue one carries a page), and a
    /// robot, all waiting for a night's event to spawn them (the nights' timed events spawn the gnomes, the clown and
    /// the robot); the cellar, one room below the hall, joined to the hall's corner
    /// by its stairs. Each monster's walk and run states raise a footstep, its seek state a growl; each has its
    /// scare sound.
    /// </summary>
    static void AddMonsterCast(Floor floor, Room bedroom, MonsterNode corner, MonsterNode byHallSwitch, MonsterNode byWindow,
        Night first, Night second)
    {
        if (Resources.Load<GameObject>(DroppedPage) == null)
            Engine.AddPrefab(DroppedPage, root =>
            {
                root.AddComponent<PoolObject>();
                root.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.02f, 0.4f);
                root.AddComponent<MeshRenderer>();
                root.AddComponent<LookyLoo>();
                var page = root.AddComponent<Collectible>();
                page.activeNights = new List<int> { 0, 1 };
                page.sfx = "fx_page";
                page.timeToCollect = 1;
            });
        var wardrobe = AddMonsterNode("MN Wardrobe", bedroom, new Vector3(2.5f, 0, 8));
        wardrobe.hidingType = MonsterNode.HidingType.Cabinet;
        var bedroomSide = GameObject.Find("MN Bedroom Door").GetComponent<MonsterNode>();
        Connect(wardrobe, bedroomSide);
        bedroomSide.retreatLinks.Add(GameObject.Find("MN Hall Door").GetComponent<MonsterNode>());
        byHallSwitch.lightPatrolNode = corner.lightPatrolNode = true;
        byHallSwitch.attackLinks.Add(corner);
        corner.attackLinks.Add(byHallSwitch);
        byWindow.retreatLinks.Add(GameObject.Find("MN Bedroom Switch").GetComponent<MonsterNode>());

        var cellarFloor = new GameObject("Cellar Floor").AddComponent<Floor>();
        var cellar = AddRoom("Cellar", cellarFloor.transform);
        var stairs = AddMonsterNode("MN Cellar Stairs", cellar, new Vector3(8, -4, -1));
        var cellarMiddle = AddMonsterNode("MN Cellar Middle", cellar, new Vector3(11, -4, -1));
        Connect(stairs, cellarMiddle);
        cellarFloor.portals.Add(new Floor.Portal { node = stairs, teleportNode = corner });
        floor.portals.Add(new Floor.Portal { node = corner, teleportNode = stairs });

        var dog = AddMonster("Dog", Monster.Type.Dog, byWindow);
        dog.summonable = false;
        dog.danger = false;
        var clown = AddMonster("Clown", Monster.Type.Clown, byWindow);
        clown.GetComponent<PlayerDetector>().head.gameObject.AddComponent<Light>().enabled = false;
        AddMonster("Werewolf", Monster.Type.Werewolf, byWindow);
        AddMonster("Yellow Gnome", Monster.Type.GnomeYellow1, byWindow);
        AddMonster("Blue Gnome", Monster.Type.GnomeBlue1, byWindow).dropPrefab = new AssetManagerRef(DroppedPage);
        AddMonster("Red Gnome", Monster.Type.GnomeRed1, byWindow);
        AddMonster("Robot", Monster.Type.Robot1, byWindow).spinHead = GameObject.Find("Robot/Head").transform;
        Spawn(first, "A blue gnome runs off with a page", 20, NightAction.Type.MONSTER_SPAWN_WITH_PAGE, Monster.Type.GnomeBlue1, byHallSwitch);
        Spawn(first, "A yellow gnome puts the lights out", 60, NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.GnomeYellow1, bedroomSide);
        Spawn(second, "A red gnome prowls the hall", 45, NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.GnomeRed1, corner);
        Spawn(second, "The clown hides in the bedroom", 60, NightAction.Type.MONSTER_SPAWN_HIDE, Monster.Type.Clown, null).room = bedroom;
        Spawn(second, "A robot stands guard by the window", 120, NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Robot1, byWindow);
        var sounds = GameObject.Find("Sound Groups").transform;
        foreach (var group in new[] { "fx_step", "fx_growl" })
            new GameObject(group).transform.SetParent(sounds, false);
        foreach (var monster in Object.FindObjectsOfType<Monster>())
        {
            if (GameObject.Find(monster.inYourFaceCamera.scareSound) == null)
                new GameObject(monster.inYourFaceCamera.scareSound).transform.SetParent(sounds, false);
            monster.gameObject.AddComponent<AnimEvents>().footstep = "fx_step";
            monster.gameObject.AddComponent<SoundEvent>();
            if (monster.IsGnome())
                monster.openDoorInput = "OpenDoor";
            monster.GetComponent<Animator>().runtimeAnimatorController = MonsterAnimations(monster);
            if (monster.IsGnome())
                Scenes.Placeholder("Kill Target", monster.transform, new Vector3(0, 2.4f, 0)).AddComponent<LookyLoo>().gameObject.AddComponent<KillTrigger>();
        }
    }

    /// <summary>A night event that spawns the monster, at the node when one is given, so many seconds into the night.</summary>
    static NightAction Spawn(Night night, string name, float time, NightAction.Type type, Monster.Type monster, MonsterNode node)
    {
        var spawn = new NightAction { type = type, monster = monster, obj = node != null ? node.gameObject : null };
        night.nightEvents.Add(Event(name, Condition(NightCondition.NightConditionType.TIME_IN_NIGHT, "time", time), spawn));
        return spawn;
    }

    /// <summary>
    /// The clips of a monster's states that raise events: a step as it walks or runs, a growl as it seeks, and (for
    /// the gnomes) the door or light its hands reach for.
    /// </summary>
    static RuntimeAnimatorController MonsterAnimations(Monster monster)
    {
        var controller = new RuntimeAnimatorController();
        controller.animationClips = new[]
        {
            Clip(monster.walkInput, "Footstep", ""),
            Clip(monster.runInput, "Footstep", ""),
            Clip(monster.seekInput, "PlaySound", "fx_growl"),
            Clip(monster.openDoorInput, "OpenDoor", "")
        };
        return controller;
    }

    static AnimationClip Clip(string state, string function, string parameter)
    {
        var clip = new AnimationClip { name = state };
        clip.events = new[] { new AnimationEvent { functionName = function, stringParameter = parameter } };
        return clip;
    }

    /// <summary>
    /// What playing the nights through needs: the key that opens the door on the night it is locked, the way on to
    /// the next night that the victory events show in front of the player (each night hides it as it starts), and
    /// the debug panel: a button showing its options, which spawn the werewolf as a hunter and quit the level.
    /// </summary>
    static void NightPlay(Player player, Room hall, Door door, params Night[] nights)
    {
        var key = Target("Key", hall.transform, new Vector3(-1.5f, 1, 2.5f), new Vector3(0.2f, 0.05f, 0.1f)).AddComponent<Collectible>();
        key.collectibleType = "key";
        key.activeNights = new List<int> { 1 };
        key.sfx = "fx_page";
        key.timeToCollect = 0.5f;
        door.keyName = "key";

        var next = Target("Next Night", player.transform, new Vector3(0, 0, 1.5f), Vector3.one * 0.3f);
        next.AddComponent<NextNight>();
        next.SetActive(false);
        foreach (var night in nights)
        {
            night.nightEvents.Insert(0, Event("The way on is shut", Condition(NightCondition.NightConditionType.TIME_IN_NIGHT),
                new NightAction { type = NightAction.Type.OBJECT_DISABLE, obj = next }));
            night.victoryEvents.Add(Event("The way on opens", Condition(NightCondition.NightConditionType.TIME_IN_NIGHT, "time", 3f),
                new NightAction { type = NightAction.Type.OBJECT_ENABLE, obj = next }));
        }

        var canvas = Scenes.Canvas("Debug Canvas");
        var debug = canvas.gameObject.AddComponent<ProgressionDebug>();
        var options = new GameObject("Debug Options").AddComponent<RectTransform>();
        options.SetParent(canvas, false);
        options.gameObject.SetActive(false);
        Scenes.Set(debug, "panel_options", options.gameObject);
        Scenes.Set(debug, "btn_showHideOptions", Scenes.Button("Debug", canvas, new Vector2(860, 300), new Vector2(120, 120)));
        Scenes.Set(debug, "btn_spawnScaryWolf", Scenes.Button("Spawn Scary Wolf", options, new Vector2(600, 300), new Vector2(240, 100)));
        Scenes.Set(debug, "btn_quit", Scenes.Button("Quit Level", options, new Vector2(600, 160), new Vector2(240, 100)));
    }
}
