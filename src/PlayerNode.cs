using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spot the player can stand on: footprints, or a hiding place with its peek box. Its LookyLoo moves the player
/// here when gazed at (a walk from a neighbouring node, a noisy run from a node listing it in runNodes). A ghost
/// body, when set, shows where the player would stand and is what the gaze and taps aim at.
/// </summary>
public class PlayerNode : MonoBehaviour
{
    /// <summary>
    /// The side a hiding place is peeked from.
    /// </summary>
    public enum BestHideDirection { UP, DOWN, LEFT, RIGHT }

    public Room room;
    public Floor floor;
    public bool hidingPlace;
    public BestHideDirection oneTouchHideDirection;
    /// <summary>
    /// The box the head may move in while peeking from this hiding place.
    /// </summary>
    public BoxCollider peekBox;
    /// <summary>
    /// The gaze targets reachable from here: neighbouring nodes and the objects that can be used from this spot.
    /// </summary>
    public List<LookyLoo> adjacentNodes = new List<LookyLoo>();
    /// <summary>
    /// Nodes reached from here by running, which monsters hear.
    /// </summary>
    public List<PlayerNode> runNodes = new List<PlayerNode>();
    /// <summary>
    /// Where monsters look for the player standing here, when that is not this node (e.g. the far end of stairs).
    /// </summary>
    public PlayerNode teleportNode;
    public GameObject ghostBoy;

    Collider ghostBoyCollider;
    internal LookyLoo looky;
    Player playerRef;
    int arrivedFrame = -10;
    int leftFrame = -10;

    public Transform GhostBoyTransform { get { return ghostBoy != null ? ghostBoy.transform : null; } }

    public Collider GhostBoyCollider
    {
        get
        {
            if (ghostBoyCollider == null && ghostBoy != null)
            {
                ghostBoyCollider = ghostBoy.GetComponentInChildren<Collider>(true);
            }
            return ghostBoyCollider;
        }
    }

    public Player player
    {
        get
        {
            if (playerRef == null)
            {
                playerRef = FindObjectOfType<Player>();
            }
            return playerRef;
        }
    }

    /// <summary>
    /// True while this node is reached by running from the player's node rather than walking.
    /// </summary>
    public bool currentlyRunNode
    {
        get
        {
            PlayerNodeController controller = PlayerNodeController.instance;
            PlayerNode current = controller != null ? controller.currentNode : null;
            return current != null && current != this && current.runNodes.Contains(this)
                && !current.adjacentNodes.Contains(looky);
        }
    }

    void Awake()
    {
        looky = GetComponent<LookyLoo>();
        if (room == null)
        {
            room = GetComponentInParent<Room>();
        }
        if (floor == null)
        {
            floor = GetComponentInParent<Floor>();
        }
    }

    /// <summary>
    /// The gaze or a tap chose this node: the player moves here.
    /// </summary>
    public void Trigger()
    {
        PlayerNodeController.instance.MoveTo(this);
    }

    /// <summary>
    /// Places the player here at once, as at the start of a night.
    /// </summary>
    public void StartHere()
    {
        CameraController.instance.StartHere(transform, transform.position);
    }

    /// <summary>
    /// Ends a move toward this node now, so the player stands here (the blink already under way still shows).
    /// </summary>
    public void Stop()
    {
        if (IsPlayerMovingHere())
        {
            player.Arrive();
        }
    }

    public bool IsPlayerMovingHere()
    {
        PlayerNodeController controller = PlayerNodeController.instance;
        return controller != null && controller.currentNode == this && player != null && player.IsMoving();
    }

    internal void Arrived()
    {
        arrivedFrame = Time.frameCount;
    }

    internal void Left()
    {
        leftFrame = Time.frameCount;
    }

    /// <summary>
    /// True during the frame after the player arrived here, so every check made once a frame sees the arrival
    /// exactly once, whatever its order in the frame.
    /// </summary>
    public bool JustArrived()
    {
        return arrivedFrame == Time.frameCount - 1;
    }

    /// <summary>
    /// True during the frame after the player set off from here.
    /// </summary>
    public bool JustLeft()
    {
        return leftFrame == Time.frameCount - 1;
    }
}
