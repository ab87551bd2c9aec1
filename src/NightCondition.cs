/*
 * A serializable, inspector-edited condition that reports through Satisfied whether one game-state
 * test currently holds. Each call first adds Progression's delta time to a private timer, then
 * switches on type and returns false as soon as the selected test fails, or true otherwise. The
 * `not` flag inverts most tests, but the node-arrival, node-exit, room-arrival, room-departure,
 * random-time and sound-summon types ignore it, and PLAYER_ARRIVE_FLOOR uses it to mean leaving
 * the floor instead. The Use* predicates are named by the InspectorHide attributes so that the
 * inspector shows only the fields the chosen type reads. Restart zeroes the timer that only
 * RANDOM_TIME compares against.
 */
using UnityEngine;
using DALVERO.SharedCore.Attributes;
using System;

[Serializable]
public class NightCondition
{
    /// <summary>
    /// Unity serializes enum fields by their integer value, so inserting or reordering members
    /// would change which condition existing serialized data refers to.
    /// </summary>
    public enum NightConditionType
    {
        TIME_IN_NIGHT,
        TIME_SINCE_DESPAWN,
        TIME_SINCE_PLAYER_MOVED,
        PLAYER_ARRIVE_AT_NODE,
        PLAYER_EXIT_NODE,
        PLAYER_AT_NODE,
        PLAYER_ARRIVE_IN_ROOM,
        PLAYER_DEPART_ROOM,
        PLAYER_IN_ROOM,
        PREVIOUS_COMPLETE_DEPRECATED,
        LIGHT_ON,
        DOOR_OPEN,
        MONSTER_SPAWNED,
        MONSTER_PUPPETING,
        MONSTER_IN_ROOM,
        COLLECTED_OBJECT,
        COLLECTED_EXACTLY_THIS_MANY_OF_TYPE,
        COLLECTED_ATLEAST_THIS_MANY_OF_TYPE,
        OBJECT_SEEN,
        SOUND_SUMMON_TRIGGER,
        VICTORY,
        MONSTER_SEEN,
        COLLIDER_CAMERA_CAST,
        RANDOM_TIME,
        IN_FIRST_ROOM,
        PLAYER_ARRIVE_FLOOR
    }
     
    /// <summary>
    /// Inverts the result for most types; see each case for how it applies, since several cases
    /// ignore it or give it a different meaning.
    /// </summary>
    public bool not = false;
    public NightConditionType type = NightConditionType.TIME_IN_NIGHT;
    /// <summary>
    /// Threshold in seconds for TIME_IN_NIGHT, and the base interval between firings for
    /// RANDOM_TIME.
    /// </summary>
    [InspectorHide("UseTimer")][SerializeField]float time = 0.0f;
    [InspectorHide("UseTriggerObject")][SerializeField]GameObject triggerObject = null;
    /// <summary>
    /// Resolved through Monster.GetMonster at the start of every Satisfied call.
    /// </summary>
    [InspectorHide("UseMonster")][SerializeField]Monster.Type monster = Monster.Type.None;
    /// <summary>
    /// Collectible type key passed to CollectionManager.GetNumCollected by both counting cases.
    /// </summary>
    [InspectorHide("UseString")][SerializeField]string s = null;
    [InspectorHide("UseInt")][SerializeField]int num = 0;
    /// <summary>
    /// Its meaning depends on type: a view half-angle in radians for OBJECT_SEEN, the largest extra
    /// random delay for RANDOM_TIME, a seconds threshold for the two time-since cases, and a volume
    /// threshold divided by ten for SOUND_SUMMON_TRIGGER.
    /// </summary>
    [InspectorHide("UseFloat")][SerializeField]float f = 0.0f;
    [InspectorHide("UsePlayerNode")][SerializeField]PlayerNode playerNode = null;
    [InspectorHide("UseRoom")][SerializeField]Room room = null;

    /// <summary>
    /// Each Use* method answers whether the current type reads the matching field; InspectorHide
    /// calls it by name to decide whether that field is drawn.
    /// </summary>
    public bool UseTriggerObject()
    {
        return type == NightConditionType.DOOR_OPEN || type == NightConditionType.COLLECTED_OBJECT || type == NightConditionType.OBJECT_SEEN || type == NightConditionType.PLAYER_ARRIVE_FLOOR || type==NightConditionType.COLLIDER_CAMERA_CAST;
    }
    public bool UseTimer()
    {
        return type == NightConditionType.TIME_IN_NIGHT || type == NightConditionType.RANDOM_TIME;
    }

    public bool UseMonster()
    {
        return type == NightConditionType.MONSTER_SPAWNED || type == NightConditionType.MONSTER_PUPPETING || type == NightConditionType.MONSTER_IN_ROOM || type == NightConditionType.TIME_SINCE_DESPAWN || type == NightConditionType.MONSTER_SEEN;
    }

    public bool UseString()
    {
        return type == NightConditionType.COLLECTED_EXACTLY_THIS_MANY_OF_TYPE || type == NightConditionType.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE;
    }

    /// <summary>
    /// Same type list as UseString, because both counting cases need a type key and a count
    /// together.
    /// </summary>
    public bool UseInt()
    {
        return type == NightConditionType.COLLECTED_EXACTLY_THIS_MANY_OF_TYPE || type == NightConditionType.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE;
    }

    public bool UseFloat()
    {
        return type == NightConditionType.OBJECT_SEEN || type==NightConditionType.RANDOM_TIME || type == NightConditionType.TIME_SINCE_DESPAWN || type == NightConditionType.TIME_SINCE_PLAYER_MOVED || type == NightConditionType.SOUND_SUMMON_TRIGGER;
    }

    public bool UsePlayerNode()
    {
        return type == NightConditionType.PLAYER_ARRIVE_AT_NODE || type == NightConditionType.PLAYER_EXIT_NODE || type == NightConditionType.PLAYER_AT_NODE;
    }

    public bool UseRoom()
    {
        return type == NightConditionType.PLAYER_ARRIVE_IN_ROOM || type == NightConditionType.PLAYER_DEPART_ROOM || type == NightConditionType.PLAYER_IN_ROOM || type == NightConditionType.MONSTER_IN_ROOM || type==NightConditionType.LIGHT_ON;
     }

    /// <summary>
    /// Extra delay added to `time` for RANDOM_TIME; it starts at zero, so the first firing comes
    /// after `time` alone, and each firing re-rolls it. Restart leaves it unchanged.
    /// </summary>
    float rando;
    public void Restart()
    {
        // Only the timer is reset, so a later RANDOM_TIME firing is measured again from this
        // point.
        timer = 0.0f;
    }

    float timer;
    public bool Satisfied(float timeOfNight)
    {
        Monster monsterTyped = Monster.GetMonster(monster);

        // The timer grows on every call whatever the type, although only RANDOM_TIME reads it;
        // calling Satisfied more often than once per frame would advance it faster than game time.
        timer += Progression.instance.GetDeltaTime();
        switch (type)
        {
            case NightConditionType.TIME_IN_NIGHT:
                // isPass is true while the night has not yet reached `time`, so without `not` the
                // condition becomes true once timeOfNight >= time. With time = 30 and timeOfNight
                // = 45, isPass is false and the plain form passes, while the `not` form passes
                // only before 30.
                bool isPass = timeOfNight < time;
                // During victory the comparison uses Progression's stateTimer in place of
                // timeOfNight.
                if (Progression.instance.IsVictory())
                {
                    isPass = Progression.instance.stateTimer < time;
                }
                if (not && !isPass)
                {
                    return false;
                }
                if (!not)
                {
                    if (isPass)
                    {
                        return false;
                    }
                }
                break;
            case NightConditionType.IN_FIRST_ROOM:
                if (not && Progression.instance.InFirstRoom())
                {
                    return false;
                }
                if (!not && !Progression.instance.InFirstRoom())
                {
                    return false;
                }
                break;
            case NightConditionType.RANDOM_TIME:
                // With time = 10 and f = 4, the first firing needs timer >= 10; if rando is then
                // rolled as 2.5, the next firing needs 12.5 more seconds, after which it is rolled
                // again.
                if (timer < time + rando)
                {
                    return false;
                }
                // Random.Range for floats can return both ends, so the extra delay lies anywhere
                // from 0 to f inclusive.
                rando = UnityEngine.Random.Range(0.0f, f);
                timer = 0.0f;
                break;
            case NightConditionType.DOOR_OPEN:
                if(triggerObject == null)
                {
                    Debug.LogError("door condition require trigger object "+Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                // Openness is read from the Door component on the trigger object; the null check
                // above covers only the object itself.
                Door door = triggerObject.GetComponent<Door>();
                if (door.open && not)
                {
                    return false;
                }
                if (!not && !door.open)
                {
                    return false;
                }
                break;
            case NightConditionType.LIGHT_ON:
                if (room == null)
                {
                    Debug.LogError("light condition requires trigger with room component"+ Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                bool on = room.IsLightOn(false);
                if (not)
                {
                    if (on)
                    {
                        return false;
                    }
                }
                if (!not && !on)
                {
                    return false;
                }
                break;
            case NightConditionType.MONSTER_SPAWNED:
                if(monsterTyped == null)
                {
                    Debug.LogError("monster condition requires monster selection"+ Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                // A monster counts as spawned exactly when its GameObject is active.
                if (not && monsterTyped.gameObject.activeSelf)
                {
                    return false;
                }
                if (!not && !monsterTyped.gameObject.activeSelf)
                {
                    return false;
                }
                break;
            case NightConditionType.MONSTER_PUPPETING:
                if (monsterTyped == null)
                {
                    Debug.LogError("monster condition requires monster selection"+ Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                // An inactive monster fails in either polarity, so `not` means active but not
                // puppeting.
                if (!monsterTyped.gameObject.activeSelf)
                {
                    return false;
                }
                if (not && monsterTyped.state == Monster.State.Puppet)
                {
                    return false;
                }
                if (!not && monsterTyped.state != Monster.State.Puppet)
                {
                    return false;
                }
                break;
            case NightConditionType.MONSTER_IN_ROOM:
                if (monsterTyped == null)
                {
                    Debug.LogError("monster condition requires monster selection"+ Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                // An inactive monster fails in either polarity, so `not` means active but in a
                // different room.
                if (!monsterTyped.gameObject.activeSelf)
                {
                    return false;
                }
                // The room is compared by direct equality here, unlike the player room cases,
                // which use IsRoomInSet.
                if (not && monsterTyped.currentNode.room == room)
                {
                    return false;
                }
                if (!not && monsterTyped.currentNode.room != room)
                {
                    return false;
                }
                break;

            case NightConditionType.COLLECTED_OBJECT:
                if (triggerObject == null)
                {
                    Debug.LogError("collection condition require trigger object"+ Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                Collectible c = triggerObject.GetComponent<Collectible>();
                if (not && c.collected)
                {
                    return false;
                }
                if (!not && !c.collected)
                {
                    return false;
                }
                break;
            case NightConditionType.COLLECTED_EXACTLY_THIS_MANY_OF_TYPE:
                // A missing key is only logged and the count query still runs with it.
                if(string.IsNullOrEmpty(s))
                {
                    Debug.LogError("collection type needs string"+ Progression.instance.GetNight().currentlyCalculatingEvent.name);
                }
                // With num = 3, the plain form passes only at exactly 3 collected and the `not`
                // form at any other count.
                bool cPass = CollectionManager.instance.GetNumCollected(s) == num;
                if (not)
                {
                    if (cPass)
                    {
                        return false;
                    }
                }
                if (!not && !cPass)
                {
                    return false;
                }
                break;
            case NightConditionType.COLLECTED_ATLEAST_THIS_MANY_OF_TYPE:
                if (string.IsNullOrEmpty(s))
                {
                    Debug.LogError("collection type needs string");
                }
                // The `not` form passes while fewer than num have been collected, and the plain
                // form at num or more.
                if (not && CollectionManager.instance.GetNumCollected(s) >= num)
                {
                    return false;
                }
                if (!not && CollectionManager.instance.GetNumCollected(s) < num)
                {
                    return false;
                }
                break;


            case NightConditionType.OBJECT_SEEN:
                if (triggerObject == null)
                {
                    Debug.LogError("object seen condition requires trigger object"+ Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                // Only logged; with f = 0, Mathf.Cos gives 1, so the object would have to sit
                // almost exactly on the camera's forward line.
                if (f == 0.0f)
                {
                    Debug.LogError("object seen condition requires f > 0");
                }
                bool objectSeen = true;

                // check if target is an object that can become active/inactive.  if not, it must be active
                        
                if (!triggerObject.activeSelf)
                {
                    objectSeen = false;
                }
                if (objectSeen)
                {//check to see if object is within the players field of view
                    Vector3 cameraPosition = CameraController.instance.activeCamera.position;
                    Vector3 cameraDirection = CameraController.instance.activeCamera.forward;
                    Vector3 currentObjDirection = (triggerObject.transform.position - cameraPosition);

                    // The dot product against the normalized direction is compared with
                    // Mathf.Cos(f); with f = 0.5 radians the threshold is about 0.878, which
                    // accepts objects within roughly 28.6 degrees of the forward direction.
                    float dot = Vector3.Dot(cameraDirection, currentObjDirection.normalized);
                    if (dot < Mathf.Cos(f))
                    {
                        objectSeen = false;
                    }
                }
                if (objectSeen)
                {// raycast at triggerObject from the camera position and see if the object is seen
                    RaycastHit rayHit;
                    Vector3 visionRay = triggerObject.transform.position - CameraController.instance.activeCamera.position;

                    //ray cast
                    LayerMask objectSeenViewLayers = ~0;
                    //remove monster and lookyloo layers.
                    objectSeenViewLayers = objectSeenViewLayers & ~(1 << LayerMask.NameToLayer("Monster"));
                    objectSeenViewLayers = objectSeenViewLayers & ~(1 << LayerMask.NameToLayer("LookyLoo"));
                    // The ray stops at the distance to the object's transform position, and a miss
                    // leaves objectSeen true, so only something hit before that point can block
                    // the view.
                    if (Physics.Raycast(CameraController.instance.activeCamera.position, visionRay.normalized, out rayHit, visionRay.magnitude, objectSeenViewLayers))
                    {
                        // The hit collider's own GameObject must be the trigger object, so a
                        // collider on one of its children counts as an obstruction.
                        if (rayHit.collider.gameObject != triggerObject)
                        {//if obstruction, then nothing is seen
                            objectSeen = false;
                        }
                    }
                }

                if (not)
                {
                    if (objectSeen)
                    {
                        return false;
                    }
                }
                if (!not && !objectSeen)
                {
                    return false;
                }
                break;
            case NightConditionType.COLLIDER_CAMERA_CAST:
                if(triggerObject == null)
                {
                    Debug.LogError("Night Event Collider Camera Cast need object with collider"+ Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                Collider targetCollider =  triggerObject.GetComponent<Collider>();
                if(targetCollider == null)
                {
                    Debug.LogError("Night Event Collider Camera Cast need object with collider" + Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                RaycastHit hit;
                Vector3 cameraPos = CameraController.instance.activeCamera.position;
                Vector3 cameraDir = CameraController.instance.activeCamera.forward;
                Ray castRay = new Ray(cameraPos, cameraDir);
                // Collider.Raycast tests only this collider, so other geometry in front does not
                // block it; the cast along the camera's forward direction reaches 100 units.
                bool casted = targetCollider.Raycast(castRay, out hit, 100.0f);
                if (not)
                {
                    if (casted)
                    {
                        return false;
                    }
                }
                if (!not && !casted)
                {
                    return false;
                }
                break;

            case NightConditionType.MONSTER_SEEN:
                bool seen = true;
                // An inactive monster counts as unseen, so the `not` form passes whenever it is
                // despawned.
                if (!monsterTyped.gameObject.activeSelf)
                {
                    seen = false;
                }
                else
                {
                    seen = Monster.InPlayerViewCone(CameraController.instance, 0.7f, monsterTyped.playerDetector.head.position, monsterTyped.transform.position, false);
                }
                if (not)
                {
                    if (seen)
                    {
                        return false;
                    }
                }
                if (!not && !seen)
                {
                    return false;
                }
                break;

            case NightConditionType.TIME_SINCE_DESPAWN:
                if (monsterTyped == null)
                {
                    Debug.LogError("monster condition requires monster selection"+ Progression.instance.GetNight().currentlyCalculatingEvent.name);
                    return false;
                }
                // An active monster fails in either polarity, so `not` means despawned for at most
                // f seconds.
                if (monsterTyped.gameObject.activeSelf)
                {
                    return false;
                }
                // Elapsed time is measured with Time.timeSinceLevelLoad against the monster's
                // recorded despawn time, not with Progression's delta time.
                bool bigger = Time.timeSinceLevelLoad - monsterTyped.timeOfLastDespawn > f;

                if (not)
                {
                    if (bigger)
                    {
                        return false;
                    }
                }
                if (!not && !bigger)
                {
                    return false;
                }
                break;
            case NightConditionType.TIME_SINCE_PLAYER_MOVED:
                // At exactly f seconds the plain form still fails and the `not` form passes,
                // because the plain form needs strictly more than f.
                if (not && PlayerNodeController.timeSinceMoved > f)
                {
                    return false;
                }
                if (!not && PlayerNodeController.timeSinceMoved <= f)
                {
                    return false;
                }
                break;
            case NightConditionType.PLAYER_ARRIVE_AT_NODE:
                // This case ignores `not` and passes only while the chosen node reports that the
                // player has just arrived.
                bool justArrived = playerNode.JustArrived();
                if (!justArrived)
                {
                    return false;
                }
                break;
            case NightConditionType.PLAYER_EXIT_NODE:
                if (!playerNode.JustLeft())
                {
                    return false;
                }
                break;
            case NightConditionType.PLAYER_ARRIVE_IN_ROOM:
                // Arrival in a room needs the player to have stopped, the current node's room to
                // be in the set, the room to differ from the last node's room, and the current
                // node to report a fresh arrival; moving between nodes inside one room never
                // passes.
                if (PlayerNodeController.instance.IsPlayerMoving())
                {
                    return false;
                }
                if (!room.IsRoomInSet(PlayerNodeController.instance.currentNode.room) || PlayerNodeController.instance.currentNode.room == PlayerNodeController.instance.lastNode.room || !PlayerNodeController.instance.currentNode.JustArrived())
                {
                    return false;
                }
                break;
            case NightConditionType.PLAYER_DEPART_ROOM:
                // Departure checks the last node's room against the set and needs a room change
                // plus a fresh leave on the last node; unlike arrival, it does not require the
                // player to have stopped.
                if (!room.IsRoomInSet(PlayerNodeController.instance.lastNode.room) || PlayerNodeController.instance.currentNode.room == PlayerNodeController.instance.lastNode.room || !PlayerNodeController.instance.lastNode.JustLeft())
                {
                    return false;
                }
                break;
            case NightConditionType.PLAYER_ARRIVE_FLOOR:
                PlayerNode currentPNode = PlayerNodeController.instance.currentNode;
                PlayerNode lastPNode = PlayerNodeController.instance.lastNode;
                Floor targetfloor = triggerObject.GetComponent<Floor>();
                // Without `not` this detects arriving on the target floor from another floor; with
                // `not` it detects leaving the target floor for another one. Moves between nodes
                // on the same floor fail in both forms.
                if (!not)
                {
                    if (!currentPNode.JustArrived())
                    {
                        return false;
                    }
                    if (currentPNode.floor != targetfloor)
                    {
                        return false;
                    }
                    if (lastPNode.floor == targetfloor)
                    {
                        return false;
                    }
                }
                else
                {
                    if (!lastPNode.JustLeft())
                    {
                        return false;
                    }
                    if (lastPNode.floor != targetfloor)
                    {
                        return false;
                    }
                    if (currentPNode.floor == targetfloor)
                    {
                        return false;
                    }
                }

                break;
            case NightConditionType.PLAYER_IN_ROOM:
                // A moving player fails in either polarity, so `not` means stopped outside the
                // room set.
                if (PlayerNodeController.instance.IsPlayerMoving())
                {
                    return false;
                }
                // IsRoomInSet lets the serialized room stand for a set of rooms, as in the arrival
                // and departure cases.
                bool inSet = room.IsRoomInSet(PlayerNodeController.instance.currentNode.room);
                if (not)
                {
                    if (inSet)
                    {
                        return false;
                    }
                }
                if (!not && !inSet)
                {
                    return false;
                }
                break;
            case NightConditionType.PLAYER_AT_NODE:
                // A moving player fails in either polarity, so `not` means stopped at any other
                // node.
                if (PlayerNodeController.instance.IsPlayerMoving())
                {
                    return false;
                }
                if (not && playerNode == PlayerNodeController.instance.currentNode)
                {
                    return false;
                }
                if (!not && playerNode != PlayerNodeController.instance.currentNode)
                {
                    return false;
                }
                break;
            case NightConditionType.SOUND_SUMMON_TRIGGER:
                // A zero volume always fails, even when f is zero or negative and the scaled
                // comparison below would pass.
                if(Monster.summonVolume == 0.0f)
                {
                    return false;
                }
                // The summon volume is scaled by ten before comparison with f; with f = 3, a
                // volume of 0.25 gives 2.5 and fails, while 0.5 gives 5 and passes.
                if(Monster.summonVolume*10.0f < f)
                {
                    return false;
                }
                break;
        }


        // Reaching here means the selected case found no failure; types without a case, such as
        // VICTORY and PREVIOUS_COMPLETE_DEPRECATED, always end here and return true.
        return true;
    }
}
