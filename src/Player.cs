using UnityEngine;

/// <summary>
/// The player's body, on the chair with the CameraController: where the head is, whether a move between nodes is
/// under way, and whether a monster has caught the player.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// Holds the two eyelid planes of the blink.
    /// </summary>
    public GameObject blinkCam;
    public string runSound = "fx_player_run";

    /// <summary>
    /// The head's world position, published by the CameraController every frame.
    /// </summary>
    internal Vector3 headPos;
    /// <summary>
    /// The monster that caught the player, null while free.
    /// </summary>
    internal Transform catcher;

    bool moving;

    public bool IsMoving()
    {
        return moving;
    }

    public bool IsCaught()
    {
        return catcher != null;
    }

    /// <summary>
    /// Standing on a hiding place, not moving.
    /// </summary>
    public bool IsHiding()
    {
        PlayerNodeController controller = PlayerNodeController.instance;
        return !moving && controller != null && controller.currentNode != null && controller.currentNode.hidingPlace;
    }

    /// <summary>
    /// The peek box of the hiding place the player stands on, or null.
    /// </summary>
    public BoxCollider GetCurrentPeekBox()
    {
        PlayerNodeController controller = PlayerNodeController.instance;
        if (controller == null || controller.currentNode == null || !controller.currentNode.hidingPlace)
        {
            return null;
        }
        return controller.currentNode.peekBox;
    }

    /// <summary>
    /// Starts the blink that carries the player to the node, keeping the direction the head faces. Should a blink
    /// still be closing (it then ignores a new one), the player is put there at once.
    /// </summary>
    internal void MoveTo(PlayerNode node)
    {
        moving = true;
        CameraController cc = CameraController.instance;
        Vector3 pos = node.transform.position;
        Quaternion rot = Quaternion.Euler(0f, cc.activeCamera.rotation.eulerAngles.y, 0f);
        cc.Blink(pos, rot);
        if (cc.blinkPos != pos)
        {
            cc.blinkPos = pos;
            cc.blinkRot = rot;
            cc.BlinkPort();
        }
    }

    /// <summary>
    /// Called after every teleport of the chair; ends a move under way.
    /// </summary>
    public void Arrive()
    {
        if (!moving)
        {
            return;
        }
        moving = false;
        PlayerNodeController.instance.Arrived();
    }

    public void PlayRunSound()
    {
        HouseAudio.instance.Play3dSound(runSound, transform);
    }

    /// <summary>
    /// A monster pounces: the player stops where they are going and is held until Release.
    /// </summary>
    public void StopAndBeCaught(Transform monster)
    {
        catcher = monster;
        if (moving)
        {
            PlayerNodeController.instance.currentNode.Stop();
        }
    }

    public void Release()
    {
        catcher = null;
    }
}
