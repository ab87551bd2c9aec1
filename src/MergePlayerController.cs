using UnityEngine;
using Merge;

/// <summary>
/// First-person movement relative to the MergeCameraController pivot, with an optional jump.
/// Requires a CharacterController on this object and a MergeCameraController in its children.
/// </summary>
public class MergePlayerController : MonoBehaviour {

    public bool allowJump = false;
    public float speed = 1.5F;
    public float jumpSpeed = 10.0F;
    public float gravity = 10.0F;
    private Vector3 moveDirection = Vector3.zero;

    Transform CameraControllerPivot;   // To hold the transform of our pivot for getting input axis
    CharacterController character; // Check for a character controller
    float ydirection;
    float xdirection;

    // Use this for initialization
    void Start() {
        // Grab our Camera pivot transform, for gathering look input
        this.CameraControllerPivot = GetComponentInChildren<MergeCameraController>().gameObject.transform;
        // Grab the character component for moving in-game
        this.character = transform.GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update() {
        // Get input!
        if (MSDK.Instance.IsControllerConnected())
        {
            // A connected controller replaces keyboard and button input completely.
            ydirection = MSDK.Instance.GetController(0).GetAxis("Vertical");
            xdirection = MSDK.Instance.GetController(0).GetAxis("Horizontal");
        }
        else
        {
            // Button 1 walks forward. Button 0 walks backward only when jumping is off, because
            // otherwise it is the jump button.
            if (Input.GetKey(KeyCode.UpArrow) || MergeInput.GetInput(1))
                ydirection = 1.0f;
            else if (Input.GetKey(KeyCode.DownArrow) || (!allowJump && MergeInput.GetInput(0)))
                ydirection = -1.0f;
            else
                ydirection = 0;

            if (Input.GetKey(KeyCode.RightArrow))
                xdirection = 1.0f;
            else if (Input.GetKey(KeyCode.LeftArrow))
                xdirection = -1.0f;
            else
                xdirection = 0;
        }

        // Move the player based on our "look/pivot" direction
        this.moveDirection = new Vector3(CameraControllerPivot.forward.x * ydirection, this.character.isGrounded ? 0f : this.moveDirection.y, CameraControllerPivot.forward.z * ydirection);
        // Pivot vectors are flattened but not normalised. A pivot pitched 45° down moves at about
        // 0.71 of full speed, and a diagonal can reach about 1.41.
        this.moveDirection += new Vector3(CameraControllerPivot.right.x * xdirection, 0f, CameraControllerPivot.right.z * xdirection);

        this.moveDirection = new Vector3(this.moveDirection.x * speed, this.moveDirection.y, this.moveDirection.z * speed);
        
        // Determine whether the player has hit the jump button
        if (this.allowJump)
        {
            if (Input.GetKeyDown(KeyCode.Space) || MergeInput.GetInputDown(0))
            {
                // jump
                if (this.character.isGrounded)
                    this.moveDirection.y = this.jumpSpeed;
            }
        }

        this.moveDirection.y -= gravity * Time.deltaTime;

        this.character.Move(this.moveDirection * Time.deltaTime);

    }
}
