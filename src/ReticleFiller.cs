/*
 * Drives a reticle cursor and a fill gauge. Callers push a fill value through the static Fill
 * setter to whichever filler was most recently enabled, and that filler writes the value, and its
 * complement, into renderer property blocks and UI Image fill amounts. Each frame, Update uses the
 * camera or level mode to decide whether the cursor is centred or follows the mouse, scales it in
 * over zoomTime, and fades the fader on press and release. A fill set through SetFill starts
 * decaying once more than two frames pass without a new call. OnEnable and OnDisable maintain the
 * static instance and list, so disabling one filler hands control back to the newest filler that
 * is still active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using SharedCore.Util;
using UnityEngine.UI;
using DALVERO.Core;
using UnityEngine.EventSystems;

/// <summary>
/// Convenience class to communicate between display and input for 2D-space ui being used as a reticle display,
/// such as a loading circle or suck gauge.
/// 
/// This works by having a shader/material be set at runtime with a fill value, which should fill available reticle space accordingly.
/// </summary>
public class ReticleFiller : MonoBehaviour {
    [Tooltip("This  renderer's material's fill property will be set to equal our current fill value.")]
    [SerializeField]
    Renderer fillRenderer;
    [SerializeField]
    Image fillImage;
    [Tooltip("This renderer's material's fill property will be set to equal our one minus our current fill value.")]
    [SerializeField]
    Renderer emptyRenderer;
    [SerializeField]
    Image emptyImage;
    [SerializeField]
    string fillPropertyName = "_Fill";
    [SerializeField]
    string fillColorName = "_Color";

    [Tooltip("Fill will fade in 1/decayRate seconds.  Set decayRate <= 0 to make fill fade instantly.")]
    [SerializeField]
    float decayRate = 1f;

    public float fidge = 1f;

    Color color = Color.white;

    /// <summary>
    /// Frame of the last SetFill, or -1 when no decay is pending; Update only decays while this is
    /// positive.
    /// </summary>
    int stamp = -1;

    // we can have many fillers, but only the last one enabled gets to draw..
    private static ReticleFiller instance = null;

    /// <summary>
    /// Enabled fillers in enable order; OnDisable scans it from the end to choose the next
    /// instance.
    /// </summary>
    private static List<ReticleFiller> all = new List<ReticleFiller>();
    /// <summary>
    /// Does nothing when no filler is enabled.
    /// </summary>
    public static float Fill {
        set {
            if (instance == null) {
                return;
            }
            instance.SetFill(value);
        }
    }

    public static Color Color {
        set {
            if (instance == null) {
                return;
            }
            instance.SetColor(value);
        }
    }

    /// <summary>
    /// Deactivating the instance's GameObject runs its OnDisable, which hands the instance over to
    /// another active filler if one exists.
    /// </summary>
    public static void Enable(bool b) {
        if (instance == null) {
            return;
        }
        instance.gameObject.SetActive(b);
    }

    /// <summary>
    /// Requires cursor to be assigned in the inspector, since its scale is read here.
    /// </summary>
    void Awake() {
        block = new MaterialPropertyBlock();
        canvas = GetComponentInChildren<Canvas>();
        originalCursorScale = cursor.localScale;
    }

	internal float touchCursorSize = 2f;
    private float scale = 1f;

    void Start() {
        cc = CameraController.instance;

        // LevelLogic is only looked up when there is no CameraController, so at most one of cc and
        // ll drives the mode checks in Update.
        if (cc == null) { ll = LevelLogic.instance; }

        // If the screen is 6 units wide after dividing by Util.dpi, scale is 12 / 6 = 2, and with
        // touchCursorSize 2 the cursor gets a local scale of 4.
        float w = Screen.width / Util.dpi;
        scale = 12f / w;
        cursor.transform.localScale = Vector3.one * scale * touchCursorSize;
        // The plane faces -forward through the cursor's local position; Update intersects mouse
        // rays with it in camera-local space.
        probePlane = new Plane(-Vector3.forward, cursor.transform.localPosition);
    }

    /// <summary>
    /// The newest enabled filler takes over drawing and starts empty, white, with no pending decay
    /// and a hidden fader.
    /// </summary>
    void OnEnable() {
        all.Add(this);
        instance = this;
        fill = 0f;
        RefreshMaterialFill();
        stamp = -1;
        SetColor(Color.white);
        timeAccrued = 0f;
        draw = false;
        center = true;
        if (fader) { fader.Hide(); }
    }

    float timeAccrued;

    float fill;
    Vector3 originalCursorScale;

    void Update() {

        // Drawing defaults to on with a centred cursor. Touch-only camera mode or a non-VR level
        // mode draw only while the mouse button is held, with the cursor following the pointer.
        // Victory in any other camera mode hides the cursor.
        bool prev = draw;
        draw = true;
        center = true;

        if (cc && cc.mode == CameraController.Mode.TouchOnly) {
            draw = Input.GetMouseButton(0);
            center = false;
        } else if (ll && ll.mode != CameraController.Mode.VR) {
            draw = Input.GetMouseButton(0);
            center = false;
        } else if (cc && cc.mode != CameraController.Mode.TouchOnly && Progression.instance.IsVictory()) {
            draw = false;
        }

        timeAccrued += Time.deltaTime;

        // On the frame the press starts, the zoom timer restarts and the fader fades in.
        if (!prev && draw) {
            // started clicking
            timeAccrued = 0f;
            if (fader) { fader.FadeIn(zoomTime); }
        }

        // While drawing, the timer is capped at zoomTime, so factor climbs from 0 to 1 over 0.25
        // s. After release the timer keeps growing until the clamp stops factor at 2, which takes
        // 0.5 s.
        if (draw && timeAccrued > zoomTime) {
            timeAccrued = zoomTime;
        }

        float factor = Mathf.Clamp(timeAccrued / zoomTime, 0, 2);

        if (prev && !draw) {
            // stopped clicking
            if (fader) { fader.FadeOut(zoomTime, true); }
        }

        if (!center) {
            cursor.transform.localScale = Vector3.one * scale * touchCursorSize * factor;
            if (draw) {
                // The mouse ray is moved into camera-local space so it can hit the locally defined
                // plane, and the hit point is mapped back to world space for the cursor.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                Ray localRay = new Ray(Camera.main.transform.InverseTransformPoint(ray.origin),
                    Camera.main.transform.InverseTransformDirection(ray.direction));
                float distance;
                if (probePlane.Raycast(localRay, out distance)) {
                    Vector3 pointOnPlaneLocal = localRay.GetPoint(distance);
                    Vector3 pointOnPlaneWorld = Camera.main.transform.TransformPoint(pointOnPlaneLocal);
                    cursor.transform.position = pointOnPlaneWorld;

                }
            }
        } else {
            // Centred mode resets the scale and keeps only the cursor's local depth.
            cursor.transform.localScale = Vector3.one;
            cursor.transform.localPosition = new Vector3(0f, 0f, cursor.transform.localPosition.z);
        }

        // Decay begins more than two frames after the last SetFill; for example, with stamp 100 it
        // starts at frame 103. Calling SetFill every frame holds the fill steady.
        if (stamp > 0 && fill > 0f && Time.frameCount > stamp + 2) {
            if (decayRate <= 0f) {
                fill = 0f;
                stamp = -1;
                color = Color.white;

            } else {
                // With decayRate 1 at 60 fps, fill drops by about 0.0167 per frame; once it
                // reaches zero, the stamp is cleared and the colour returns to white.
                fill = Mathf.Max(0f, fill - Time.deltaTime * decayRate);
                if (fill <= 0f) {
                    stamp = -1;
                    SetColor(Color.white);
                }
            }
            RefreshMaterialFill();
        }
    }

    /// <summary>
    /// Removes itself, then walks the list from newest to oldest, dropping destroyed or inactive
    /// entries, and promotes the first active one; if none is left, instance stays null.
    /// </summary>
    void OnDisable() {
        if (instance == this) {
            instance = null;
        }
        if (all != null) {
            if (all.Contains(this)) {
                all.Remove(this);
            }
            for (int i = all.Count - 1; i >= 0; i--) {
                if (all[i] == null || !all[i].isActiveAndEnabled) {
                    all.RemoveAt(i);
                    continue;
                }
                instance = all[i];
                break;
            }
        }
        if (fader) { fader.Hide(); }
    }

    public float GetFill() {
        return fill;
    }

    /// <summary>
    /// Sets the fill +decay value such that fill only has a stamp if val>0; uses the stamp value to control decay.
    /// 
    /// Use this if you want to set the cursor fill in a single-frame burst.
    /// </summary>
    public void SetFill(float fill) {
        // The value is clamped to 0..1, and the current frame is recorded on every call, which
        // postpones decay.
        this.fill = Mathf.Clamp01(fill);
        RefreshMaterialFill();
        this.stamp = Time.frameCount;
    }


    /// <summary>
    /// Only the fill renderer and fill image take the colour; the empty side keeps its own.
    /// </summary>
    void SetColor(Color color) {
        this.color = color;
        if (fillRenderer != null) {
            fillRenderer.GetPropertyBlock(block);
            block.SetColor(fillColorName, color);
            fillRenderer.SetPropertyBlock(block);
        }

        if (fillImage != null) {
            fillImage.color = color;
        }
    }

    /// <summary>
    /// The empty side gets the complement, so a fill of 0.3 shows 0.3 filled and 0.7 empty. The
    /// shared block is read back from each renderer before it is set, so that renderer's other
    /// block properties are kept.
    /// </summary>
    private void RefreshMaterialFill() {
        if (fillRenderer != null) {
            fillRenderer.GetPropertyBlock(block);
            block.SetFloat(fillPropertyName, this.fill);
            fillRenderer.SetPropertyBlock(block);
        }

        if (fillImage != null) {
            fillImage.fillAmount = this.fill;
        }

        if (emptyRenderer != null) {
            emptyRenderer.GetPropertyBlock(block);
            block.SetFloat(fillPropertyName, 1f - this.fill);
            emptyRenderer.SetPropertyBlock(block);
        }

        if (emptyImage != null) {
            emptyImage.fillAmount = 1f - this.fill;
        }
    }

    // A more convenient way to draw/undraw the cursor, rather than activating/deactivating a GameObject
    bool draw;
    /// <summary>
    /// Toggles only the child canvas; it is separate from the draw field, which Update recomputes
    /// every frame.
    /// </summary>
    public void Draw(bool b) {
        canvas.gameObject.SetActive(b);
    }
    [SerializeField]
    RectTransform cursor;
    [SerializeField]
    Fader fader;
    Canvas canvas;
    LevelLogic ll;
    CameraController cc;
    float zoomTime = 0.25f;
    MaterialPropertyBlock block;
    bool center = true;
    /// <summary>
    /// Default plane 665 units ahead; Start replaces it with one through the cursor's local
    /// position.
    /// </summary>
    Plane probePlane = new Plane(-Vector3.forward, Vector3.forward * 665f);
}
