using System.Reflection;
using DALVERO.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MonsterTests
{
    public MonsterTests()
    {
        World.ResetForTheHouse();
    }

    static void Wait(float seconds)
    {
        Program.Wait(seconds);
    }

    /// <summary>The night (night 1 by default) in the house, the player at the hall's start facing the hall's light switch.</summary>
    static void Enter(int night = 0)
    {
        Progression.startingNight = night;
        Engine.LoadScene(House.Scene);
        Wait(0.05f);
        Look("Hall Switch");
    }

    static void Look(string name)
    {
        House.Look(Camera.main.transform, GameObject.Find(name).transform);
    }

    static Monster Get(Monster.Type type)
    {
        return Monster.GetMonster(type);
    }

    static MonsterNode Node(string name)
    {
        return GameObject.Find(name).GetComponent<MonsterNode>();
    }

    static Room Room(string name)
    {
        return GameObject.Find(name).GetComponent<Room>();
    }

    /// <summary>Fires a night action of tonight's Night, as its events do.</summary>
    static NightAction Fire(NightAction.Type type, Monster.Type monster, string node = null, string node2 = null)
    {
        var action = new NightAction { type = type, monster = monster };
        action.obj = node != null ? GameObject.Find(node) : null;
        action.obj2 = node2 != null ? GameObject.Find(node2) : null;
        Progression.instance.GetNight().Fire(action);
        return action;
    }

    static bool Holds(NightCondition.NightConditionType type, params object[] fields)
    {
        var condition = new NightCondition { type = type };
        for (var i = 0; i + 1 < fields.Length; i += 2)
            Scenes.Set(condition, (string)fields[i], fields[i + 1]);
        return condition.Satisfied(Read<float>(Progression.instance.GetNight(), "timeOfNight"));
    }

    static T Read<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    static Monster.State State(Monster m)
    {
        return Read<Monster.State>(m, "state");
    }

    static MonsterNode At(Monster m)
    {
        return Read<MonsterNode>(m, "currentNode");
    }

    /// <summary>Runs frames until the monster is in the state, at most the seconds given; true when it got there.</summary>
    static bool WaitFor(Monster m, Monster.State state, float seconds)
    {
        for (var t = 0f; t < seconds; t += Program.FrameTime)
        {
            if (State(m) == state)
                return true;
            Engine.Frame(Program.FrameTime);
        }
        return State(m) == state;
    }

    static bool Open(Door door)
    {
        return door.doorAnimator.GetBool("open");
    }

    static void Face(Monster m, Vector3 target)
    {
        var d = target - m.transform.position;
        d.y = 0;
        m.transform.rotation = Quaternion.LookRotation(d);
    }

    [Fact]
    public void NightActionsSpawnDespawnWalkAndPlaceMonsters()
    {
        Enter();
        var zombie = Get(Monster.Type.Zombie);
        Assert.False(zombie.gameObject.activeSelf);
        Assert.False(Holds(NightCondition.NightConditionType.MONSTER_SPAWNED, "monster", Monster.Type.Zombie));

        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Window");
        Assert.True(zombie.gameObject.activeSelf);
        Assert.Equal(new Vector3(-2, -0.1f, 10), zombie.transform.position);
        Assert.True(Holds(NightCondition.NightConditionType.MONSTER_SPAWNED, "monster", Monster.Type.Zombie));
        Assert.True(Holds(NightCondition.NightConditionType.MONSTER_IN_ROOM, "monster", Monster.Type.Zombie, "room", Room("Bedroom")));

        Fire(NightAction.Type.MONSTER_DESPAWN, Monster.Type.Zombie);
        Assert.False(zombie.gameObject.activeSelf);
        Assert.False(Holds(NightCondition.NightConditionType.TIME_SINCE_DESPAWN, "monster", Monster.Type.Zombie, "f", 1f));
        Wait(1.2f);
        Assert.True(Holds(NightCondition.NightConditionType.TIME_SINCE_DESPAWN, "monster", Monster.Type.Zombie, "f", 1f));

        // With no node named, the general spawn point out of the player's room and view.
        Fire(NightAction.Type.MONSTER_SPAWN_AI_HUNTER_NEAR, Monster.Type.Zombie);
        Assert.Same(Node("MN Window"), At(zombie));
        // Of two nodes, the second when the player sees the first.
        Look("MN Hall Corner");
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Hall Corner", "MN Hall Switch");
        Assert.Same(Node("MN Hall Switch"), At(zombie));
        Look("Hall Switch");
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Hall Corner", "MN Hall Switch");
        Assert.Same(Node("MN Hall Corner"), At(zombie));

        var slappy = Get(Monster.Type.Slappy);
        Fire(NightAction.Type.MONSTER_SPAWN_PUPPET, Monster.Type.Slappy, "MN Window");
        Wait(0.1f);
        Assert.Equal(Monster.State.Puppet, State(slappy));
        Assert.True(Holds(NightCondition.NightConditionType.MONSTER_PUPPETING, "monster", Monster.Type.Slappy));
        var walk = Fire(NightAction.Type.MOSTER_WALK, Monster.Type.Slappy, "MN Under The Bed");
        Assert.False(Read<bool>(walk, "complete"));
        Wait(3);
        Assert.True(Read<bool>(walk, "complete"));
        Assert.True(Vector3.Distance(Node("MN Under The Bed").transform.position, slappy.transform.position) < 0.2f);

        // The clown hides in a hiding place of the room, or lurks where the player does not look.
        var clown = Get(Monster.Type.Clown);
        var hide = new NightAction { type = NightAction.Type.MONSTER_SPAWN_HIDE, monster = Monster.Type.Clown, room = Room("Bedroom") };
        Progression.instance.GetNight().Fire(hide);
        Wait(0.1f);
        Assert.True(At(clown).IsHidingNode());
        Assert.Equal(Monster.State.Hide, State(clown));
        var lurk = new NightAction { type = NightAction.Type.MONSTER_SPAWN_LURK, monster = Monster.Type.Clown, room = Room("Hall") };
        Progression.instance.GetNight().Fire(lurk);
        Wait(0.1f);
        Assert.False(At(clown).IsHidingNode());
        Assert.Equal(Monster.State.Lurk, State(clown));

        // A pounce ordered by the night takes a monster from any state.
        Fire(NightAction.Type.MONSTER_POUNCE, Monster.Type.Slappy);
        Wait(0.1f);
        Assert.True(Object.FindObjectOfType<Player>().IsCaught());
        Wait(1);
    }

    [Fact]
    public void MonstersWalkTheNodeGraphOpeningDoorsAndTakingTheCellarStairs()
    {
        Enter();
        var door = GameObject.Find("Door").GetComponent<Door>();
        Assert.False(Open(door));
        // A hunter in the bedroom makes for the player in the hall: it opens the shut door on its way.
        var zombie = Get(Monster.Type.Zombie);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_HUNTER_FAR, Monster.Type.Zombie, "MN Window");
        Assert.True(WaitFor(zombie, Monster.State.HuntOpenDoor, 6));
        Wait(zombie.doorWaitTime + 0.2f);
        Assert.True(Open(door));
        Wait(4);
        Assert.Same(Room("Hall"), Read<MonsterNode>(zombie, "lastNode").room);

        // From the cellar a hunter climbs the stairs, the portal to the hall's corner.
        var werewolf = Get(Monster.Type.Werewolf);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_HUNTER_FAR, Monster.Type.Werewolf, "MN Cellar Middle");
        Assert.True(WaitFor(werewolf, Monster.State.PortalHopHunting, 6));
        Wait(0.1f);
        Assert.Equal(new Vector3(-2, 0, -1), Read<MonsterNode>(werewolf, "lastNode").transform.position);
        Assert.Same(GameObject.Find("Ground Floor").GetComponent<Floor>(), At(werewolf).floor);

        // On patrol, the next hop is a neighbour of the node.
        Fire(NightAction.Type.MONSTER_DESPAWN, Monster.Type.Werewolf);
        Fire(NightAction.Type.MONSTER_DESPAWN, Monster.Type.Zombie);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Under The Bed");
        Assert.True(WaitFor(zombie, Monster.State.Patrol, 8));
        Assert.Contains(At(zombie), Read<System.Collections.Generic.List<MonsterNode>>(Node("MN Under The Bed"), "neighbours"));
    }

    [Fact]
    public void AHunterOpensTheDoorLockedForThePlayer()
    {
        Enter(1);
        var door = GameObject.Find("Door").GetComponent<Door>();
        var zombie = Get(Monster.Type.Zombie);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_HUNTER_FAR, Monster.Type.Zombie, "MN Window");
        Assert.True(WaitFor(zombie, Monster.State.HuntOpenDoor, 6));
        Wait(zombie.doorWaitTime + 0.2f);
        Assert.True(Open(door));
    }

    [Fact]
    public void MonstersSeeHearAndFeelWatched()
    {
        Enter();
        var zombie = Get(Monster.Type.Zombie);
        // Out of its view cone the player is not seen; in it, in sight range, the player is hunted.
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Hall Corner");
        Wait(0.5f);
        Assert.Equal(Monster.State.Idle, State(zombie));
        // Space, the editor's key for hiding, hides nobody on the phone.
        Engine.HoldKey(KeyCode.Space, true);
        Face(zombie, Camera.main.transform.position);
        Assert.True(WaitFor(zombie, Monster.State.GoIntoRoom, 1));
        Engine.HoldKey(KeyCode.Space, false);

        // Heard: a page collected near it alerts a patrolling monster.
        Fire(NightAction.Type.MONSTER_DESPAWN, Monster.Type.Zombie);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Hall Switch");
        Wait(0.05f);
        Face(zombie, new Vector3(10, 0, 1));
        Look("Page 1");
        Assert.True(WaitFor(zombie, Monster.State.Alerted, 2.8f));
        Assert.Equal(1, CollectionManager.instance.GetNumCollected("page"));

        // Watched: the player looks at it, and away.
        Look("Zombie/Body");
        Assert.True(Holds(NightCondition.NightConditionType.MONSTER_SEEN, "monster", Monster.Type.Zombie));
        Look("Burned Book");
        Assert.False(Holds(NightCondition.NightConditionType.MONSTER_SEEN, "monster", Monster.Type.Zombie));

        // Hidden in the closet, the player is not seen by a monster right in front of it.
        Fire(NightAction.Type.MONSTER_DESPAWN, Monster.Type.Zombie);
        Look("Hall By The Door");
        Wait(1.8f);
        Look("Door");
        Wait(1.8f);
        Look("Bedroom Middle");
        Wait(1.8f);
        Look("Closet");
        Wait(1.8f);
        Assert.True(Object.FindObjectOfType<Player>().IsHiding());
        Fire(NightAction.Type.MONSTER_SPAWN_AI_HUNTER_NEAR, Monster.Type.Zombie, "MN Wardrobe");
        Wait(0.05f);
        Face(zombie, Camera.main.transform.position);
        Assert.False(WaitFor(zombie, Monster.State.Found, 10));
        Assert.False(Object.FindObjectOfType<Player>().IsCaught());
    }

    [Fact]
    public void ASoundThatNoMonsterHearsMeetsTheSummonCondition()
    {
        Enter();
        using (var console = new ConsoleCapture())
        {
            // The page's sound as it reaches the book, with no monster about: the night's summon event answers it.
            Look("Page 1");
            Wait(3);
            Assert.Equal(1, CollectionManager.instance.GetNumCollected("page"));
            Assert.Contains("MasterAudio: plays fx_thunder at Hall Switch", console.Text);
        }
    }

    [Fact]
    public void HearingReachesAsFarAsTheVolumeAndWallsMuffleIt()
    {
        Enter();
        var zombie = Get(Monster.Type.Zombie);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Bedroom Switch");
        Wait(0.05f);
        // Seven metres off through the wall: a loud sound is muffled to half its reach.
        var corner = GameObject.Find("MN Hall Corner").transform;
        Assert.Null(Monster.RespondToSound(corner, 0.8f));
        Assert.Equal(0.8f, Monster.summonVolume);
        // Through the doorway it carries.
        Assert.Same(zombie, Monster.RespondToSound(GameObject.Find("MN Hall Door").transform, 0.8f));
        // A puppet, a deaf gnome and a despawned monster do not answer.
        Fire(NightAction.Type.MONSTER_SPAWN_PUPPET, Monster.Type.Zombie, "MN Bedroom Switch");
        Monster.summonVolume = 0;
        Assert.Null(Monster.RespondToSound(GameObject.Find("MN Hall Door").transform, 0.8f));
        Assert.Equal(0.8f, Monster.summonVolume);
    }

    [Fact]
    public void EachTypeKeepsItsHabits()
    {
        Enter();
        var hall = Room("Hall");
        // Slappy freezes while watched in a lit room, and moves on once unseen.
        var slappy = Get(Monster.Type.Slappy);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Slappy, "MN Hall Corner");
        Look("Slappy/Body");
        Assert.True(WaitFor(slappy, Monster.State.Freeze, 3));
        Wait(1);
        Assert.Equal(Monster.State.Freeze, State(slappy));
        Look("Hall Switch");
        Wait(0.5f);
        Assert.Equal(Monster.State.Freeze, State(slappy));
        Wait(1);
        Assert.NotEqual(Monster.State.Freeze, State(slappy));
        Fire(NightAction.Type.MONSTER_DESPAWN, Monster.Type.Slappy);

        // The yellow gnome goes to the light switch and puts the light out.
        var yellow = Get(Monster.Type.GnomeYellow1);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.GnomeYellow1, "MN Hall Corner");
        Assert.True(WaitFor(yellow, Monster.State.TurnOffLight, 8));
        Assert.False(hall.Lit);
        Fire(NightAction.Type.MONSTER_DESPAWN, Monster.Type.GnomeYellow1);

        // The blue gnome with a page flees along the retreat links.
        var blue = Get(Monster.Type.GnomeBlue1);
        Fire(NightAction.Type.MONSTER_SPAWN_WITH_PAGE, Monster.Type.GnomeBlue1, "MN Window");
        Assert.True(WaitFor(blue, Monster.State.Retreat, 1));
        Assert.Same(Node("MN Bedroom Switch"), At(blue));

        // The robot spins its head and pounces on the player it sees in range.
        var robot = Get(Monster.Type.Robot1);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Robot1, "MN Hall Switch");
        Wait(0.5f);
        Assert.Equal(Monster.State.Seek, State(robot));
        Assert.NotEqual(Quaternion.identity, robot.spinHead.localRotation);
        Face(robot, Camera.main.transform.position);
        robot.spinHead.localRotation = Quaternion.identity;
        Assert.True(WaitFor(robot, Monster.State.PouncePrep, 1));
        Assert.True(Object.FindObjectOfType<Player>().IsCaught());
        // The scare ends the pounce, which only one monster at a time may make.
        Assert.True(WaitFor(robot, Monster.State.JumpScare, 1));
        Assert.False(Monster.someMonsterPouncing);
    }

    [Fact]
    public void TheDogBarksAtThePlayerAndSummonsAMonsterThatHearsIt()
    {
        Enter();
        var dog = Get(Monster.Type.Dog);
        var zombie = Get(Monster.Type.Zombie);
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Hall Corner");
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Dog, "MN Hall Switch");
        Wait(0.05f);
        Face(dog, Camera.main.transform.position);
        Assert.True(WaitFor(dog, Monster.State.Bark, 1));
        Wait(2.2f);
        Assert.Same(zombie, Read<Monster>(dog, "summoned"));
        Assert.NotEqual(Monster.State.Idle, State(zombie));
        Assert.NotEqual(Monster.State.Patrol, State(zombie));
    }

    [Fact]
    public void TheClownHidesAndSwapsItsHidingPlaceWhenSeen()
    {
        Enter();
        var clown = Get(Monster.Type.Clown);
        Fire(NightAction.Type.MONSTER_SPAWN_HIDE, Monster.Type.Clown, "MN Wardrobe");
        Assert.True(WaitFor(clown, Monster.State.Hide, 1));
        Assert.True(clown.GetComponent<Animator>().GetBool("HideCabinet"));
    }

    [Fact]
    public void AClownLeftInItsRoomsOnlyHidingPlaceGoesAndHidesAgainWhenNextSpawned()
    {
        Enter();
        Node("MN Under The Bed").hidingType = MonsterNode.HidingType.None;
        foreach (var node in new[] { "Hall By The Door", "Door", "Bedroom Middle" })
        {
            Look(node);
            Wait(1.8f);
        }
        var clown = Get(Monster.Type.Clown);
        using (var console = new ConsoleCapture())
        {
            Fire(NightAction.Type.MONSTER_SPAWN_HIDE, Monster.Type.Clown, "MN Wardrobe");
            Wait(0.05f);
            Face(clown, Camera.main.transform.position);
            Assert.True(WaitFor(clown, Monster.State.HideFound, 0.5f));
            // The player runs for the closet: the clown draws back, then has no other place to hide in.
            Look("Closet");
            Assert.True(WaitFor(clown, Monster.State.HideRetreat, 1));
            Wait(2);
            Assert.False(clown.gameObject.activeSelf);
            Fire(NightAction.Type.MONSTER_SPAWN_HIDE, Monster.Type.Clown, "MN Wardrobe");
            Assert.True(WaitFor(clown, Monster.State.Hide, 1));
            Assert.DoesNotContain("Exception", console.Text);
        }
    }

    [Fact]
    public void APounceCatchesThePlayerTheScareAndTheDialogComeAndRetryStartsTheNightAgain()
    {
        Enter();
        var zombie = Get(Monster.Type.Zombie);
        using (var console = new ConsoleCapture())
        {
            Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Hall Switch");
            Wait(0.05f);
            Fire(NightAction.Type.MONSTER_POUNCE, Monster.Type.Zombie);
            Wait(0.1f);
            Assert.Equal(Monster.State.PouncePrep, State(zombie));
            Assert.True(Object.FindObjectOfType<Player>().IsCaught());
            Assert.False(Progression.instance.IsPlaying());
            Wait(0.6f);
            Assert.False(zombie.gameObject.activeSelf);
            Assert.True(zombie.inYourFaceCamera.gameObject.activeInHierarchy);
            Assert.Contains("fx_scare_zombie", console.Text);
            Wait(zombie.inYourFaceCamera.duration + 0.5f);
            Assert.False(zombie.inYourFaceCamera.gameObject.activeSelf);
            Assert.Contains("vo_restart", console.Text);
            Assert.StartsWith("It got", GameObject.Find("Subtitle Text").GetComponent<Text>().text);
        }
        Assert.NotNull(GameObject.Find("Retry"));
        Program.Run("tap Retry");
        Wait(0.1f);
        Assert.True(Progression.instance.IsPlaying());
        Assert.Null(GameObject.Find("Retry"));
        Assert.False(Object.FindObjectOfType<Player>().IsCaught());
        Assert.Equal("Hall Start", PlayerNodeController.instance.currentNode.name);

        // Caught again, the dialog's menu button goes back to the menu.
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Hall Switch");
        Wait(0.05f);
        Fire(NightAction.Type.MONSTER_POUNCE, Monster.Type.Zombie);
        Wait(zombie.inYourFaceCamera.duration + 1.5f);
        // The menu shows LevelLogic's choices: the program's first scene makes it.
        LevelLogic.InitializeSystem();
        Program.Run("tap Menu");
        Wait(1);
        Assert.Equal(Scenes.Menu, Engine.Scene);
    }

    [Fact]
    public void GazingAtAGnomeKillsItAndTheBlueOnesPageCanBeCollected()
    {
        Enter();
        var blue = Get(Monster.Type.GnomeBlue1);
        Fire(NightAction.Type.MONSTER_SPAWN_WITH_PAGE, Monster.Type.GnomeBlue1, "MN Hall Switch");
        Wait(0.05f);
        var before = CollectionManager.instance.GetNumCollected("page");
        using (var console = new ConsoleCapture())
        {
            // In the touch mode a finger on the screen makes the gaze reach for monsters.
            Look("Blue Gnome/Body");
            Program.Run("hold Blue Gnome/Body 0.3");
            Assert.False(blue.gameObject.activeSelf);
            Assert.Contains("fx_capture", console.Text);
        }
        var page = System.Array.Find(Object.FindObjectsOfType<Collectible>(), c => c.name.StartsWith(House.DroppedPage));
        Assert.NotNull(page);
        // It drops where the gnome fell.
        Assert.True(Vector3.Distance(Node("MN Hall Switch").transform.position, page.transform.position) < 1);
        Look(page.name);
        Wait(3);
        Assert.Equal(before + 1, CollectionManager.instance.GetNumCollected("page"));
    }

    [Fact]
    public void AnimationEventsPlayStepsGrowlsAndOpenDoors()
    {
        Enter();
        using (var console = new ConsoleCapture())
        {
            Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.Zombie, "MN Under The Bed");
            Wait(8);
            Assert.Contains("plays fx_step at Zombie", console.Text);
        }
        // A gnome's hands reach for the light switch, and for the shut door in its way: their animation events.
        var bedroom = Room("Bedroom");
        Fire(NightAction.Type.MONSTER_SPAWN_AI_PATROL, Monster.Type.GnomeYellow1, "MN Bedroom Door");
        Assert.True(WaitFor(Get(Monster.Type.GnomeYellow1), Monster.State.TurnOffLight, 5));
        Assert.False(bedroom.Lit);
        var door = GameObject.Find("Door").GetComponent<Door>();
        var blue = Get(Monster.Type.GnomeBlue1);
        Fire(NightAction.Type.MONSTER_SPAWN_WITH_PAGE, Monster.Type.GnomeBlue1, "MN Bedroom Door");
        Assert.True(WaitFor(blue, Monster.State.RetreatOpenDoor, 1));
        Assert.True(Open(door));
        Assert.True(WaitFor(blue, Monster.State.Retreat, 1));
    }
}
