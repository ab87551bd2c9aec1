/*
 * Runs one night of play. Night holds the night's settings and scripted events, resets them in
 * Restart, and tracks captured monsters to decide victory. A NightEvent checks all its conditions
 * against timeOfNight, then works through its action list over many calls. It waits each action's
 * delayAfterPrevious and stops at any action not yet complete. A NightAction is a record whose
 * type selects what Fire does (spawning or moving monsters, lights, doors, objects, animations,
 * sound, text, prefabs, camera, victory) and which Use* predicate its attributes name. Prefabs
 * spawned through actions are kept in spawnedPrefabs so ExitNight can despawn them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DALVERO.SharedCore.Attributes;
using DALVERO.SharedCore;
using DALVERO.Core;


//so i plan on having level data be most of the interesting stuff (so balancing can happen outside of scripting), but we CAN put them in here
public class Night : MonoBehaviour
{
    /// <summary>
    /// Restart copies this into the Slappy monster's gate requirement when that gate exists;
    /// DetermineWin does not read it.
    /// </summary>
    public int pagesToWin = 3;

    public int night;



    [SerializeField]
    [RequireType(typeof(LocalizedStringEntry))] 
    public ManagedEntryRef chapterTextRef;

    /// <summary>
    /// Must be assigned: RestartPlayer places the player here and takes startingRoom from its room,
    /// so a null value throws there.
    /// </summary>
    public PlayerNode startingPlayerNode;





    [RequireType(typeof(LocalizedStringEntry))]
    [SerializeField]
    public ManagedEntryRef introTextRef;
    public string introVO;


    [RequireType(typeof(LocalizedStringEntry))]
    [SerializeField]
    public ManagedEntryRef bookCompleteLoc;

    public string bookCompleteVO;


    [SerializeField]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef restartLoc;
    public string restartVO;



    /// <summary>
    /// When set, Restart deactivates the cached MagicBook object, or logs an error if none was
    /// cached in Awake.
    /// </summary>
    public bool startWithoutBook; //e.g. really messed up the 1st night where the monster ate the book

    //soooooo really we should just be implementing a lot of function pointers from any object   
    public List<NightEvent> nightEvents;

    //special classification since if they must directly correlate to winning state
    public List<NightEvent> victoryEvents;

    /// <summary>
    /// Holds pool refs from SPAWN_PREFAB actions: permanent ones until ExitNight, timed ones only
    /// while their coroutine waits. Spawns placed on the camera are never added.
    /// </summary>
    internal List<PoolRef> spawnedPrefabs = new List<PoolRef>();


    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef victoryTitle;
    [RequireType(typeof(LocalizedStringEntry))]
    public List<ManagedEntryRef> victoryTexts;


    //Monster.Types
    private List<Monster.Type> monstersCaptured = new List<Monster.Type>();


    //utility
    internal float timeOfNight;
    /// <summary>
    /// Restart zeroes both timers; timeOfNight is the value every NightCondition is tested against
    /// in ConditionsSatisfied.
    /// </summary>
    internal float lightningTimer;

    /// <summary>
    /// Filled by RestartPlayer from startingPlayerNode.room.
    /// </summary>
    internal Room startingRoom; //to make janky inspector drag n drop non-monobehavior happy



    private CollectionManager collectionManager;

    /// <summary>
    /// Cached once in Awake, so if MagicBook.instance is not yet set then, book stays null and
    /// Restart cannot hide it.
    /// </summary>
    private MagicBook book;


    /// <summary>
    /// Set at the top of every Attempt, even when the event is then skipped, so it names the last
    /// event attempted rather than one that fired.
    /// </summary>
    internal NightEvent currentlyCalculatingEvent;

    /// <summary>
    /// Both singletons are read here once; later changes to CollectionManager.instance or
    /// MagicBook.instance are not seen.
    /// </summary>
    public void Awake() 
    {
        collectionManager = CollectionManager.instance;
        book = MagicBook.instance;
    }

    /// <summary>
    /// Returns the night to its start: zeroes timers, resets every night and victory event (each
    /// resets its own actions and conditions), and empties the capture list. It then moves the
    /// player to the start node, optionally hides the book and updates Slappy's gate count.
    /// </summary>
    public void Restart()
    {
        timeOfNight = 0;
        lightningTimer = 0;

        for (int i = 0; i < nightEvents.Count; i++)
        {
            nightEvents[i].Restart();
        }

        for (int i = 0; i < victoryEvents.Count; i++)
        {
            victoryEvents[i].Restart();
        }

        // Emptying this makes DetermineWin false until a new capture.
        monstersCaptured.Clear();



        RestartPlayer();

        if (startWithoutBook)
        {
            if (book==null)
                Debug.LogError("There must be a magic book in the scene");
            else
                book.gameObject.SetActive(false);
        }





        //for visual feedback
        Monster m = Monster.GetMonster(Monster.Type.Slappy);
        // Slappy's gate is optional; when present it is told to require pagesToWin things.
        if (m.gate != null)
        {
            m.gate.numThingsRequired = pagesToWin;
        }
    }

    /// <summary>
    /// Sets the controller's node, refreshes its last-node state, lets the node run its start
    /// logic, then records the node's room as startingRoom.
    /// </summary>
    public void RestartPlayer()
    {
        //move player
        PlayerNodeController.instance.SetPlayerNode(startingPlayerNode);
        PlayerNodeController.instance.LastNodeRefresh();

        startingPlayerNode.StartHere();

        startingRoom = startingPlayerNode.room;
    }





    /// <summary>
    /// Per frame: does nothing unless the game is playing and the player has a node. Otherwise it
    /// checks two debug key combinations and clears Monster.summonVolume. Either early return also
    /// skips that clear for the frame.
    /// </summary>
    private void Update()
    {
        if (!Progression.instance.IsPlaying())
            return;

        //ignore updates if there is no player node to work with (still transitioning into night)
        if (PlayerNodeController.instance.currentNode == null)
            return;


        if (Input.GetKey(KeyCode.W)  && Input.GetKey(KeyCode.I) && Input.GetKey(KeyCode.N))
        {
            DebugWin();
        }


        if (Input.GetKey(KeyCode.Alpha1))
        {
            // GetKeyDown is true only on the frame a key goes down; with 1 held, the first key
            // found in the order W, Z, S, D picks the monster.
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
            {
                NightAction action = new NightAction();
                if (Input.GetKeyDown(KeyCode.W))
                {
                    action.monster = Monster.Type.Werewolf;
                }
                else if (Input.GetKeyDown(KeyCode.Z))
                {
                    action.monster = Monster.Type.Zombie;
                }
                else if (Input.GetKeyDown(KeyCode.S))
                {
                    action.monster = Monster.Type.Slappy;
                }
                else if (Input.GetKeyDown(KeyCode.D))
                {
                    action.monster = Monster.Type.Dog;
                }
                // With obj left null, Fire asks MonsterNodeController for a spawn point near the
                // player, and num 1 becomes the monster's maxPatrolTime.
                action.num = 1;
                action.type = NightAction.Type.MONSTER_SPAWN_AI_HUNTER_NEAR;
                Fire(action);
            }
        }

        // Zeroed at the end of each played frame, so it holds only what was added since the
        // previous Update.
        Monster.summonVolume = 0;
    }




    /// <summary>
    /// Each call advances every night event by one step; FireActions adds one Progression delta per
    /// call, so action delays track time only if this is called once per frame.
    /// </summary>
    public void UpdateNightEvents()
    {
        for (int i = 0; i < nightEvents.Count; i++)
        {
            Attempt(nightEvents[i]);
        }
    }


    /// <summary>
    /// Same stepping as UpdateNightEvents, applied to the victory list.
    /// </summary>
    public void UpdateVictoryEvents()
    {
        for (int i = 0; i < victoryEvents.Count; i++)
        {
            Attempt(victoryEvents[i]);
        }
    }




    /// <summary>
    /// Skips a finished non-repeating event and keeps firing an already triggered one without
    /// checking its conditions. Otherwise it fires the event only when all its conditions hold. All
    /// three return statements yield false.
    /// </summary>
    public bool Attempt(NightEvent ne)
    {
        currentlyCalculatingEvent = ne;

        // A repeating event keeps allActionsFired true after finishing but has triggered cleared,
        // so it falls through to the conditions check and starts over once they hold again.
        if (ne.allActionsFired)
        {
            if (!ne.repeats)
            {
                return false;
            }
        }

        //already fired, just need to continue firing actions
        if (ne.triggered)
        {
            // Conditions are not re-checked once triggered, so a started event runs to its end
            // even if its conditions turn false.
            ne.FireActions();
            return false;
        }

        //all conditions true?
        bool success = ConditionsSatisfied(ne);

        if (success)
        {
            ne.FireActions();
        }

        return false;
    }





    /// <summary>
    /// Stops at the first condition that fails, so later conditions are not evaluated on that call;
    /// an empty list returns true and the event fires on its first Attempt.
    /// </summary>
    public bool ConditionsSatisfied(NightEvent ne)
    {
			for (int i = 0; i < ne.conditions.Count; i++)
			{
				NightCondition condition = ne.conditions[i];
				if (!condition.Satisfied(timeOfNight))
					return false;
			}
			return true;
	}

    /// <summary>
    /// Fires a single action directly, outside any NightEvent sequencing or delay.
    /// </summary>
    public void Fire(NightAction action)
    {
        action.Fire();
    }



    /// <summary>
    /// Adds the captured type, allowing duplicates. When that makes DetermineWin true, the player's
    /// current node is stopped.
    /// </summary>
    public void CaptureMonster(Monster m)
    {
        monstersCaptured.Add(m.type);
        //special button manip
        if (DetermineWin())
        {
            PlayerNodeController.instance.currentNode.Stop(); // for drags
        }
    }


    /// <summary>
    /// Only a Slappy capture counts; pagesToWin and victoryEvents play no part in this result.
    /// </summary>
    public bool DetermineWin()
    {
        //special case, if we catch slappy, we are done
        if (monstersCaptured.Contains(Monster.Type.Slappy))
        {
            return true;
        }


        return false;
    }


    /// <summary>
    /// Goes through the monster's own capture call rather than adding to monstersCaptured directly.
    /// </summary>
    private void DebugWin()
    {
        Monster m = Monster.GetMonster(Monster.Type.Slappy);
        m.GetCaptured();
    }






    /// <summary>
    /// Despawns every tracked prefab and empties the list so the next night starts with none
    /// tracked.
    /// </summary>
    public void ExitNight()
    {
        //clear up prefab spawns
        for (int i = 0; i < spawnedPrefabs.Count; i++)
        {
            spawnedPrefabs[i].Despawn(false, true);
        }
        spawnedPrefabs.Clear();
    }



    /// <summary>
    /// The spawn is placed at the camera with a -1 offset on Z, and it is not tracked in
    /// spawnedPrefabs.
    /// </summary>
    public IEnumerator SpawnPrefabOnCameraForTime(AssetManagerRef pref, float howLong)
    {
        // WaitForSeconds counts scaled Unity time, not the Progression delta that drives event
        // delays.
        var r = PoolObject.Spawn(pref, Camera.main.transform.position + new Vector3(0, 0, -1), Camera.main.transform.rotation);
        yield return new WaitForSeconds(howLong);
        r.Despawn(false, true);
    }






    /// <summary>
    /// Registers the spawn on the night returned by Progression for the wait, so ExitNight can
    /// despawn it early. It removes the entry before its own despawn.
    /// </summary>
    public IEnumerator SpawnPrefabForTime(AssetManagerRef pref, Transform t, float howLong)
    {
        var r = PoolObject.Spawn(pref, t.position, t.rotation);
        Progression.instance.GetNight().spawnedPrefabs.Add(r);
        yield return new WaitForSeconds(howLong);
        Progression.instance.GetNight().spawnedPrefabs.Remove(r);
        r.Despawn(false, true);
    }





}



//at some point we can promote these to monobehaviors and get a lot of gain out of this system


[System.Serializable]
public class NightEvent
{
    public string name;

    //keep track if the event must be fired based on earlier settings
    internal bool triggered;

    //the conditions required for this event to fire (all must be true)
    [Tooltip("All conditions must be met to fire. None is success")]
    public List<NightCondition> conditions = new List<NightCondition>();


    //the actual actions that need to take place (they get fired in MANY frames)
    public List<NightAction> actions = new List<NightAction>();

    //utility
    internal float timeSinceLastAction;
    /// <summary>
    /// Set when the last action completes and cleared only by Restart, even for repeating events.
    /// </summary>
    internal bool allActionsFired;
    /// <summary>
    /// Index of the first action not yet passed; everything before it has completed.
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// On completion, a repeating event clears all action flags and goes back to index 0; since
    /// triggered is cleared too, it waits for its conditions again.
    /// </summary>
    public bool repeats;


    /// <summary>
    /// Returns the event to untriggered with index and timer at zero, and resets every action and
    /// condition it owns.
    /// </summary>
    public void Restart()
    {
        triggered = false;
        timeSinceLastAction = 0;
        currentIndex = 0;
        allActionsFired = false;
        for (int i = 0; i < actions.Count; i++)
        {
            actions[i].Restart();
        }
        for (int i = 0; i < conditions.Count; i++)
        {
            conditions[i].Restart();
        }
    }



    /// <summary>
    /// Advances the sequence by one call. The timer grows by one delta, any action waiting at
    /// currentIndex that has since completed is passed, then actions fire in order until one is
    /// started but incomplete, still waiting on its delay, or left incomplete by Fire. Example:
    /// delays 0, 2, 0. The first call fires A, resets the timer and stops at B. Once the timer
    /// reaches 2, B fires and C fires in the same call, completing the event.
    /// </summary>
    public void FireActions()
    {


        timeSinceLastAction += Progression.instance.GetDeltaTime();
        triggered = true;
        // With no actions the event becomes triggered and never completes, so each later Attempt
        // takes the triggered branch and returns here.
        if (actions.Count == 0)
            return;
        
        //if last index FINALLY started
        if (actions[currentIndex].complete)
        {
            // The action at currentIndex was left incomplete on an earlier call (for example
            // MOSTER_WALK); once its complete flag is true, step past it and restart the delay
            // clock.
            timeSinceLastAction =0;
            ++currentIndex;
        }
        for (int i = currentIndex; i < actions.Count; i++)
        {
            NightAction current = actions[i];
            // A started action that is still running blocks everything after it.
            if (current.started)
                break;

            // Delays are measured from when the previous action completed, or for the first action
            // from when the event began accumulating time.
            if (current.delayAfterPrevious > timeSinceLastAction)
                break;
            
            current.Fire();

            // Fire leaves complete false for running actions and for failed spawns, which also
            // clear started; either way the loop stops and the action is tried again next call,
            // while the timer keeps growing.
            if (!current.complete)
                break;

            ++currentIndex;
            timeSinceLastAction = 0;
        }

        //event is COMPLETED
        if(actions.Count > 0 && actions[actions.Count-1].complete)
        {
            // Clearing triggered makes Attempt re-check conditions before the next run.
            allActionsFired = true;
            triggered = false;
            if (repeats)
            {
                currentIndex = 0; //restart event
                for (int i = 0; i < actions.Count; i++)
                {
                    actions[i].complete = false;
                    actions[i].started = false;
                }
            }
        }
    }

}






/// <summary>
/// One scripted step. type picks the branch in Fire and the fields it reads; started and complete
/// tell NightEvent whether to wait, retry or move on.
/// </summary>
[System.Serializable]
public class NightAction
{
    /// <summary>
    /// Unity stores enum fields as integers, so inserting or reordering values shifts every saved
    /// action's type; new values go at the end.
    /// </summary>
    public enum Type
    {
        MONSTER_SPAWN_AI_PATROL,
        MONSTER_SPAWN_PUPPET,
        MONSTER_DESPAWN,
        MOSTER_WALK, //puppet behavior basically
        MONSTER_SPAWN_AI_HUNTER_FAR,

        //house stuff
        LIGHT_ON,
        LIGHT_OFF,
        DOOR_OPEN,
        DOOR_CLOSE,
        SOUND_PLAY,

        PLAYER_MAKE_SOUND,

        ANIM_PLAY,
        ANIM_STOP,

        OBJECT_ENABLE,
        OBJECT_DISABLE,

        MONSTER_SPAWN_WITH_PAGE,
        MONSTER_POUNCE,
        LOOKYLOO_ONLY_ROOM,
        MONSTER_SPAWN_AI_HUNTER_NEAR,

        ANIM_PLAY_MONSTER,
        ANIM_STOP_MONSTER,

        PLAY_VO,
        SUBTITLE_TEXT,

        MONSTER_SPAWN_HIDE,
        MONSTER_SPAWN_LURK,

        SOUND_FADE,
        SOUND_STOP,

        SPAWN_PREFAB,

        FORCE_VICTORY,

        //special case for the final set-piece, must be used extremely carefully (maybe shouldnt even exist?)
        SET_CAMERA_TRANSFORM,
        PLAY_MUSIC_CLIP,
        VICTORY_DIALOG,
        SPAWN_PREFAB_ON_CAMERA,
        DOOR_UNLOCK
    }
    public Type type;


    /// <summary>
    /// Each field's attribute names the Use* predicate below that lists the types reading it.
    /// </summary>
    [InspectorHide("UseMonster")]
    public Monster.Type monster;

    [InspectorHide("UseObject")]
    public GameObject obj;

    [InspectorHide("UseObject2")]
    public GameObject obj2;


    /// <summary>
    /// Read as a sound name, an Animator bool parameter, a VO key or a playlist clip name,
    /// depending on type.
    /// </summary>
    [InspectorHide("UseString")] //may or may not be a string depending on art pass
    public string s;


    [InspectorHide("UseLoc")]
    [SerializeField]
    [RequireType(typeof(LocalizedStringEntry))] 
    public ManagedEntryRef locString;

    /// <summary>
    /// Meaning depends on type: maxPatrolTime for non-puppet spawns, fade time for SOUND_FADE,
    /// seconds before despawn for prefab spawns (0 keeps the spawn), and a value passed on with
    /// sounds and text.
    /// </summary>
    [InspectorHide("UseFloat")]
    public float num;

    [InspectorHide("UseRoom")]
    public Room room;


    [InspectorHide("UseAss")]
    public AssetManagerRef prefab;


    /// <summary>
    /// When the monster is already active, this suppresses the teleport; its puppet, hunt and page
    /// modes are still reset.
    /// </summary>
    [InspectorHide("UseTeleport")]
    public bool noRespawn;


    //per action utility
    internal bool started;
    /// <summary>
    /// Fire sets both flags true first; branches that cannot finish clear them so NightEvent
    /// retries, and MOSTER_WALK clears complete so the event waits.
    /// </summary>
    internal bool complete;


    /// <summary>
    /// Seconds of accumulated Progression delta since the previous action completed before this one
    /// may fire.
    /// </summary>
    public float delayAfterPrevious;

    /// <summary>
    /// Inverse list: every type not named here uses obj.
    /// </summary>
    public bool UseObject()
    {
        return 
            !(
                type == Type.MONSTER_DESPAWN || 
                type == Type.PLAYER_MAKE_SOUND || 
                type == Type.MONSTER_POUNCE || 

                type == Type.LIGHT_ON || type == Type.LIGHT_OFF || 
                type == Type.SOUND_FADE || type == Type.SOUND_STOP || 

                type == Type.ANIM_PLAY_MONSTER || 
                type == Type.ANIM_STOP_MONSTER ||

                type == Type.LOOKYLOO_ONLY_ROOM || 

                type == Type.FORCE_VICTORY || 
                type == Type.PLAY_MUSIC_CLIP || 
                (type == Type.PLAY_VO) || 
                type == Type.SUBTITLE_TEXT || 
                type == Type.SPAWN_PREFAB_ON_CAMERA

            )
            ;
    }

    /// <summary>
    /// Only the AI and puppet spawn types use obj2; with obj also set, Fire lets the monster choose
    /// between the two nodes.
    /// </summary>
    public bool UseObject2()
    {
        return (type == Type.MONSTER_SPAWN_AI_PATROL || type == Type.MONSTER_SPAWN_PUPPET || type == Type.MONSTER_SPAWN_AI_HUNTER_FAR  || type == Type.MONSTER_SPAWN_AI_HUNTER_NEAR);
    }


    public bool UseMonster()
    {
        return (type == Type.MONSTER_SPAWN_AI_PATROL || type == Type.MONSTER_SPAWN_PUPPET || type == Type.MONSTER_DESPAWN ||
            type == Type.MOSTER_WALK || type == Type.MONSTER_POUNCE || type == Type.MONSTER_SPAWN_WITH_PAGE || type == Type.MONSTER_SPAWN_AI_HUNTER_FAR || 
            type == Type.ANIM_PLAY_MONSTER || type == Type.ANIM_STOP_MONSTER || type == Type.MONSTER_SPAWN_AI_HUNTER_NEAR || type == Type.MONSTER_SPAWN_HIDE 
            || type == Type.MONSTER_SPAWN_LURK);
    }

    public bool UseString()
    {
        return (type == Type.ANIM_PLAY || type == Type.ANIM_STOP || type == Type.SOUND_PLAY || type == Type.SOUND_FADE || type == Type.SOUND_STOP || type == Type.MOSTER_WALK||
            type == Type.ANIM_PLAY_MONSTER || type == Type.ANIM_STOP_MONSTER || type == Type.PLAY_VO || type == Type.PLAY_MUSIC_CLIP);
    }

    public bool UseLoc()
    {
        return type == Type.SUBTITLE_TEXT;
    }

    public bool UseFloat()
    {
        return (type == Type.PLAYER_MAKE_SOUND || 
            type == Type.SOUND_FADE || 
            type == Type.MONSTER_SPAWN_AI_HUNTER_NEAR || 
            type == Type.MONSTER_SPAWN_AI_HUNTER_FAR || 
            type == Type.MONSTER_SPAWN_AI_PATROL
            || type == Type.FORCE_VICTORY ||
            type == Type.SPAWN_PREFAB ||
            type == Type.SPAWN_PREFAB_ON_CAMERA ||
            type == Type.SUBTITLE_TEXT);
    }

    public bool UseRoom()
    {
        return (type == Type.LOOKYLOO_ONLY_ROOM || type == Type.LIGHT_OFF || type == Type.LIGHT_ON
               || type == Type.MONSTER_SPAWN_HIDE || type == Type.MONSTER_SPAWN_LURK);
    }

    public bool UseAss()
    {
        return (type == Type.SPAWN_PREFAB_ON_CAMERA || type == Type.SPAWN_PREFAB);
    }

    public bool UseTeleport()
    {
        return (type == Type.MONSTER_SPAWN_AI_HUNTER_FAR || type == Type.MONSTER_SPAWN_AI_HUNTER_NEAR || type == Type.MONSTER_SPAWN_AI_PATROL
            || Type.MONSTER_SPAWN_HIDE == type || Type.MONSTER_SPAWN_LURK == type || Type.MONSTER_SPAWN_PUPPET == type
            || Type.MONSTER_SPAWN_WITH_PAGE == type);
    }

    /// <summary>
    /// Clears the per-run flags so the action can fire again.
    /// </summary>
    public void Restart()
    {
        started = false;
        complete = false;
    }

    /// <summary>
    /// Runs the effect for type. The monster for this.monster is looked up on every call, whatever
    /// the type.
    /// </summary>
    public void Fire()
    {
        //common to all typed events
        started = true;
        complete = true;
        Monster monster = Monster.GetMonster(this.monster);
        switch (type)
        {
            case Type.MONSTER_SPAWN_AI_PATROL:
            case Type.MONSTER_SPAWN_PUPPET:
            case Type.MONSTER_SPAWN_AI_HUNTER_FAR:
            case Type.MONSTER_SPAWN_WITH_PAGE:
            case Type.MONSTER_SPAWN_AI_HUNTER_NEAR:
                // Returning here keeps both flags true, so the event treats the action as done and
                // moves on.
                if (this.monster == Monster.Type.None)
                {
                    Debug.LogError("no monster assigned to spawn event");
                    return;
                }
                // With obj set, its MonsterNode is the spawn point, or ChooseSpawn picks between
                // obj's and obj2's. A missing MonsterNode is logged and the spawn goes ahead with
                // a null point.
                MonsterNode spawnPoint = null;
                if (obj != null)
                {
                    spawnPoint = obj.GetComponent<MonsterNode>();
                    if (obj2 != null)
                    {
                        MonsterNode spawnPoint2 = obj2.GetComponent<MonsterNode>();
                        spawnPoint = monster.ChooseSpawn(spawnPoint, spawnPoint2);
                    }
                    if (spawnPoint == null)
                    {
                        Debug.LogError("object is not monsternode");
                    }
                }
                else
                {
                    //haven't called this in a while
                    bool shouldBeNear = (type == Type.MONSTER_SPAWN_AI_HUNTER_NEAR);
                    // Without obj the controller picks a point, near the player only for
                    // HUNTER_NEAR; a null result clears both flags so FireActions retries on its
                    // next call.
                    spawnPoint = MonsterNodeController.instance.ChooseGeneralSpawnPoint(monster.type, shouldBeNear);
                    if (spawnPoint == null)
                    {
                        started = false;
                        complete = false;
                        return;
                    }
                }

                // An inactive monster is spawned; an active one is teleported unless noRespawn is
                // set.
                if (!monster.gameObject.activeSelf)
                {
                    monster.Spawn(spawnPoint);
                }
                else
                {
                    if (!noRespawn)
                    {
                        monster.Teleport(spawnPoint);
                    }
                }

                //hmm teleport shouldnt stop them from doing this since we dont want them to stop exactly, need to play destination runtimeanim
                monster.Puppet(type == Type.MONSTER_SPAWN_PUPPET);
                // Every spawn type sets all three modes, so a new spawn action also turns off
                // modes left over from an earlier one.
                monster.Hunt(type == Type.MONSTER_SPAWN_AI_HUNTER_FAR || type == Type.MONSTER_SPAWN_AI_HUNTER_NEAR);
                monster.Page(type == Type.MONSTER_SPAWN_WITH_PAGE);
                if (type != Type.MONSTER_SPAWN_PUPPET)
                {
                    monster.maxPatrolTime = num;
                }
                if (type == Type.MONSTER_SPAWN_AI_HUNTER_FAR ||type == Type.MONSTER_SPAWN_AI_HUNTER_NEAR)
                {
                    // When a different monster starts hunting while the dog is active and barking,
                    // the dog records that monster as the one summoned.
                    if (monster.type != Monster.Type.Dog && Monster.GetMonster(Monster.Type.Dog).gameObject.activeSelf)
                    {
                        if (Monster.GetMonster(Monster.Type.Dog).state == Monster.State.Bark)
                        {
                            Monster.GetMonster(Monster.Type.Dog).summoned = monster;
                        }
                    }
                }
                break;
            case Type.MONSTER_SPAWN_HIDE:
            // HIDE tries a hiding place in room first, then falls back to a spot the player is not
            // facing; LURK goes straight to the fallback. With no spot, both flags are cleared for
            // a retry.
            case Type.MONSTER_SPAWN_LURK:
                if (obj != null)
                {
                    MonsterNode m = obj.GetComponent<MonsterNode>();
                    if(m!=null)
                    monster.Spawn(m);
                    else
                    {
                        started = false;
                        return;
                    }
                }

                if (room != null)
                {
                    MonsterNode node = null;
                    if (type == Type.MONSTER_SPAWN_HIDE)
                    {
                        node = room.GetMonsterHidingPlace(this.monster, null);
                    }
                    if (node == null)
                        node = room.GetMonsterNonHidingPlacePlayerNotFacing(this.monster);
                    
                    if (node == null)
                    {
                        started = false;
                        complete = false;
                        return;
                    }
                    monster.Spawn(node);
                }
                break;
            case Type.MOSTER_WALK:
                if (monster == null)
                {
                    Debug.LogError("no monster assigned to monster move event");
                }
                // Stays incomplete while the puppet walk runs; PuppetWalk receives this action,
                // and FireActions waits until its complete flag turns true.
                complete = false;
                monster.PuppetWalk(this);
                break;
            case Type.MONSTER_DESPAWN:
                if (monster == null)
                {
                    Debug.LogError("no monster assigned to monster despawn event");
                }
                // Despawning is done by restarting the monster.
                monster.Restart();
                break;
            case Type.MONSTER_POUNCE:
                if (monster == null)
                {
                    Debug.LogError("no monster assigned to monster pounce");
                }
                monster.Puppet(false);
                monster.Pounce();
                break;
            case Type.LIGHT_ON:
            case Type.LIGHT_OFF:
                // One branch for both types: true turns the room's light on.
                room.SetLight(type == Type.LIGHT_ON);
                break;
            case Type.DOOR_OPEN:
            case Type.DOOR_CLOSE:
                if (obj == null)
                {
                    Debug.LogError("no obj assigned to door event");
                }
                // The Door component on obj is opened for DOOR_OPEN and closed for DOOR_CLOSE.
                obj.GetComponent<Door>().Set(type == Type.DOOR_OPEN);
                break;
            case Type.DOOR_UNLOCK:
                if (obj == null)
                {
                    Debug.LogError("no obj assigned to door event");
                }
                obj.GetComponent<Door>().Unlock();
                break;
            case Type.SOUND_PLAY:
                if (string.IsNullOrEmpty(s))
                {
                    Debug.LogError("Sound Play event needs string set");
                }
                // Without obj the sound plays at the active camera; on a Monster it uses the
                // monster's own sound call, otherwise it plays at obj's transform.
                if (obj == null)
                {
                    HouseAudio.instance.Play3dSound(s, CameraController.instance.activeCamera.transform);

                }
                else
                {
                    Monster m = obj.GetComponent<Monster>();
                    if (m != null)
                    {
                        m.Play3dSound(s);
                    }
                    else
                    {
                        HouseAudio.instance.Play3dSound(s, obj.transform);
                    }
                }
                break;
            case Type.SOUND_FADE:
                if (string.IsNullOrEmpty(s))
                {
                    Debug.LogError("Sound Play event needs string set");
                }
                // MasterAudio fades every playing instance of sound group s out over num seconds.
                MasterAudio.FadeOutAllOfSound(s, num);

                break;
            case Type.SOUND_STOP:
                if (string.IsNullOrEmpty(s))
                {
                    Debug.LogError("Sound Play event needs string set");
                }
                MasterAudio.StopAllOfSound(s);
                break;

            case Type.PLAYER_MAKE_SOUND:
                // Monsters respond to a sound of value num at the player's current node.
                Monster.RespondToSound(PlayerNodeController.instance.currentNode.transform, num);
                break;
            case Type.ANIM_PLAY:
                if (string.IsNullOrEmpty(s))
                {
                    Debug.LogError("Anim Play event needs string set");
                }
                if (obj == null)
                {
                    Debug.LogError("Anim Play event needs obj set");
                }
                Animator animator = obj.GetComponent<Animator>();
                if (animator == null)
                {
                    Debug.LogError("Anim Play event needs obj set with animator");
                }
                // Play and stop set the Animator bool parameter named s to true or false rather
                // than starting a state directly.
                animator.SetBool(s, true);
                break;
            case Type.ANIM_PLAY_MONSTER:
                if (string.IsNullOrEmpty(s))
                {
                    Debug.LogError("Anim Play event needs string set");
                }
                Animator monsterAnimator = monster.GetComponent<Animator>();
                if (monsterAnimator == null)
                {
                    Debug.LogError("Anim Play event needs monster set with animator");
                }
                monsterAnimator.SetBool(s, true);
                break;
            case Type.ANIM_STOP:
                if (string.IsNullOrEmpty(s))
                {
                    Debug.LogError("Anim STOP event needs string set");
                }
                if (obj == null)
                {
                    Debug.LogError("Anim STOP event needs obj set");
                }
                Animator animatorstop = obj.GetComponent<Animator>();
                if (animatorstop == null)
                {
                    Debug.LogError("Anim STOP event needs obj set with animator");
                }
                animatorstop.SetBool(s, false);
                break;
            case Type.ANIM_STOP_MONSTER:
                if (string.IsNullOrEmpty(s))
                {
                    Debug.LogError("Anim STOP event needs string set");
                }
                Animator monsterAnimatorStop = monster.GetComponent<Animator>();
                if (monsterAnimatorStop == null)
                {
                    Debug.LogError("Anim STOP event needs obj set with animator");
                }
                monsterAnimatorStop.SetBool(s, false);
                break;
            case Type.OBJECT_ENABLE:

                if (obj == null)
                {
                    Debug.LogError("no obj assigned to enable event");
                }
                // Already active: returning early leaves both flags true, the same outcome as
                // finishing.
                if (obj.activeSelf)
                    return;
                obj.SetActive(true);
                break;
            case Type.OBJECT_DISABLE:

                if (obj == null)
                {
                    Debug.LogError("no obj assigned to diosable event");
                }
                if (!obj.activeSelf)
                    return;
                obj.SetActive(false);
                break;


            case Type.LOOKYLOO_ONLY_ROOM:
                // Stores room on the player controller for its look-around handling.
                PlayerNodeController.instance.lookyLooOnlyRoom = room;
                break;
            case Type.PLAY_VO:
                HouseAudio.instance.PlayVO(s);
                break;
            case Type.SUBTITLE_TEXT:
                // Passes this action along with the text and num.
                Progression.instance.SubtitleText(locString.As<LocalizedStringEntry>(), num, this);
                break;
            case Type.VICTORY_DIALOG:
                Progression.instance.VictoryText(locString.As<LocalizedStringEntry>(), num, this);
                break;
            case Type.SPAWN_PREFAB:
                if (!prefab.IsValid)
                    Debug.LogError("spawn prefab needs valid prefab");
                if (obj == null)
                    Debug.LogError("spawn prefab needs object to know where to spawn");
                // num 0 gives a permanent spawn tracked for ExitNight; otherwise a coroutine on
                // the current night despawns it after num seconds.
                if (num == 0)
                {
                    var r = PoolObject.Spawn(prefab, obj.transform.position,obj.transform.rotation);
                    Progression.instance.GetNight().spawnedPrefabs.Add(r);
                }
                else
                {
                    Progression.instance.GetNight().StartCoroutine(Progression.instance.GetNight().SpawnPrefabForTime(prefab, obj.transform, num));
                   
                }

                break;
            case Type.SPAWN_PREFAB_ON_CAMERA:
                if (!prefab.IsValid)
                    Debug.LogError("spawn prefab needs valid prefab");
                if (num == 0)
                {
                    // Camera spawns with num 0 are not tracked, so ExitNight does not despawn
                    // them.
                    PoolObject.Spawn(prefab, Camera.main.transform.position+ new Vector3(0, 0, -1), Camera.main.transform.rotation);
                }
                else
                    Progression.instance.GetNight().StartCoroutine(Progression.instance.GetNight().SpawnPrefabOnCameraForTime(prefab, num));
                break;


            case NightAction.Type.FORCE_VICTORY:
                // No-op once victory is reached, so repeated firing calls Win only once.
                if (Progression.instance.IsVictory())
                    return;
                Progression.instance.Win();
                break;
            case NightAction.Type.SET_CAMERA_TRANSFORM:
                if (obj == null)
                {
                    Debug.LogError("setplayernode needs object");
                }

                // Moves the camera, then resets the chair rotation. If obj sits under a
                // PlayerNode, currentNode is assigned directly rather than through SetPlayerNode
                // as RestartPlayer does, and room culling is refreshed.
                CameraController.instance.BlinkPort(obj.transform);

                UIChair.SetRotation();
                if (obj.GetComponentInParent<PlayerNode>())
                {
                    PlayerNode pn = obj.GetComponentInParent<PlayerNode>();
                    PlayerNodeController.instance.currentNode = pn;
                    PlayerNodeController.instance.UpdateRoomCulling();


                }

                break;
            case NightAction.Type.PLAY_MUSIC_CLIP:
                // Starts the playlist clip named s through MasterAudio.
                MasterAudio.TriggerPlaylistClip(s);
                break;
        }
    }
}
