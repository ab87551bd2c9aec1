/*
 * Drives Unity UI events from a gaze or controller reticle instead of a mouse. Each frame, Process
 * gets one reused PointerEventData from GetPointerEventData, which raycasts from the viewport
 * center of the camera named CameraRaycast, places and scales the cursor on the focused canvas,
 * and measures cursor movement in canvas-local units. Process then turns submit and cancel presses
 * read from MergeInput into select, submit, pointer, drag, drop, click, scroll and cancel events.
 * It keeps the focused, pressed, dragged and selected objects across frames until release or loss
 * of focus. When a controller connects, the raycast camera is reparented under the ControllerNull
 * object so the ray follows the controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Merge;

public class MergeInputModule : BaseInputModule {

    /// <summary>
    /// Found by name in Start; both the UI raycast position and the cursor plane ray come from this
    /// camera.
    /// </summary>
    Camera camRaycast;
    Transform controllerNull;
    [SerializeField]
    GameObject cursorObject;
    [SerializeField]
    bool showCursor = true;
    [SerializeField]
    CursorMode cursorMode = CursorMode.Look;
    [SerializeField]
    bool hideCursorOnUnFocus = false;
    float nextAction = 0;
    /// <summary>
    /// Captured only when showCursor is set; the cursor is scaled from it in proportion to hit
    /// distance.
    /// </summary>
    Vector3 initialCursorScale;
    Plane cameraPlane;
    /// <summary>
    /// Holds last frame's cursor point in canvas-local space, so each frame's delta is current
    /// minus this value.
    /// </summary>
    Vector2 lastCursorScreenPosition = Vector2.zero;
    /// <summary>
    /// One instance is reused every frame rather than allocated per frame.
    /// </summary>
    PointerEventData cursorEventData;

    GameObject currentFocusedObject;
    GameObject currentSelectedObject;
    GameObject currentDraggedObject;
    GameObject currentPressedObject;
    Canvas currentCanvas;

    enum CursorMode {
        Look,
        Hand
    }

    /// <summary>
    /// The subscription added here is removed in OnDisable, so repeated enable and disable cycles
    /// leave at most one handler attached.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();

        // Add connector for when a controller is connected
        MSDK.Instance.OnControllerConnected += SetCursorModeHand;

    }

    protected override void OnDisable() {
        base.OnDisable();

        // Remove connector for when a controller is connected
        MSDK.Instance.OnControllerConnected -= SetCursorModeHand;
    }

    // Check every frame that the module should be activated
    public override bool ShouldActivateModule() {
        // Activates on any submit or cancel press or any non-zero axis, whether it comes from
        // keyboard axes or the first controller's joystick.
        if (!base.ShouldActivateModule()) return false;

        var shouldActivate = false;
        shouldActivate |= this.GetSubmitDown();
        shouldActivate |= this.GetCancelDown();
        shouldActivate |= !Mathf.Approximately(UnityEngine.Input.GetAxis("Horizontal"), 0.0f);
        shouldActivate |= !Mathf.Approximately(UnityEngine.Input.GetAxis("Vertical"), 0.0f);

        if (MSDK.Instance.IsControllerConnected())
        {
            shouldActivate |= !Mathf.Approximately(MSDK.Instance.GetController(0).controllerJoystickX, 0.0f);
            shouldActivate |= !Mathf.Approximately(MSDK.Instance.GetController(0).controllerJoystickY, 0.0f);
        }

        return shouldActivate;
    }

    // Use this to lock input to this module
    public override void ActivateModule() {
        base.ActivateModule();
    }

    // Use this to unlock input to this module
    public override void DeactivateModule() {
        base.DeactivateModule();
    }

    protected override void Start() {
        base.Start();

        GameObject camRayCastObject = GameObject.Find("CameraRaycast");
        if (camRayCastObject)
            camRaycast = camRayCastObject.GetComponent<Camera>();

        if (cursorObject == null)
            cursorObject = GameObject.Find("MergeCursor");

        // Hides the cursor object for good; the initial scale is then never captured.
        if(!showCursor)
            cursorObject.SetActive(false);

        if (showCursor) {
            initialCursorScale = cursorObject.transform.localScale;
        }

        // Hides the operating system mouse pointer, since the reticle replaces it.
        Cursor.visible = false;

        // Applies hand mode at once if a controller is already connected when the module starts,
        // instead of waiting for the connection event.
        if (MSDK.Instance.IsControllerConnected())
        {
            SetCursorModeHand(0);
        }
    }

    // Each frame process input
    public override void Process() {

        cursorEventData = GetPointerEventData();

        // Enter and exit events use the target from the previous frame, because
        // currentFocusedObject is updated only on the next line.
        HandlePointerExitAndEnter(cursorEventData, currentFocusedObject);

        currentFocusedObject = cursorEventData.pointerCurrentRaycast.gameObject;

        // When the ray hits nothing, a press or drag held at that moment ends (end-drag and
        // pointer-up, with no drop or click), all press, drag and selection state is dropped and
        // the rest of the frame is skipped.
        if (currentFocusedObject != null) {
            // The canvas found here is read by the next frame's GetPointerEventData to place the
            // cursor and compute the drag delta.
            currentCanvas = FindInHierarchy<Canvas>(currentFocusedObject);

            if (showCursor) {
                cursorObject.SetActive(true);
                cursorObject.GetComponent<Animator>().SetBool("focus", true);
            }
        }
        else {
            if (currentDraggedObject != null)
                ExecuteEvents.ExecuteHierarchy(currentDraggedObject, cursorEventData, ExecuteEvents.endDragHandler);
            if (currentPressedObject != null)
                ExecuteEvents.ExecuteHierarchy(currentPressedObject, cursorEventData, ExecuteEvents.pointerUpHandler);
            cursorObject.GetComponent<Animator>().SetBool("select", false);
            ClearAll();

            if (hideCursorOnUnFocus)
                cursorObject.SetActive(false);

            return;
        }

        // Get Input Down
        if (this.GetSubmitDown() && currentFocusedObject != null) {
            cursorObject.GetComponent<Animator>().SetBool("select", true);

            // Drag delta is measured from this press point in the next frame, and from the
            // previous frame after that.
            lastCursorScreenPosition = GetCursorScreenPosition();

            // First Select
            if (ExecuteEvents.ExecuteHierarchy(currentFocusedObject, cursorEventData, ExecuteEvents.selectHandler)) {
                currentSelectedObject = currentFocusedObject;
                cursorEventData.pointerPress = currentSelectedObject;

                eventSystem.SetSelectedGameObject(currentSelectedObject);
            }
            else {
                // Submit is sent only when nothing in the hierarchy handles select.
                ExecuteEvents.ExecuteHierarchy(currentFocusedObject, cursorEventData, ExecuteEvents.submitHandler);
            }

            // Second Pointer Down
            if (ExecuteEvents.ExecuteHierarchy(currentFocusedObject, cursorEventData, ExecuteEvents.pointerDownHandler)) {
                currentPressedObject = currentFocusedObject;
                cursorEventData.pointerPress = currentPressedObject;
            }

            // First Begin Drag
            if (currentDraggedObject == null) {
                // Dragging can begin only on the object that took pointer down, and only when no
                // drag is already running.
                if (ExecuteEvents.ExecuteHierarchy(currentPressedObject, cursorEventData, ExecuteEvents.beginDragHandler)) {
                    currentDraggedObject = currentPressedObject;
                    cursorEventData.pointerDrag = currentDraggedObject;
                    cursorEventData.dragging = true;
                }
            }
        }

        // Get Input Still Dragging
        if (currentDraggedObject != null) {
            ExecuteEvents.ExecuteHierarchy(currentDraggedObject, cursorEventData, ExecuteEvents.dragHandler);
        }

        // Get Input Holding
        if (currentPressedObject != null) {
            // While a press is held, the cursor's movement delta is also sent as a scroll delta.
            ExecuteEvents.ExecuteHierarchy(currentPressedObject, cursorEventData, ExecuteEvents.scrollHandler);
        }

        // Set selected object
        if (currentSelectedObject) {
            // Update-selected goes to the event system's current selection each frame while
            // something is selected.
            ExecuteEvents.ExecuteHierarchy(eventSystem.currentSelectedGameObject, cursorEventData, ExecuteEvents.updateSelectedHandler);
        }

        // Get Input Cancel
        if (GetCancelDown()) {
            ExecuteEvents.ExecuteHierarchy(currentSelectedObject, this.cursorEventData, ExecuteEvents.cancelHandler);
        }

        // Get Input Up
        if (GetSubmitUp()) {
            cursorObject.GetComponent<Animator>().SetBool("select", false);

            // Still Dragging
            if (currentDraggedObject != null) {
                // End-drag is sent before drop, and drop goes to whatever the reticle is over at
                // release.
                ExecuteEvents.ExecuteHierarchy(currentDraggedObject, cursorEventData, ExecuteEvents.endDragHandler);
                if (currentFocusedObject != null) {
                    ExecuteEvents.ExecuteHierarchy(currentFocusedObject, this.cursorEventData, ExecuteEvents.dropHandler);
                }
                cursorEventData.pointerDrag = null;
                currentDraggedObject = null;
                cursorEventData.dragging = false;
            }

            // Still Pressing
            if (currentPressedObject != null) {
                ExecuteEvents.ExecuteHierarchy(currentPressedObject, cursorEventData, ExecuteEvents.pointerUpHandler);

                // A click is sent only when the release happens over the same object that was
                // pressed.
                if (currentPressedObject == currentFocusedObject) {
                    ExecuteEvents.ExecuteHierarchy(currentPressedObject, cursorEventData, ExecuteEvents.pointerClickHandler);
                }
                cursorEventData.rawPointerPress = null;
                cursorEventData.pointerPress = null;
                currentPressedObject = null;
            }
        }
    }

    /// <summary>
    /// Returns true only when a move event was sent to the current selection.
    /// </summary>
    bool SendMoveEventToSelectedObject() {
        var moved = false;

        // If we don't have anything we cannot send an event.
        if (eventSystem.currentSelectedGameObject == null)
            return false;

        var movement = GetRawMoveVector();
        // The 0.6 dead zone only affects the move direction; the check below tests the raw vector.
        var axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);

        if (!Mathf.Approximately(axisEventData.moveVector.x, 0f)
         || !Mathf.Approximately(axisEventData.moveVector.y, 0f)) {
            ExecuteEvents.ExecuteHierarchy(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
            moved = true;
        }

        return moved;
    }

    PointerEventData GetPointerEventData() {
        if (cursorEventData == null)
            cursorEventData = new PointerEventData(this.eventSystem);

        // The same data is reset and refilled each frame.
        cursorEventData.Reset();

        // Raycast from center of camera raycast (for the reticle)
        if (camRaycast)
            cursorEventData.position = camRaycast.ViewportToScreenPoint(new Vector3(.5f, .5f, 0));

        eventSystem.RaycastAll(cursorEventData, m_RaycastResultCache);

        // The module's shared raycast cache is cleared at the end of this method so no results
        // carry over to the next frame.
        cursorEventData.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);

        // Example: last (10, 5) and current (14, 2) give delta (4, -3), and last becomes (14, 2).
        cursorEventData.delta = GetCursorScreenPosition() - lastCursorScreenPosition;
        lastCursorScreenPosition += cursorEventData.delta;

        cursorEventData.scrollDelta = cursorEventData.delta;

        this.SetCursorPositionScale();

        m_RaycastResultCache.Clear();

        return cursorEventData;
    }

    /// <summary>
    /// Does nothing until a canvas has been focused.
    /// </summary>
    void SetCursorPositionScale() {

        if (currentCanvas == null)
            return;


        Plane plane = new Plane(currentCanvas.transform.forward, currentCanvas.transform.position);
        float dist = 0;
        Ray ray = new Ray(camRaycast.transform.position, camRaycast.transform.forward);

        if (plane.Raycast(ray, out dist)) {
            cursorObject.transform.localPosition = new Vector3(0, 0, dist);
            // Scale grows with distance so the cursor keeps a steady apparent size; at a distance
            // of 4 it is twice the initial scale.
            cursorObject.transform.localScale = initialCursorScale * dist * .5f;

            RaycastResult rayRes = cursorEventData.pointerCurrentRaycast;
            // Overwrites the hit's world position with the point on the canvas plane along the
            // camera's forward ray.
            rayRes.worldPosition = ray.GetPoint(dist);
            cursorEventData.pointerCurrentRaycast = rayRes;
        }
    }

    /// <summary>
    /// Returns the reticle position in the local space of the current canvas's RectTransform, or
    /// zero when no canvas is focused.
    /// </summary>
    public Vector2 GetCursorScreenPosition() {
        Vector2 pos = Vector2.zero;

        if (currentCanvas != null) {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(currentCanvas.GetComponent<RectTransform>(), cursorEventData.position, camRaycast, out pos);
        }

        return pos;
    }

    /// <summary>
    /// Submit maps to MergeInput button 0 and cancel to button 1.
    /// </summary>
    bool GetSubmitDown() {
        return MergeInput.GetInputDown(0);
    }

    bool GetSubmitUp() {
        return MergeInput.GetInputUp(0);
    }

    bool GetCancelDown() {
        return MergeInput.GetInputDown(1);
    }

    bool GetCancelUp() {
        return MergeInput.GetInputUp(1);
    }

    /// <summary>
    /// Axis input wins; the joystick fills an axis only when it reads exactly zero. Example:
    /// Horizontal 0 with joystick X 0.4 gives x 0.4; Horizontal -1 gives -1 whatever the joystick
    /// reads.
    /// </summary>
    Vector2 GetRawMoveVector() {
        Vector2 move = Vector2.zero;
        move.x = UnityEngine.Input.GetAxisRaw("Horizontal");
        move.y = UnityEngine.Input.GetAxisRaw("Vertical");

        if (MSDK.Instance.IsControllerConnected()) {
            if (move.x == 0)
                move.x = MSDK.Instance.GetController(0).controllerJoystickX;
            if (move.y == 0)
                move.y = MSDK.Instance.GetController(0).controllerJoystickY;
        }

        return move;
    }

    void SetCursorModeHand(int controllerNum) {
        this.cursorMode = CursorMode.Hand;

        // The ControllerNull lookup runs only once, then the cached transform is reused.
        if (!controllerNull)
            controllerNull = GameObject.Find("ControllerNull").transform;

        // If we are using the controller, then parent the raycast camera
        // to the controller rack.  Otherwise, keep it the main cam they
        // are using Head Mounted Display;
        if (camRaycast) {
            // Setting the parent keeps the camera's world pose, so the local rotation is then
            // reset below.
            camRaycast.transform.parent = this.controllerNull;
            // Local rotation: the ray points where the controller points and turns with it.
            camRaycast.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Clearing the canvas stops cursor placement and makes GetCursorScreenPosition return zero
    /// until a canvas is hit again.
    /// </summary>
    void ClearAll() {
        currentFocusedObject = null;
        currentSelectedObject = null;
        currentDraggedObject = null;
        currentPressedObject = null;

        eventSystem.SetSelectedGameObject(null);

        cursorEventData.pointerDrag = null;
        cursorEventData.dragging = false;
        cursorEventData.pointerPress = null;
        this.currentCanvas = null;
    }

    /// <summary>
    /// Checks the object itself, then each ancestor in turn, and returns the first match, or null
    /// when none is found or go is null.
    /// </summary>
    public static T FindInHierarchy<T>(GameObject go) where T : Component {
        if (go == null)
            return null;

        T comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        while (t != null && comp == null) {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}
