/*
 * Drives the player's head camera for touch, gyro and VR play, and also handles screen taps,
 * peeking from hiding places, blink teleports, lunges and bloom fades. Each frame Update runs the
 * blink and lunge timers, then touch input for taps, peeking and turning, then toggles the peek
 * stick button, and in gyro modes handles VR peeking, the Merge controller joystick and the gyro
 * orientation. The object this sits on acts as a chair: blink, lunge and start placement move that
 * transform, while peeking and looking move the active camera rig inside it. Any manual rotation
 * must be followed by AttachGyro, which stores new calibration and base yaw so the next gyro frame
 * keeps it.
 */
using UnityEngine;
using System.Collections;
using System;
using DALVERO;
using DALVERO.Core;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;
using Merge;
using UnityEngine.UI;


public class CameraController : MonoBehaviour
{
    /// <summary>
    /// SendMessageButton cycles modes modulo Count, so only the three values before Count are
    /// reached; PC sits after Count and is never chosen by that cycle.
    /// </summary>
    public enum Mode { TouchOnly, VR, GyroFullScreen, Count, PC };
    static CameraController _instance;
    /// <summary>
    /// Found lazily with FindObjectOfType on first access and cached after that.
    /// </summary>
    public static CameraController instance { get { if (_instance == null) _instance = FindObjectOfType<CameraController>(); return _instance; } }

    public bool verbose;
    /// <summary>
    /// A 90 degree turn about x; its inverse is part of referenceRotation, which UpdateRotFromGyro
    /// applies to the raw gyro attitude.
    /// </summary>
    Quaternion baseIdentity = Quaternion.Euler(90f, 0f, 0f);
    /// <summary>
    /// Horizontal yaw of the camera relative to the chair at the last calibration; it is applied
    /// before the gyro rotation so the chosen heading survives gyro updates.
    /// </summary>
    Quaternion cameraBase = Quaternion.identity;
    Quaternion calibration = Quaternion.identity;
    Quaternion referenceRotation = Quaternion.identity;
    /// <summary>
    /// Set by StartHere; ResetForwardDirection returns the camera to it.
    /// </summary>
    Quaternion initialRotation;
    /// <summary>
    /// Drag pixels are divided by Util.dpi and multiplied by this, giving degrees of turn per
    /// Util.dpi pixels dragged.
    /// </summary>
    public float touchToTurnSpeed = 60;
    public float blinkTime = 1f;
    /// <summary>
    /// Negative means no blink is running; UpdateBlink counts it up from 0 or from blinkDownTime.
    /// </summary>
    float blinkTimer = -1f;
    public float minTurningThreshold = 80f;
    public float maxTurningThreshold = 90f;
    public float maxTurnSpeed = 90f;
    /// <summary>
    /// Metres of peek offset per full screen width, used to turn a camera offset into a pixel
    /// offset when a peek drag begins.
    /// </summary>
    public float screenWidthToCameraMetersMousePeeking = .2f;
    public float accelerationToPeekOffset = .15f;
    public float peekMinHeadRoll = 15f;
    public float peekMinHeadPitch = 15f;
    public float peekMaxHeadRoll = 50f;
    public float peekMaxHeadPitch = 80f;
    public float peekStickDeadZone = 0.25f;
    /// <summary>
    /// Tap radius for Click, multiplied by Util.dpi to get pixels.
    /// </summary>
    public float clickMargin = .2f;

    Button peekStickButton;
    Button optionsButton;
    public CameraController.Mode mode = CameraController.Mode.TouchOnly;
    public bool useClick;
    Vector3 lastMousePos;
    public Transform singleCamParent;
    public Transform dualCamParent;
    internal Transform activeCamera;
    Player player;
    MeshRenderer[] blinkPlanes;
    float blinkDownTime;
    bool blinkSnap;
    internal Quaternion blinkRot;
    internal Vector3 blinkPos;
    public GameObject leftArrow;
    public GameObject rightArrow;
    Vector3 peekFingerDownPos;
    private MSDK msdk;
    internal bool mergeTrigger2Down;
    internal bool mergeTrigger2;
    internal Transform mergeRayCam;
    private MergeController                                                                  controller = null;
    public Sprite peekNeutral;
    public Sprite peekUp;
    public Sprite peekDown;
    public Sprite peekLeft;
    public Sprite peekRight;

    internal bool hiding;
    public bool reverseControls;
    public UnityEngine.UI.GraphicRaycaster uiChairRayCaster;

    /// <summary>
    /// Seconds after the joystick was last pushed before the camera starts easing back to its rest
    /// position.
    /// </summary>
    private float releasedPeekTimer;
    float touchTimer;
    /// <summary>
    /// Index of the finger or mouse button currently peeking, or -1; PeekFinger reads the previous
    /// value to keep a drag going.
    /// </summary>
    int peekFinger = -1;
    int turnFinger = -1;

    #region Lunge
    float lungeTimer;
    float lungeTime;
    Vector3 originalPos;
    Vector3 lungePos;
    #endregion


    /// <summary>
    /// Without a LevelLogic the mode set in the inspector is kept, and Start applies it instead.
    /// </summary>
    void Awake()
    {
        MergeScreenManager.Initialize();
        if (LevelLogic.instance == null)
        {
            return;
        }
        mode = LevelLogic.instance.mode;
        reverseControls = LevelLogic.instance.reverseControls;

        // Runs before Start has looked up the peek and options buttons, which is why SetMode
        // checks each button before using it.
        SetMode(mode);

        msdk = FindObjectOfType<MSDK>();
        controller = Singleton<MSDK>.Instance.GetController(0);
    }

    /// <summary>
    /// Keeps the screen awake, finds the blink planes and UI buttons, applies the mode when Awake
    /// returned early, and caps the frame rate at 60.
    /// </summary>
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        player = GetComponent<Player>();
        blinkPlanes = player.blinkCam.GetComponentsInChildren<MeshRenderer>();
        peekStickButton = Progression.instance.uiRef.transform.Find("Canvas/Peek Stick").GetComponent<UnityEngine.UI.Button>();
        optionsButton = Progression.instance.uiRef.transform.Find("Canvas/Options Button").GetComponent<UnityEngine.UI.Button>();
        if (LevelLogic.instance == null)
        {
            SetMode(mode);
        }
        Application.targetFrameRate = 60;

        Progression.instance.EnableUI(true);
    }

    /// <summary>
    /// Runs on both pause and resume, since the flag is not read; in gyro modes it re-aims the
    /// camera to the start heading, re-enables the gyro and resets the UI chair.
    /// </summary>
    void OnApplicationPause(bool b)
    {
        if (Application.isEditor)
        {
            return;
        }

        if (mode == Mode.VR || mode == Mode.GyroFullScreen)
        {
            ResetForwardDirection();
            Input.gyro.enabled = true;
            UIChair.SetRotation();
        }
    }

    /// <summary>
    /// Order matters: the blink and lunge timers move the chair before touch input and peeking read
    /// it, and hiding is cleared before UpdateTouch and VrPeek can set it again this frame.
    /// </summary>
    private void Update()
    {
        UpdateBlink();
        UpdateLunge();
        hiding = false;
        UpdateTouch();
        // Written once here for modes that return early below, and again after the gyro update so
        // it matches the final pose.
        player.headPos = activeCamera.position;

        // While caught the peek stick is hidden and no gyro, peek or controller handling runs.
        if (player.IsCaught())
        {
            peekStickButton.gameObject.SetActive(false);
            return;
        }

        // The peek stick is only shown outside VR, at a hiding place, while the player stands
        // still; it is hidden in every other case.
        if (PlayerNodeController.instance.currentNode && mode != Mode.VR)
        {
            if (PlayerNodeController.instance.currentNode.hidingPlace && !player.IsMoving() && !peekStickButton.gameObject.activeSelf)
            {
                peekStickButton.gameObject.SetActive(true);
            }
            if (!PlayerNodeController.instance.currentNode.hidingPlace || player.IsMoving())
            {
                if (peekStickButton.gameObject.activeSelf)
                {
                    peekStickButton.gameObject.SetActive(false);
                }
            }
        }
        else if (peekStickButton)
        {
            peekStickButton.gameObject.SetActive(false);
        }

        // In the editor, holding both mouse buttons stands in for the double input that pauses VR
        // play.
        if (Application.isEditor && mode == Mode.VR && !Progression.instance.paused
            && Input.GetMouseButton(0) && Input.GetMouseButton(1)
            )
        {
            Progression.instance.Pause();
        }

        // Touch-only play never reads the gyro or the Merge controller.
        if (mode == CameraController.Mode.TouchOnly)
        {
            return;
        }

        if (mode == Mode.VR)
        {
            VrPeek();
        }

        UpdateMergeController();

        // Without a gyroscope the camera keeps whatever rotation touch turning gave it.
        if (!SystemInfo.supportsGyroscope)
        {
            return;
        }

        UpdateRotFromGyro();

        player.headPos = activeCamera.position;
    }

    /// <summary>
    /// Moves to the next mode value and wraps at Count, so GyroFullScreen (2) becomes (2 + 1) % 3 =
    /// 0, TouchOnly.
    /// </summary>
    void SendMessageButton()
    {
        int newMode = (int)mode;
        newMode++;
        newMode %= (int)Mode.Count;
        SetMode((Mode)newMode);
    }

	/// <summary>
	/// Swaps between the single and dual camera rigs, copying the pose from the rig being switched
	/// off so the view does not jump, then enables the gyro for any mode except TouchOnly when the
	/// device has one.
	/// </summary>
	void SetMode(CameraController.Mode m)
    {
        mode = m;
        if (mode == Mode.VR)
        {
            activeCamera = dualCamParent;
            dualCamParent.gameObject.SetActive(true);
            singleCamParent.gameObject.SetActive(false);
            MergeScreenManager.Initialize();
            activeCamera.position = singleCamParent.position;
            activeCamera.rotation = singleCamParent.rotation;

            if (peekStickButton)
            {
                peekStickButton.gameObject.SetActive(false);
            }
            if (optionsButton)
            {
                optionsButton.gameObject.SetActive(true);
            }
        }
        else
        {
            activeCamera = singleCamParent;
            dualCamParent.gameObject.SetActive(false);
            singleCamParent.gameObject.SetActive(true);
            activeCamera.position = dualCamParent.position;
            activeCamera.rotation = dualCamParent.rotation;

            if (optionsButton)
            {
                optionsButton.gameObject.SetActive(true);
            }
        }


        // AttachGyro recalibrates against the newly active rig so the gyro heading starts from its
        // current facing.
        if (mode != CameraController.Mode.TouchOnly)
        {
            if (SystemInfo.supportsGyroscope)
            {
                AttachGyro();
                Input.gyro.enabled = true;
            }
        }
        else
        {
            Input.gyro.enabled = false;
        }
    }

    void DetachGyro()
    {
    }
    /// <summary>
    /// Puts the camera back to the rotation saved by StartHere and recalibrates, so the gyro treats
    /// the device's present attitude as that heading.
    /// </summary>
    public void ResetForwardDirection()
    {
        DetachGyro();
        activeCamera.rotation = initialRotation;
        AttachGyro();
    }
    /// <summary>
    /// Recalibrates after rotating, otherwise the next UpdateRotFromGyro would overwrite the turn
    /// with the raw gyro pose.
    /// </summary>
    public void RotateCamera(Vector3 rotationAmount)
    {
        DetachGyro();
        activeCamera.Rotate(rotationAmount);
        AttachGyro();
    }

    /// <summary>
    /// Measures the device's present gyro heading and the camera's present horizontal yaw. Both are
    /// combined with later gyro readings so the attitude at this moment maps onto the camera's
    /// current facing.
    /// </summary>
    void UpdateCalibration()
    {
        Vector3 dir;
        // Projects the device's back direction onto the attitude's xy plane; a device pointing
        // straight along z gives zero and falls back to identity.
        dir = Input.gyro.attitude * -Vector3.forward;
        dir.z = 0f;


        if (dir == Vector3.zero)
        {
            calibration = Quaternion.identity;
        }
        else
        {
            calibration = Quaternion.FromToRotation(Quaternion.identity * transform.up, dir);
        }

        // Only the horizontal part of the camera's forward is kept, so cameraBase is a pure yaw; a
        // camera looking straight up or down gives zero and identity.
        dir = activeCamera.forward;
        dir.y = 0f;
        if (dir == Vector3.zero)
        {
            cameraBase = Quaternion.identity;
        }
        else
        {
            cameraBase = Quaternion.FromToRotation(transform.forward, dir);
        }

        referenceRotation = Quaternion.Inverse(baseIdentity) * Quaternion.Inverse(calibration);
    }

    /// <summary>
    /// Negates z and w of the attitude, the conversion commonly applied to Input.gyro.attitude
    /// before using it as a Unity rotation.
    /// </summary>
    static Quaternion ConvertRotation(Quaternion q) { return new Quaternion(q.x, q.y, -q.z, -q.w); }


    /// <summary>
    /// Called after every manual change of camera or chair rotation in gyro modes so the gyro keeps
    /// that change.
    /// </summary>
    void AttachGyro()
    {
        UpdateCalibration();
    }

    //Rotates the parent chair to match the head's yaw
    public void AlignChairToHeadYaw()
    {
        // activeCamera is null until SetMode has run.
        if (activeCamera == null)
        {
            return;
        }
        // The chair takes the camera's world yaw, and the camera keeps its world pitch and roll
        // with local yaw set to 0, so the view direction stays about the same.
        Vector3 camEuler = activeCamera.rotation.eulerAngles;
        float yaw = camEuler.y;
        Vector3 chairEuler = transform.rotation.eulerAngles;
        chairEuler.y = yaw;
		transform.rotation = Quaternion.Euler(chairEuler);
        camEuler.y = 0f;
        activeCamera.localRotation = Quaternion.Euler(camEuler);
        if (mode != CameraController.Mode.TouchOnly)
        {
            AttachGyro();
        }
    }

    /// <summary>
    /// Outside VR a paused game freezes the view; in VR the head keeps tracking during the pause.
    /// </summary>
    void UpdateRotFromGyro()
    {
        if (mode != CameraController.Mode.VR && Progression.instance.paused)
        {
            return;
        }
        // Gyro attitude is first taken relative to the calibrated reference, converted to Unity's
        // frame, then turned by the stored base yaw.
        activeCamera.localRotation = cameraBase * (ConvertRotation(referenceRotation * Input.gyro.attitude) * Quaternion.identity);
    }


    /// <summary>
    /// Handles VR taps and pausing from Merge input, then moves the camera with the controller
    /// joystick while a controller is connected.
    /// </summary>
    void UpdateMergeController()
    {
        // A double input pauses; otherwise a single input taps the screen centre, where the VR
        // gaze points.
        if (mode == CameraController.Mode.VR && !Progression.instance.paused 
            && MergeInput.GetDoubleInputDown()
            )
        {
            Progression.instance.Pause();
        }

        else if (mode == Mode.VR && MergeInput.GetSingleInputDown())
        {
            Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        }

        // Clears the trigger state so no stale press survives a disconnect.
        if (!Singleton<MSDK>.Instance.IsControllerConnected())
        {
            mergeTrigger2Down = false;
            return;
        }

        // The controller is fetched again when missing and read from the next frame on.
        if (controller == null)
        {
            controller = Singleton<MSDK>.Instance.GetController(0);
            return;
        }

        float x = controller.controllerJoystickX;
        float y = controller.controllerJoystickY;
        // Dead zone of 0.1 on both axes; inside it the camera waits out releasedPeekTimer, then
        // eases back to the rig origin at a rate of 2 per second.
        if (Mathf.Abs(x) < .1f && Mathf.Abs(y) < .1f)
        {
            if (releasedPeekTimer <= 0f)
            {
                activeCamera.localPosition = Vector3.Lerp(activeCamera.localPosition, Vector3.zero, Time.deltaTime * 2f);
            }
            else
            {
                releasedPeekTimer -= Time.deltaTime;
            }
        }
        else
        {
            // Uses the camera's right flattened to the horizontal so head roll or pitch does not
            // tilt the sideways motion.
            Vector3 right = activeCamera.right;
            right.y = 0f;
            right.Normalize();

            // A full stick deflection moves the head 1 unit per second sideways or up before it is
            // clamped to the peek box.
            activeCamera.position += right * x * Time.deltaTime;
            activeCamera.position += Vector3.up * y * Time.deltaTime;

            activeCamera.position = ConstrainToPeekBox(activeCamera.position);
            // Restarts the 2 second hold, so the head stays where it was pushed for a while after
            // the stick is released.
            releasedPeekTimer = 2f;
        }
    }

    /// <summary>
    /// In VR a held screen press while standing at a hiding place slides the head toward the peek
    /// box face picked by the node's hide direction; otherwise the head eases back to the rig
    /// origin.
    /// </summary>
    private void VrPeek()
    {
        bool leaning = !player.IsMoving();
        leaning = leaning && Input.GetMouseButton(0);
        leaning = leaning && PlayerNodeController.instance.currentNode.hidingPlace;
        if (!leaning)
        {
            activeCamera.localPosition = Vector3.Lerp(activeCamera.localPosition, Vector3.zero, Time.deltaTime * 4f);
            return;
        }
        BoxCollider peekBox = player.GetCurrentPeekBox();
        Vector3 targetPeekBoxPoint = Vector3.zero;
        switch (PlayerNodeController.instance.currentNode.oneTouchHideDirection)
        {
            case PlayerNode.BestHideDirection.DOWN:
                targetPeekBoxPoint = PeekBoxPoint(Vector3.down);
                break;
            case PlayerNode.BestHideDirection.LEFT:
                targetPeekBoxPoint = PeekBoxPoint(-peekBox.transform.right);
                break;
            case PlayerNode.BestHideDirection.UP:
                targetPeekBoxPoint = PeekBoxPoint(Vector3.up);
                break;
            case PlayerNode.BestHideDirection.RIGHT:
                targetPeekBoxPoint = PeekBoxPoint(peekBox.transform.right);
                break;
        }
        // Stops easing within 0.015 units of the target so the lerp does not keep creeping
        // forever.
        if ((targetPeekBoxPoint - activeCamera.position).magnitude > 0.015f)
        {
            activeCamera.position = Vector3.Lerp(activeCamera.position, targetPeekBoxPoint, Time.deltaTime * 4f);
        }
        // Read by other code for this frame only, since Update clears it before calling this.
        hiding = true;
    }

    /// <summary>
    /// Works out the peek and turn fingers, detects short taps, slides the head out while peeking
    /// and turns the camera from drag deltas. On a VR device none of this runs and no finger is
    /// peeking.
    /// </summary>
    void UpdateTouch()
    {
        if (mode == Mode.VR && !Application.isEditor)
        {
            peekFinger = -1;
            return;
        }
        peekFinger = PeekFinger();
        turnFinger = TurnFinger();


        UpdateMouseSlideDelta(peekFinger);
        Vector3 delta = UpdateMouseFrameDelta(turnFinger);
        float turnVerticalDelta = delta.y;
        float turnHorizontalDelta = delta.x;

        //Click
        if (turnFinger >= 0)
        {
            bool end = Input.GetMouseButtonUp(turnFinger);
            if (Input.GetMouseButton(turnFinger))
            {
                touchTimer += Time.deltaTime;
            }

            // Taps go through while paused in any mode, so paused menus and objects can be
            // pressed; during play only non-VR modes with useClick enabled tap.
            if (end && touchTimer < 0.2f && Progression.instance.paused)
            {
                Click(Input.mousePosition);
            }

            if (end && touchTimer < 0.2f && mode != CameraController.Mode.VR && useClick)
            {
                Click(Input.mousePosition);
            }

            // touchTimer restarts whenever the finger is not held, so each press is timed from its
            // start.
            if (!Input.GetMouseButton(turnFinger))
            {
                touchTimer = 0;
            }
        }

        // Outside VR a paused game stops peeking and turning.
        if (mode != Mode.VR && Progression.instance.paused)
        {
            return;
        }

        //Peek
        if (peekFinger >= 0 && !player.IsMoving())
        {
            Vector3 targetPeekBoxPoint = Vector3.zero;
            BoxCollider peekBox = player.GetCurrentPeekBox();
            switch (PlayerNodeController.instance.currentNode.oneTouchHideDirection)
            {
                case PlayerNode.BestHideDirection.UP:
                    targetPeekBoxPoint = PeekBoxPoint(Vector3.up);
                    break;
                case PlayerNode.BestHideDirection.DOWN:
                    targetPeekBoxPoint = PeekBoxPoint(Vector3.down);
                    break;
                case PlayerNode.BestHideDirection.LEFT:
                    targetPeekBoxPoint = PeekBoxPoint(-peekBox.transform.right);
                    break;
                case PlayerNode.BestHideDirection.RIGHT:
                    targetPeekBoxPoint = PeekBoxPoint(peekBox.transform.right);
                    break;
            }

            if ((targetPeekBoxPoint - activeCamera.position).magnitude > 0.015f)
            {
                activeCamera.position = Vector3.Lerp(activeCamera.position, targetPeekBoxPoint, Time.deltaTime * 4f);
            }
            hiding = true;
        }
        else
        {
            activeCamera.localPosition = Vector3.Lerp(activeCamera.localPosition, Vector3.zero, Time.deltaTime * 4f);
        }

        // The peek stick icon always shows the current node's hide direction, even while not
        // peeking.
        if (PlayerNodeController.instance.currentNode != null)
        {
            switch (PlayerNodeController.instance.currentNode.oneTouchHideDirection)
            {
                case PlayerNode.BestHideDirection.UP:
                    peekStickButton.GetComponent<Image>().sprite = peekUp;
                    break;
                case PlayerNode.BestHideDirection.DOWN:
                    peekStickButton.GetComponent<Image>().sprite = peekDown;
                    break;
                case PlayerNode.BestHideDirection.LEFT:
                    peekStickButton.GetComponent<Image>().sprite = peekLeft;
                    break;
                case PlayerNode.BestHideDirection.RIGHT:
                    peekStickButton.GetComponent<Image>().sprite = peekRight;
                    break;
            }
        }

        //Turn
        if (mode == CameraController.Mode.TouchOnly || mode == Mode.GyroFullScreen || Application.isEditor)
        {
            float dpi = DALVERO.Core.Util.dpi;
            if (turnFinger >= 0)
            {
                // Clamping to 256 pixels per frame limits a single frame's turn; at a dpi of 400
                // and the default speed of 60, the largest frame turn is 256 * 60 / 400 = 38.4
                // degrees.
                turnVerticalDelta = Mathf.Min(turnVerticalDelta, 256);//Resolution is 256dpi, so this is the highest delta you can have in 1 frame
                turnVerticalDelta = Mathf.Max(turnVerticalDelta, -256);
                turnHorizontalDelta = Mathf.Min(turnHorizontalDelta, 256);//Resolution is 256dpi, so this is the highest delta you can have in 1 frame
                turnHorizontalDelta = Mathf.Max(turnHorizontalDelta, -256);
                turnVerticalDelta *= touchToTurnSpeed / dpi;
                turnHorizontalDelta *= touchToTurnSpeed / dpi;
                if (reverseControls)
                {
                    turnVerticalDelta *= -1f;
                    turnHorizontalDelta *= -1f;
                }
                // With the gyro active only yaw is turned by touch, pitch being left to the gyro;
                // moves under 2 degrees are dropped, and AttachGyro keeps the new yaw.
                if (mode == Mode.GyroFullScreen)
                {
                    if (Mathf.Abs(turnHorizontalDelta) > 2f)
                    {
                        activeCamera.Rotate(0f, turnHorizontalDelta, 0f);
                        AttachGyro();
                    }
                }
                else
                {
                    // Pitch comes from vertical drag and yaw from horizontal drag; roll is then
                    // cleared so repeated turns do not build a tilt.
                    activeCamera.Rotate(-turnVerticalDelta, turnHorizontalDelta, 0);
                    Vector3 e = activeCamera.rotation.eulerAngles;
                    activeCamera.rotation = Quaternion.Euler(e.x, e.y, 0f);
                }
            }
        }
    }

    /// <summary>
    /// Returns how far the given finger or mouse button moved since the previous frame, measured
    /// from lastMousePos, and zero on the first frame of a press or when no finger is given.
    /// </summary>
    Vector3 UpdateMouseFrameDelta(int f)
    {
        Vector3 positionDelta = Vector3.zero;
        if (f < 0)
        {
            return positionDelta;
        }
        if (mode == Mode.VR && !Application.isEditor)
        {
            return positionDelta;
        }
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(f))
            {
                lastMousePos = Input.mousePosition;
                positionDelta = Vector3.zero;
            }
            else if (!Input.GetMouseButton(f))
            {

                positionDelta = Vector3.zero;
            }
            else if (Input.GetMouseButton(f))
            {
                positionDelta = Input.mousePosition - lastMousePos;
                lastMousePos = Input.mousePosition;
            }
        }
        else
        {
            if (Input.touches.Length < f - 1)
            {
                return positionDelta;
            }

            // A new touch only sets the anchor, so the jump from the previous touch's position is
            // not counted as a drag.
            if (Input.touches[f].phase == TouchPhase.Began)
            {
                positionDelta = Vector3.zero;
                lastMousePos = Input.touches[f].position;
            }
            else
            {
                positionDelta = (Vector3)Input.touches[f].position - lastMousePos;
                lastMousePos = Input.touches[f].position;
            }
        }
        return positionDelta;
    }

    /// <summary>
    /// Originally intended for mouse-peeking, but slide works on mouse and Unity remote
    /// </summary>
    /// <param name="f">Index/finger through slide should be measured</param>
    /// <returns>screen space delta through leaning began</returns>
    Vector3 UpdateMouseSlideDelta(int f)
    {
        if (f < 0)
        {
            return Vector3.zero;
        }
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(f))
            {
                if (activeCamera.localPosition != Vector3.zero)
                {
                    Vector3 peekCameraOffsetInPixels = activeCamera.localPosition * Screen.width / screenWidthToCameraMetersMousePeeking;
                    peekFingerDownPos = Input.mousePosition + peekCameraOffsetInPixels;
                }
                else
                {
                    peekFingerDownPos = Input.mousePosition;
                }
            }
            return peekFingerDownPos - Input.mousePosition;
        }

        Vector3 positionDeltaFinger = Vector3.zero;
        // On device the touch phase picks the case, but the pointer itself is read from
        // Input.mousePosition.
        if (Input.touches[f].phase == TouchPhase.Began)
        {
            if (activeCamera.localPosition != Vector3.zero)
            {
                Vector3 peekCameraOffsetInPixels = activeCamera.localPosition * Screen.width / screenWidthToCameraMetersMousePeeking;
                peekFingerDownPos = Input.mousePosition + peekCameraOffsetInPixels;
            }
            else
            {
                peekFingerDownPos = Input.mousePosition;
            }
        }
        else if (Input.touches[f].phase == TouchPhase.Moved || Input.touches[f].phase == TouchPhase.Stationary)
        {
            positionDeltaFinger = peekFingerDownPos - Input.mousePosition;
        }

        return positionDeltaFinger;
    }

    //Left Touchpad is 1 on editor
    public int PeekFinger()
    {
        // A peek is only possible at a hiding place while the game is playing; otherwise -1 is
        // returned.
        if (!PlayerNodeController.instance.currentNode)
        {
            return -1;
        }
        if (!PlayerNodeController.instance.currentNode.hidingPlace)
        {
            return -1;
        }
        if (!Progression.instance.IsPlaying())
        {
            return -1;
        }

        if (Application.isEditor)
        {
            // A left press counts only if it lands on the peek stick button; once started it stays
            // the peek while held and on the release frame. Holding the right button also peeks,
            // as finger 1.
            if (Input.GetMouseButtonDown(0))
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(peekStickButton.GetComponent<RectTransform>(),
                    Input.mousePosition, activeCamera.GetComponent<Camera>()))
                {
                    return 0;
                }
            }
            else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
            {
                if (peekFinger == 0)
                {
                    return 0;
                }
            }
            if (Input.GetMouseButton(1))
            {
                return 1;
            }
            return -1;
        }

        if (Input.touchCount < 1)
        {
            return -1;
        }

        // On device a touch that begins on the peek stick becomes the peek finger, and the finger
        // already peeking keeps that role while its index is unchanged.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(peekStickButton.GetComponent<RectTransform>(),
                    touch.position, activeCamera.GetComponent<Camera>()))
                {
                    return i;
                }
            }
            else if (peekFinger == i)
            {
                return i;
            }
        }
        return -1;
    }

    //Right Touchpad is 0 on editor
    public int TurnFinger()
    {
        // In the editor the left button is the turn pointer from its press through its release
        // frame; it can be the peek pointer in the same frame.
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                return 0;
            }
            else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
            {
                if (turnFinger == 0)
                {
                    return 0;
                }
            }
            return -1;
        }

        if (Input.touchCount < 1)
        {
            return -1;
        }

        // On device touch 0 is the turn finger whenever any touch is present.
        return 0;
    }

    /// <summary>
    /// Click for this touchscreen
    /// </summary>
    public void Click(Vector3 fingerPos)
    {
        // For example a clickMargin of 0.2 at a dpi of 320 gives a 64 pixel radius, so the limit
        // is 4096 squared pixels, raised to 20480 in the editor.
        float marginDPISquared = clickMargin * DALVERO.Core.Util.dpi;
        marginDPISquared *= marginDPISquared;
        //On editor, compensate for having large mouse pos instead of fingers
        if (Application.isEditor)
        {
            marginDPISquared *= 5;
        }
        Ray rayCam = Camera.main.ScreenPointToRay(fingerPos);
        RaycastHit hit;
        List<LookyLoo> lookyloos = PlayerNodeController.instance.GetActiveNodes();
        // Moving creatures are added after the active nodes, so node colliders are checked in that
        // list order before them.
        lookyloos.AddRange(PlayerNodeController.instance.movingLoos);
        LookyLoo closest = null;
        float closestDistance = marginDPISquared;
        for (int i = 0; i < lookyloos.Count; ++i)
        {
            LookyLoo current = lookyloos[i];
            if (current.CheckMultiCollision(0f))
            {
                // Colliders are only hit within 10 units of the camera.
                if (current.multiCollider.Raycast(rayCam, out hit, 10f))
                {
                    current.Click(false);
                    return;
                }
            }
            else if (current.monsterParent)
            {
                if (current.monsterParent.childCollider.Raycast(rayCam, out hit, 10f))
                {
                    current.Click(false);
                    return;
                }
            }
            else if (current.playerNode && current.playerNode.GhostBoyCollider)
            {
                if (current.playerNode.GhostBoyCollider.Raycast(rayCam, out hit, 10f))
                {
                    // The click is marked as an interruption when the clicked node is one of the
                    // current node's run nodes; the loop then goes on to the remaining entries.
                    bool interruption = PlayerNodeController.instance.currentNode.runNodes.Contains(current.playerNode);
                    current.Click(interruption);
                }
            }
            else
            {
                Vector3 offset;
                offset = current.transform.position - activeCamera.position;
                // Skips creatures behind the camera, whose projected screen position would
                // otherwise land on screen.
                if (Vector3.Dot(offset, activeCamera.forward) < 0f)
                {
                    continue;
                }
                // The nearest on-screen creature within the margin is clicked, once all have
                // been measured.
                Vector3 screenPos = activeCamera.GetComponentInChildren<Camera>().WorldToScreenPoint(current.transform.position);
                offset = screenPos - fingerPos;
                // Depth is dropped so only the on-screen distance is compared.
                offset.z = 0f;
                if (offset.sqrMagnitude < closestDistance)
                {
                    closestDistance = offset.sqrMagnitude;
                    closest = lookyloos[i];
                }
            }
        }
        if (closest != null)
        {
            closest.Click(false);
        }
    }
    /// <summary>
    /// Blinks in place, turning the chair round 180 degrees about y while keeping its pitch and
    /// roll.
    /// </summary>
    public void Trigger()
    {
        Vector3 rot = transform.rotation.eulerAngles;
        rot.y += 180;
        Blink(transform.position, Quaternion.Euler(rot), false);
    }
    public void Blink(Transform t, bool start = false)
    {
        Blink(t.position, t.rotation, start);
    }
    /// <summary>
    /// Like Trigger, but the new rotation is pure yaw, so any chair pitch or roll is dropped.
    /// </summary>
    public void BlinkTurn()
    {
        Vector3 rot = transform.rotation.eulerAngles;
        Blink(transform.position, Quaternion.Euler(0, rot.y + 180, 0));
    }

    /// <summary>
    /// Queues a teleport behind a blink. A call is ignored while a blink with time above 0 is
    /// running; start begins at blinkDownTime, skipping the closing part so the blink opens already
    /// shut.
    /// </summary>
    public void Blink(Vector3 pos, Quaternion rot, bool start = false)
    {
        if (blinkTimer > 0f)
        {
            return;
        }
        blinkPos = pos;
        blinkRot = rot;
        blinkSnap = false;

        // A quarter of blinkTime is used for closing and a quarter for opening; with the default
        // of 1 second that is 0.25 seconds each.
        blinkDownTime = blinkTime * 1f / 4f;
        if (start)
        {
            blinkTimer = blinkDownTime;
        }
        else
        {
            blinkTimer = 0;
        }
    }
    /// <summary>
    /// With blinkTime 1: from 0 to 0.25 fade goes 1 to 0, from 0.25 to 0.75 it stays 0 and the
    /// teleport happens once, from 0.75 to 1 it goes back to 1, after which the timer is set to -1.
    /// </summary>
    void UpdateBlink()
    {
        if (blinkTimer > blinkTime || blinkTimer < 0)
        {
            return;
        }
        blinkTimer += Time.deltaTime;
        float fade = 0;

        if (blinkTimer < blinkDownTime)
        {
            // At timer 0.1 this gives (0.25 - 0.1) / 0.25 = 0.6.
            fade = (blinkDownTime - blinkTimer) / blinkDownTime;
        }
        else if (blinkTimer < blinkTime - blinkDownTime)
        {
            fade = 0;
            if (!blinkSnap)
            {
                BlinkPort();
                blinkSnap = true;
            }
        }
        else if (blinkTimer < blinkTime)
        {
            fade = 1 - (blinkTime - blinkTimer) / blinkDownTime;
        }
        else
        {
            fade = 1;
            blinkTimer = -1f;
        }
        // Expects at least two blink planes; each keeps its side of the camera through the sign of
        // z and sits at 5 units when fade is 0 and 10 units when fade is 1.
        for (int i = 0; i < 2; ++i)
        {
            Vector3 lp = blinkPlanes[i].transform.localPosition;
            lp.z = Mathf.Sign(lp.z) * (5f * fade + 5f);
            blinkPlanes[i].transform.localPosition = lp;
        }
    }

    /// <summary>
    /// Teleports at once to the given transform without the blink fade.
    /// </summary>
    public void BlinkPort(Transform toHere)
    {
        blinkPos = toHere.position;
        blinkRot = toHere.rotation;
        BlinkPort();
    }

    /// <summary>
    /// Places the chair at a start point and stores its rotation for ResetForwardDirection. Touch
    /// mode just clears the camera's look, gyro modes go through BlinkPort so the gyro is
    /// recalibrated.
    /// </summary>
    public void StartHere(Transform t, Vector3 pos)
    {
        transform.position = pos;
        transform.rotation = t.rotation;
        initialRotation = t.rotation;
        if (mode == CameraController.Mode.TouchOnly)
        {
            activeCamera.localRotation = Quaternion.identity;
        }
        else
        {
            blinkPos = pos;
            blinkRot = t.rotation;
            BlinkPort();
        }
    }
    /// <summary>
    /// Moves the chair to the stored blink pose and clears the camera's local yaw so the new chair
    /// heading decides where the player faces; gyro modes keep pitch and roll, touch mode clears
    /// all of it. Ends by telling the player it has arrived.
    /// </summary>
    public void BlinkPort()
    {
        transform.rotation = blinkRot;
        transform.position = blinkPos;
        if (mode == CameraController.Mode.GyroFullScreen || mode == CameraController.Mode.VR)
        {
            Vector3 euler = activeCamera.localRotation.eulerAngles;
            activeCamera.localRotation = Quaternion.Euler(euler.x, 0f, euler.z);
        }
        if (mode == CameraController.Mode.TouchOnly)
        {
            activeCamera.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }
        if (mode != CameraController.Mode.TouchOnly)
        {
            AttachGyro();
        }
        player.Arrive();
    }

    /// <summary>
    /// Turns the chair toward the catcher on the horizontal plane at 90 degrees per second. At 45
    /// degrees away and 60 frames per second a step is 1.5 degrees, so the lerp moves 1.5 / 45 of
    /// the way; within one step it snaps exactly.
    /// </summary>
    void Caught()
    {
        Vector3 toCatcher = player.catcher.position - transform.position;
        toCatcher.y = 0;
        Quaternion rot = Quaternion.LookRotation(toCatcher);
        float angle = Quaternion.Angle(transform.rotation, rot);
        float speed = 90f * Time.deltaTime;
        if (angle < speed)
        {
            transform.rotation = rot;
        }
        else
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, speed / angle);
        }
        // Moves the camera's remaining yaw into the chair so head and chair face the same way.
        AlignChairToHeadYaw();
    }

    /// <summary>
    /// Clamps a head position into the world bounds of the current peek box; with no peek box the
    /// position is returned unchanged.
    /// </summary>
    Vector3 ConstrainToPeekBox(Vector3 headPos)
    {
        BoxCollider peekBox = player.GetCurrentPeekBox();
        if (peekBox == null)
        {
            return headPos;
        }
        return peekBox.bounds.ClosestPoint(headPos);
    }

    /// <summary>
    /// Finds the point on the peek box surface on the side given by dir by casting a ray 2 units
    /// back toward the centre from 2 units outside. With no peek box the camera stays where it is;
    /// if the ray misses, the box centre is used.
    /// </summary>
    Vector3 PeekBoxPoint(Vector3 dir)
    {
        BoxCollider peekBox = player.GetCurrentPeekBox();
        if (peekBox == null)
        {
            return activeCamera.position;
        }
        Ray ray = new Ray(peekBox.transform.position + dir * 2f, -dir);
        RaycastHit hit;

        if (peekBox.Raycast(ray, out hit, 2))
        {
            return hit.point;
        }
        return peekBox.transform.position;
    }
    #region Bloom
    public void BloomOut(float delay, float fadeTime, float fadeIntensity)
    {
        StartCoroutine(BloomOutRoutine(delay, fadeTime, fadeIntensity));
    }
    public void BloomIn(float fadeTime)
    {
        StartCoroutine(BloomInRoutine(fadeTime));
    }
    /// <summary>
    /// Turns on every bloom under the camera, inactive ones included, and lowers intensity from 50
    /// linearly over fadeTime seconds, stopping at or below 0.5; a fadeTime of 2 drops it 25 per
    /// second.
    /// </summary>
    IEnumerator BloomInRoutine(float fadeTime)
    {
        float fadePerSecond = 50f / fadeTime;
        Bloom[] blooms = activeCamera.GetComponentsInChildren<Bloom>(true);
        for (int i = 0; i < blooms.Length; ++i)
        {
            blooms[i].enabled = true;
        }
        float fade = 50f;
        while (fade > .5f)
        {
            fade -= fadePerSecond * Time.deltaTime;
            for (int i = 0; i < blooms.Length; ++i)
            {
                blooms[i].bloomIntensity = fade;
            }
            yield return 0;
        }
    }
    /// <summary>
    /// After delay seconds, turns on every bloom and raises intensity from 0 toward fadeIntensity
    /// in proportion to elapsed time over fadeTime seconds.
    /// </summary>
    IEnumerator BloomOutRoutine(float delay, float fadeTime, float fadeIntensity)
    {
        yield return new WaitForSeconds(delay);
        Bloom[] blooms = activeCamera.GetComponentsInChildren<Bloom>(true);
        for (int i = 0; i < blooms.Length; ++i)
        {
            blooms[i].enabled = true;
        }
        float fade = 0f;
        while (fade < fadeTime)
        {
            fade += Time.deltaTime;
            for (int i = 0; i < blooms.Length; ++i)
            {
                blooms[i].bloomIntensity = (fade / fadeTime) * fadeIntensity;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Switches off the blooms only; any running bloom coroutine keeps setting intensity on the
    /// disabled components.
    /// </summary>
    public void KillBloom()
    {
        Bloom[] blooms = activeCamera.GetComponentsInChildren<Bloom>(true);
        for (int i = 0; i < blooms.Length; ++i)
        {
            blooms[i].enabled = false;
        }
    }
    #endregion
    #region Lunge
    /// <summary>
    /// Moves the chair a fraction p of the way toward pos and back within t seconds; p of 0.5
    /// reaches halfway.
    /// </summary>
    public void Lunge(Vector3 pos, float t, float p)
    {
        lungeTimer = t; lungeTime = t;
        originalPos = base.transform.position;
        lungePos = Vector3.Lerp(originalPos, pos, p);
    }

    /// <summary>
    /// For the first half of the time the chair moves from the start toward the lunge point,
    /// arriving at the midpoint of the time, and in the second half it returns. Lerp clamps its
    /// factor, so the last frame lands on the original position.
    /// </summary>
    void UpdateLunge()
    {
        if (lungeTimer <= 0)
        {
            return;
        }
        lungeTimer -= Time.deltaTime;
        if (lungeTimer > lungeTime / 2f)
        {
            base.transform.position = Vector3.Lerp(lungePos, originalPos, (lungeTimer - lungeTime / 2f) * 2f / lungeTime);
        }
        else
        {
            base.transform.position = Vector3.Lerp(originalPos, lungePos, lungeTimer * 2f / lungeTime);
        }
    }

    /// <summary>
    /// Creatures are locked while a lunge runs, while the player is moving or while a finger is
    /// peeking.
    /// </summary>
    public bool IsLookyLoosLocked()
    {
        return lungeTimer > 0f || player.IsMoving() || peekFinger > -1;
    }
    #endregion
}
