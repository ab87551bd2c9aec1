/*
 * Makes a scene object respond to the player's gaze or pointer, and fires it once the view is held
 * on it long enough. Awake works out which gameplay component shares the GameObject, derives a
 * type from it, and builds the raycast mask and the cosine thresholds. Update runs every frame and
 * may skip the frame because of pause, locks, player lists, a blocking looky, the room light or a
 * door rule. Otherwise it measures the angle between the view direction and the object, checks for
 * occlusion, and passes a glow level and a hold progress to MakeVisible. When the hold timer
 * passes activationTime and the shared one-second cooldown allows, Activate sends "Trigger" to the
 * GameObject's components and spawns the activation effects.
 */
using DALVERO.Core;
using DALVERO.SharedCore;


using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Tweening;

public class LookyLoo : MonoBehaviour
{
    public bool verbose = false;
    public bool notNodeBased = false;

    public bool lightMustBeOff = false;
    public bool lightMustBeOn = false;
    public Door doorBlock;
    public bool alwaysShowMesh = false;
    public bool ignoreCollision = false;

    public bool menu = false;

    /// <summary>
    /// While this looky is active and enabled it suppresses this one, but with
    /// blockingLookyOnlyAfterTriggered left true that only happens once this one has Triggered.
    /// </summary>
    public LookyLoo blockingLooky;
    public LookyLoo triggerLooky;

    /// <summary>
    /// Awake replaces any of these left invalid in the inspector with a default chosen by type; if
    /// the default is also invalid, that effect is never spawned.
    /// </summary>
    public AssetManagerRef assetRef_PassiveFX;
    public AssetManagerRef assetRef_HoverFX;
    public AssetManagerRef assetRef_ActivateFX;

    public enum LookyLooType
    {
        UNKNOWN = 0,
        FOOT_PRINTS,
        HIDING_PLACE,
        MOVING_THING,
        COLLECTIBLE,
        DOOR,
        LIGHT_SWITCH,
        MONSTER,
        TRIGGERER,
        TYPEWRITER,

        NUM_TYPES
    };
    /// <summary>
    /// Set once by SetType in Awake, and it drives the palette colors and the default effects; it
    /// stays UNKNOWN when none of the checked components is found.
    /// </summary>
    private LookyLooType type = LookyLooType.UNKNOWN;

    /// <summary>
    /// Seconds the view has been held on the object. It resets to 0 when the view leaves, and after
    /// firing it is set to -debounceTime, so with the defaults the next hold needs 1 + 0.6 = 1.6
    /// seconds before it can fire again.
    /// </summary>
    private float activationTimer;

    internal LensFlare flare;
    internal PlayerNodeController playerNodeController;
    InventoryGate inventoryGate;
    internal PlayerNode playerNode;
    internal MovingThing movingThing;
    internal MultiCollider multiCollider;
    internal OutlineBlinger outlineBlinger;
    internal Monster monsterParent;
    internal LightSwitch lightSwitch;
    internal Door door;
    internal Collectible collectible;
    internal Triggerer triggerer;
    internal Typewriter typewriter;

    Fader fader;
    LayerMask lookyLooLayerMask;
    LookyTurn lookyTurn;
    internal Room room;

    /// <summary>
    /// Cosines of glowStartAngle and activateAngle; for example 45° gives about 0.707 and 10° gives
    /// about 0.985. A view cosine between them ramps the glow, and a cosine above maxDot counts as
    /// aiming at the object.
    /// </summary>
    private float minDot;
    private float maxDot;
    public float range = 20f;
    public float activateAngle = 10f;
    /// <summary>
    /// Raised to 0.8 in Awake when the camera runs in VR mode.
    /// </summary>
    internal float activationTime = 0.6f;
    internal float debounceTime = 1f;
    public bool doorUnblockedWhenOpen = true;

    public float glowStartAngle = 45f;
    public float minBrightness = 0.25f;
    public float maxNoticedBrightness = 1f;
    public bool blockingLookyOnlyAfterTriggered = true;
    public float outlinePulseMin = 1;
    public float outlinePulseMax = 4;

    private Flare primary;
    public Flare secondary;

    bool triggerable = false;
    public bool Triggered { get; private set; }
    /// <summary>
    /// Checked every frame in Update, where it both skips the frame and switches the outline off.
    /// </summary>
    bool blocked { get { return blockingLooky != null && blockingLooky.isActiveAndEnabled && (!blockingLookyOnlyAfterTriggered || Triggered); } }

    private Color color1 = Color.white;
    private Color color2 = Color.white;

    PoolRef passiveFXRef;
    PoolRef hoverFXRef;
    Fader[] hoverFaders;
    MaterialPropertyBlock block;

    /// <summary>
    /// True once the hide steps of MakeVisible(0) have run, so they run once per hide; FadeIn is
    /// only called when coming back from this state.
    /// </summary>
    bool off = false;

    /// <summary>
    /// Cached so HandleCollisionCheck can compare a hit object's layer without looking the name up
    /// each frame.
    /// </summary>
    int dynamicLayer;

    void Awake()
    {
        dynamicLayer = LayerMask.NameToLayer("Dynamic");

        playerNodeController = PlayerNodeController.instance;

        // Each lookup runs only when the previous one found nothing, so at most one of these
        // fields gets set and the order sets their priority; the monster is searched for in
        // parents rather than on this object.
        playerNode = gameObject.GetComponent<PlayerNode>();
        if (!playerNode)
        {
            movingThing = gameObject.GetComponent<MovingThing>();
            if (!movingThing)
            {
                collectible = gameObject.GetComponent<Collectible>();
                if (!collectible)
                {
                    door = gameObject.GetComponent<Door>();
                    if (!door)
                    {
                        lightSwitch = gameObject.GetComponent<LightSwitch>();
                        if (!lightSwitch)
                        {
                            typewriter = gameObject.GetComponent<Typewriter>();
                            if(!typewriter)
                            {
                                monsterParent = gameObject.GetComponentInParent<Monster>();
                            }
                        }
                    }
                }
            }
        }

        multiCollider = gameObject.GetComponent<MultiCollider>();
        outlineBlinger = gameObject.GetComponent<OutlineBlinger>();
        inventoryGate = gameObject.GetComponent<InventoryGate>();
        triggerer = gameObject.GetComponent<Triggerer>();
        flare = gameObject.GetComponent<LensFlare>();
        lookyTurn = gameObject.GetComponent<LookyTurn>();

        room = gameObject.GetComponentInParent<Room>();

        // For a player node with a ghost body, the body gets a Fader and starts hidden, and
        // MakeVisible fades it in and out afterwards.
        if (playerNode && playerNode.ghostBoy)
        {
            fader = playerNode.ghostBoy.gameObject.GetOrAddComponent<Fader>();
            if (fader != null)
            {
                fader.Hide();
            }
        }


        // Must run before the default effect lookups below, which switch on type.
        SetType();
        // Starts from all layers (-1) and clears five of them, so objects on those layers never
        // count as blocking the line of sight.
        lookyLooLayerMask = -1;
        lookyLooLayerMask &= ~(1 << (LayerMask.NameToLayer("Monster")));
        lookyLooLayerMask &= ~(1 << (LayerMask.NameToLayer("LookyLoo")));
        lookyLooLayerMask &= ~(1 << (LayerMask.NameToLayer("HidingBox")));
        lookyLooLayerMask &= ~(1 << (LayerMask.NameToLayer("HUD")));
        lookyLooLayerMask &= ~(1 << (LayerMask.NameToLayer("UI")));

        minDot = Mathf.Cos(glowStartAngle * Mathf.Deg2Rad);
        maxDot = Mathf.Cos(activateAngle * Mathf.Deg2Rad);

        primary = flare != null ? flare.flare : null;

        if (!assetRef_PassiveFX.IsValid) assetRef_PassiveFX = GetDefaultPassiveFX();
        if (!assetRef_HoverFX.IsValid) assetRef_HoverFX = GetDefaultHoverFX();
        if (!assetRef_ActivateFX.IsValid) assetRef_ActivateFX = GetDefaultActivateFX();

        block = new MaterialPropertyBlock();

        // The outline is prepared here but kept off until OnEnable turns it on.
        if(outlineBlinger != null)
        {
            outlineBlinger.Ready();
            outlineBlinger.enabled = false;
        }

        // addition for VR
        if (CameraController.instance.mode == CameraController.Mode.VR)
        {
            activationTime = 0.8f;
        }
    }

    /// <summary>
    /// Runs after Awake, so type and the default effects are already resolved. It spawns the
    /// passive effect on the ghost body when one exists and clears Triggered, so a re-enabled looky
    /// starts out untriggered.
    /// </summary>
    private void OnEnable()
    {
        if (movingThing)
        {
            movingThing.enabled = true;
        }

        if (flare != null)
        {
            flare.enabled = true;
            flare.color = Palette.GetLookyLooColor1(type, false);
        }

        if (assetRef_PassiveFX.IsValid)
        {
            passiveFXRef = PoolObject.Spawn(assetRef_PassiveFX);
            Transform attachTransform = transform;
            if (playerNode && playerNode.GhostBoyTransform)
            {
                attachTransform = playerNode.GhostBoyTransform;
            }
            // Passing false keeps the effect's local pose, so it sits relative to the attach
            // transform.
            passiveFXRef.transform.SetParent(attachTransform, false);
        }

        if (outlineBlinger != null)
        {
            outlineBlinger.enabled = true;
        }

        Triggered = false;
    }

    /// <summary>
    /// Skipped while services shut down. Otherwise it hides the looky, clears the hold timer and
    /// returns both pooled effects.
    /// </summary>
    private void OnDisable()
    {
        if (ServiceLocator.shuttingDown)
            return;

        if(movingThing)
                    movingThing.OnLookyLooDisabled();
        MakeVisible(0);
        activationTimer = 0;

        if (passiveFXRef.isValid)
        {
            passiveFXRef.Despawn(false, true);
        }

        if (hoverFXRef.isValid)
        {
            hoverFXRef.Despawn(false, true);
            hoverFaders = null;
        }

        if (outlineBlinger != null)
        {
            outlineBlinger.enabled = false;
        }
    }

    void Update()
    {
        // Menu lookies ignore the game pause and every player-controller lock and list below.
        bool skipFrame = !menu && Progression.instance != null && Progression.instance.paused;

        float dt = Time.deltaTime;
        // A negative timer is the post-fire debounce for lookies that are not player nodes: the
        // frame is skipped while the timer climbs back toward 0, so with debounceTime 1 it stays
        // quiet for about a second.
        if (activationTimer < 0f && playerNode == null)
        {
            skipFrame = true;
            activationTimer += dt;
        }

        // lastUniversalFiring is static, so any looky firing silences all of them for one second.
        skipFrame = skipFrame || Time.time - lastUniversalFiring < 1f;
        skipFrame = skipFrame || (CameraController.instance && CameraController.instance.IsLookyLoosLocked());
        skipFrame = skipFrame || (!menu && playerNodeController && playerNodeController.IsLookyLoosLocked());
        skipFrame = skipFrame || (!menu && playerNodeController && !playerNodeController.WhiteListed(this));
        skipFrame = skipFrame || (!menu && playerNodeController && playerNodeController.BlackListed(this));
        skipFrame = skipFrame || (!menu && playerNodeController && !playerNodeController.RoomWhiteListed(this));
        skipFrame = skipFrame || blocked;

        if (!skipFrame)
        {
            if (lightMustBeOff || lightMustBeOn)
            {
                if (room != null)
                {
                    // The light is re-read every frame, so switching the room light turns these
                    // lookies on and off immediately.
                    if ((room.IsLightOn(false) && lightMustBeOff) || (!room.IsLightOn(false) && lightMustBeOn))
                    {
                        skipFrame = true;
                    }
                }
            }
        }

        if (!skipFrame)
        {
            // When the door state differs from doorUnblockedWhenOpen (by default, when the door is
            // closed), the looky only works while the player's current node is in this looky's
            // room.
            if (doorBlock && doorUnblockedWhenOpen != doorBlock.open)
            {
                if (room != PlayerNodeController.instance.currentNode.room)
                {
                    skipFrame = true;
                }
            }
        }


        bool run = playerNode && playerNode.currentlyRunNode;

        // Colors are refreshed even on skipped frames, so the run-node palette is already current
        // when the looky reappears.
        color1 = Palette.GetLookyLooColor1(type, run);
        color2 = Palette.GetLookyLooColor2(type, run);

        if (skipFrame)
        {
            MakeVisible(0);
            // The outline is turned off only for a block; other skip reasons leave it on.
            if (blocked && outlineBlinger != null)
            {
                outlineBlinger.enabled = false;
            }
            return;
        }

        // Turns the outline back on once the blocker no longer blocks.
        if (blockingLooky != null && outlineBlinger != null)
        {
            outlineBlinger.enabled = true;
        }

        // get the camera position
        Vector3 cameraPosition = Camera.main.transform.position;
        if (CameraController.instance)
            cameraPosition = CameraController.instance.activeCamera.position;

        // get forward vector
        Vector3 lookingForward = Camera.main.transform.forward;
        if (CameraController.instance)
            lookingForward = CameraController.instance.activeCamera.forward;
        // this is overriden by the mousepointer in PC mode.
        Ray mouseRay;
        // On PC, holding the left button aims with the mouse ray instead of the camera forward.
        if (CameraController.instance && CameraController.instance.mode == CameraController.Mode.PC)
        {
            if (Input.GetMouseButton(0))
            {
                mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

                // make sure not to put this on gamepad controls as it will lock it down
                lookingForward = mouseRay.direction;
            }
        }

        Vector3 toThis = transform.position - cameraPosition;
        RaycastHit colliderHit;

        bool hitCollision = false;
        // Cosine of the angle between the view direction and the direction to the object's pivot;
        // 1 means looking straight at it.
        float cos = Vector3.Dot(toThis.normalized, lookingForward);



        // A multi-collider handles glow and activation itself, so setting hitCollision skips the
        // branch chain below.
        if (multiCollider)
        {
            CheckMultiCollision(cos);
            hitCollision = true;
        }
        else
        if (!ignoreCollision && !movingThing && Physics.Raycast(cameraPosition, toThis.normalized, out colliderHit, toThis.magnitude, lookyLooLayerMask))
        {
            // The ray stops at the first collider before the pivot. A hit that belongs to this
            // same LookyLoo, such as a child collider, is mapped back to it and does not count as
            // blocking.
            GameObject g = colliderHit.collider.gameObject;
            if (IsInLayerMask(g, lookyLooLayerMask))
            {
                LookyLoo looky = g.GetComponentInParent<LookyLoo>();
                if (looky != null)
                {
                    g = looky.gameObject;
                }
            }

            if (g != gameObject)
            {
                MakeVisible(0);
                hitCollision = true;
            }
        }

        // Only the first matching branch below runs.
        if (!hitCollision)
        {
            if (monsterParent)
            {
                if (monsterParent.childCollider == null)
                {
                    Debug.LogError("Robin " + monsterParent + " needs a collider");
                    return;
                }
                HandleCollisionCheck(monsterParent.childCollider, cos);
            }
            else if (activateAngle < 0)
            {
                // A negative activateAngle fires when looking away: -10° gives maxDot ≈ 0.985, so
                // the object must be more than about 170° off the view direction. No glow is shown
                // on this path, and mergeTrigger2Down fires without waiting for the timer.
                if (-cos > maxDot)
                {
                    activationTimer += dt;
                    if (CanActivate() || CameraController.instance.mergeTrigger2Down)
                    {
                        Activate();
                    }
                }
                else activationTimer = 0;
            }
            else if (cos < minDot)
            {
                // Outside the glow cone the looky stays faintly visible at 0.1 rather than hidden.
                MakeVisible(0.1f);
                activationTimer = 0;
            }
            else if (playerNode && playerNode.GhostBoyCollider)
            {
                Collider collider = playerNode.GhostBoyCollider;
                if (collider == null)
                {
                    Debug.LogError("ROBIN - " + playerNode.ghostBoy + " needs a collider!");
                    return;
                }
                HandleCollisionCheck(collider, cos, run);
            }
            else if (CameraController.instance && CameraController.instance.mode == CameraController.Mode.PC && !Input.GetMouseButton(0))
            {
                // On PC with no button held, the looky glows fully but builds no progress.
                MakeVisible(1f);
                activationTimer = 0;
            }
            else if (cos <= maxDot)
            {
                // Linear ramp between the thresholds; with 45° and 10°, a cosine of 0.85 gives t ≈
                // (0.85 − 0.707) / (0.985 − 0.707) ≈ 0.51.
                float t = (cos - minDot) / (maxDot - minDot);
                MakeVisible(t);
                activationTimer = 0;
            }
            else if (cos > maxDot)
            {
                // flash the balloon
                MakeVisible(1, activationTimer / activationTime);
                activationTimer += dt;

                if (CanActivate())
                {
                    Activate(run);
                }
            }
        }
    }

    /// <summary>
    /// First hides the looky if a Monster-layer collider lies between camera and pivot, then casts
    /// the look ray at the given collider. A hit within 10 units that no other looky blocks builds
    /// the hold timer; a miss falls back to the angle-based glow.
    /// </summary>
    private void HandleCollisionCheck(Collider c, float dot, bool runNode = false)
    {
        RaycastHit colliderHit;
        Vector3 toCollider = transform.position - CameraController.instance.activeCamera.position;
        int layerMask = 1 << LayerMask.NameToLayer("Monster");
        if (Physics.Raycast(CameraController.instance.activeCamera.position, toCollider.normalized, out colliderHit, toCollider.magnitude, layerMask))
        {
            MakeVisible(0);
            return;
        }

        Ray look = new Ray(CameraController.instance.activeCamera.position, CameraController.instance.activeCamera.forward);
        if (CameraController.instance.mode == CameraController.Mode.PC)
        {
            Vector3 stupid = Input.mousePosition;
            look = Camera.main.ScreenPointToRay(stupid);
        }

        // In every mode except TouchOnly this is always true; only touch input requires a held
        // press.
        bool mousePressed = Input.GetMouseButton(0) || (CameraController.instance.mode != CameraController.Mode.TouchOnly);

        if (mousePressed && c.Raycast(look, out colliderHit, 10f))
        {
            float colliderDist = colliderHit.distance;
            // if a lookyloo is here, the camera doesn't count
            if (!ignoreCollision && Physics.Raycast(look, out colliderHit, colliderDist, lookyLooLayerMask))
            {
                GameObject g = colliderHit.collider.gameObject;
                // Only Dynamic-layer hits are mapped to their owning LookyLoo before comparing
                // with this object.
                if (g.layer == dynamicLayer)
                {
                    LookyLoo looky = g.GetComponentInParent<LookyLoo>();
                    if (looky != null)
                    {
                        g = looky.gameObject;
                    }
                }

                if (g != gameObject)
                {
                    activationTimer = 0;
                    float t = (dot - minDot) / (maxDot - minDot);

                    MakeVisible(t);
                    return;
                }
            }

            MakeVisible(1f, activationTimer / activationTime);
            activationTimer += Time.deltaTime;
            if (CanActivate())
            {
                Activate(runNode);
            }
        }
        else if (dot >= minDot)
        {
            float t = (dot - minDot) / (maxDot - minDot);

            MakeVisible(t);
            activationTimer = 0;
        }
        else
        {
            MakeVisible(0);
        }
    }

    /// <summary>
    /// Same flow as HandleCollisionCheck, but it casts against the multi-collider and has no
    /// Monster-layer check. It returns true only on frames where the hold counts.
    /// </summary>
    public bool CheckMultiCollision(float dot)
    {
        if (multiCollider == null)
        {
            return false;
        }
        Ray look = new Ray(CameraController.instance.activeCamera.position, CameraController.instance.activeCamera.forward);
        if (CameraController.instance.mode == CameraController.Mode.PC)
        {
            Vector3 stupid = Input.mousePosition;
            look = Camera.main.ScreenPointToRay(stupid);
        }

        bool mousePressed = Input.GetMouseButton(0) || (CameraController.instance.mode != CameraController.Mode.TouchOnly);

        RaycastHit colliderHit;
        if (mousePressed && multiCollider.Raycast(look, out colliderHit, 10f))
        {
            float colliderDist = colliderHit.distance;
            // if a lookyloo is here, the camera doesn't count
            if (!ignoreCollision && Physics.Raycast(look, out colliderHit, colliderDist, lookyLooLayerMask))
            {
                GameObject g = colliderHit.collider.gameObject;
                if (IsInLayerMask(g, lookyLooLayerMask))
                {
                    LookyLoo looky = g.GetComponentInParent<LookyLoo>();
                    if (looky != null)
                    {
                        g = looky.gameObject;
                    }
                }

                if (g != gameObject)
                {
                    activationTimer = 0;
                    float t = (dot - minDot) / (maxDot - minDot);
                    MakeVisible(t);
                    return false;
                }
            }

            float ratio = activationTimer / activationTime;
            MakeVisible(1f, ratio);
            activationTimer += Time.deltaTime;
            if (CanActivate())
            {
                Activate();
            }
            return true;
        }
        else if (dot >= minDot)
        {
            float t = (dot - minDot) / (maxDot - minDot);

            MakeVisible(t);
            activationTimer = 0;
        }
        else
        {
            MakeVisible(0);
        }
        return false;
    }

    /// <summary>
    /// Tests the object's layer bit against the mask.
    /// </summary>
    bool IsInLayerMask(GameObject obj, LayerMask layerMask)
    {
        int objLayerMask = (1 << obj.layer);
        if ((layerMask.value & objLayerMask) > 0)  // Extra round brackets required!
            return true;
        else
            return false;
    }

    // This function sets how visible the lookyloo is, where p is a rough percentage of how intense
    // the highlight is based on the angle of camera to object, and t is the activation progress.
    void MakeVisible(float p, float t = 0)
    {
        // Click only works while the last call left this true; moving things are always clickable.
        triggerable = p != 0 || movingThing;

        if (p == 0)
        {
            if (!off)
            {
                off = true;
                if (flare && flare.brightness != 0)
                    flare.brightness = 0;

                if (fader)
                {
                    fader.FadeOut(.5f, true);
                }

                if (inventoryGate)
                {
                    inventoryGate.Disappear();
                }

                if (outlineBlinger)
                {
                    outlineBlinger.ScaleBling(0f);
                }
            }
        }
        else
        {
            if (inventoryGate)
            {
                // The inventory gate is shown only at full glow (p exactly 1) and hidden at any
                // partial level.
                if (p == 1f)
                {
                    inventoryGate.Appear();
                }
                else
                {
                    inventoryGate.Disappear();

                }

            }

            if (playerNode && playerNode.GhostBoyTransform)
            {
                // Footprint nodes show the ghost body instead of the flare, so the flare is forced
                // dark.
                if (flare && flare.brightness > 0) flare.brightness = 0;
                // if we aren't moving to this node, get gown
                if (!playerNode.IsPlayerMovingHere())
                {
                    // handle ghost boy's OMG body
                    if (!playerNode.hidingPlace)
                    {
                        if (off)
                        {
                            fader.FadeIn(color1, .5f);
                        }
                        // make ghost boy look towards the playerNode
                        Vector3 planeVector = -playerNode.GhostBoyTransform.forward;
                        Vector3 lookVector = playerNode.GhostBoyTransform.position - CameraController.instance.activeCamera.position;
                        Vector3 projection = Vector3.ProjectOnPlane(lookVector.normalized, planeVector);
                        Vector3 up = projection.normalized;

                        playerNode.GhostBoyTransform.rotation = Quaternion.LookRotation(-planeVector, up);
                    }
                    else
                    {
                        if (off)
                        {
                            fader.FadeIn(Palette.GhostBodyColor, .5f);
                        }
                    }
                }
            }
            else if (outlineBlinger)
            {
                outlineBlinger.ScaleBling(t);
            }
            else if (monsterParent == false)
            {
                // Monster lookies never drive a flare.
                if (flare != null)
                {
                    SetFlare();
                    flare.brightness = p;
                    // Partial glow is clamped to at least 0.1 brightness.
                    if (p <= .1f) flare.brightness = .1f;

                    flare.color = Color.Lerp(color1, color2, t);
                }
            }
            off = false;
        }

        if (t > 0)
        {
            // The hover effect is spawned once, on the first frame of hold progress, and returned
            // when progress drops back to 0.
            if (!hoverFXRef.isValid && assetRef_HoverFX.IsValid)
            {
                hoverFXRef = PoolObject.Spawn(assetRef_HoverFX);
                Transform attachTransform = transform;
                if (playerNode && playerNode.GhostBoyTransform)
                {
                    attachTransform = playerNode.GhostBoyTransform;
                }
                hoverFXRef.transform.SetParent(attachTransform, false);

                hoverFaders = hoverFXRef.gameObject.GetComponentsInChildren<Fader>(true);
            }

            if (hoverFaders != null && hoverFaders.Length > 0)
            {
                for (int i = 0; i < hoverFaders.Length; i++)
                {
                    // A zero duration applies the color at once.
                    hoverFaders[i].FadeIn(color2, 0f);
                }
            }
        }
        else if (hoverFXRef.isValid)
        {
            hoverFXRef.Despawn(false, true);
            hoverFaders = null;
        }

        // The reticle is only written while progress is positive; nothing here resets it.
        if (t > 0)
        {
            ReticleFiller.Fill = t;
            ReticleFiller.Color = color2;
        }
    }

    /// <summary>
    /// Chooses the secondary flare for player-locked doors and hiding places, and otherwise
    /// restores the primary flare captured in Awake. It does nothing unless a secondary flare is
    /// assigned.
    /// </summary>
    void SetFlare()
    {
        if (flare && secondary != null)
        {
            if (door != null && door.playerLocked)
            {
                flare.flare = secondary;
            }
            else
            {
                flare.flare = primary;
            }
            if (playerNode != null && playerNode.hidingPlace)
            {
                flare.flare = secondary;
            }
        }
    }

    /// <summary>
    /// Shared by every LookyLoo to enforce the global one-second cooldown.
    /// </summary>
    private static float lastUniversalFiring;
    bool CanActivate()
    {
        // && binds tighter than ||, so a gnome monster passes regardless of timer and cooldown.
        // Otherwise, with activationTime 0.6, a timer of 0.61 and the last firing 1.2 s ago, it
        // returns true.
        return activationTimer > activationTime && Time.time - lastUniversalFiring > 1f || monsterParent && monsterParent.IsGnome();
    }

    /// <summary>
    /// If the inventory requirement is not met it returns before resetting the timer, so it tries
    /// again every frame while the hold continues.
    /// </summary>
    void Activate(bool secondaryMove = false)
    {
        if (inventoryGate != null && !inventoryGate.RequirementMet())
        {
            return;
        }

        if (playerNode != null)
        {
            // A run move alerts monsters around this transform and plays the player's run sound.
            if (secondaryMove)
            {
                Monster.RespondToSound(transform, 1f);

                playerNode.player.PlayRunSound();
            }
        }

        // Calls Trigger on every component of this GameObject that defines it.
        SendMessage("Trigger", SendMessageOptions.DontRequireReceiver);
        // Starts the debounce and the shared cooldown.
        activationTimer = -debounceTime;
        lastUniversalFiring = Time.time;

        // Read after Trigger has been sent, and it only suppresses the activation effect.
        bool lit = !lightSwitch || lightSwitch.Lit;

        bool run = playerNode && playerNode.currentlyRunNode;

        color1 = Palette.GetLookyLooColor1(type, run);
        color2 = Palette.GetLookyLooColor2(type, run);

        if (lit && assetRef_ActivateFX.IsValid)
        {
            PoolRef activateFXRef = PoolObject.Spawn(assetRef_ActivateFX);
            Transform attachTransform = transform;
            if (playerNode && playerNode.GhostBoyTransform)
            {
                attachTransform = playerNode.GhostBoyTransform;
            }
            // The effect copies the world pose and scale instead of being parented, so it does not
            // follow the object afterwards.
            activateFXRef.transform.position = attachTransform.position;
            activateFXRef.transform.rotation = attachTransform.rotation;
            activateFXRef.transform.localScale = attachTransform.lossyScale;
            Fader[] faders = activateFXRef.gameObject.GetComponentsInChildren<Fader>(true);
            if (faders != null)
            {
                for (int i = 0; i < faders.Length; i++)
                {
                    faders[i].FadeIn(color2, 0f);
                }

            }

        }

        // Run moves leave Triggered false.
        Triggered = !secondaryMove;

        // A chained looky fires along with this one, as a plain activation, unless it already has.
        if (triggerLooky != null && !triggerLooky.Triggered)
            triggerLooky.Activate();
    }

    public bool IsTriggerable()
    {
        return triggerable;
    }

    /// <summary>
    /// Activates directly from outside, skipping the hold timer and the cooldown check, but only
    /// while the looky is currently triggerable.
    /// </summary>
    public void Click(bool secondaryMove = false)
    {
        if (!triggerable)
            return;

        Activate(secondaryMove);
    }

    /// <summary>
    /// The priority here differs from the lookup order in Awake. A node with a hiding place becomes
    /// HIDING_PLACE and other nodes FOOT_PRINTS. A Triggerer, which is fetched independently, only
    /// sets the type when none of the earlier components exists.
    /// </summary>
    void SetType()
    {
        if (movingThing) type = LookyLooType.MOVING_THING;
        else if (playerNode && playerNode.hidingPlace) type = LookyLooType.HIDING_PLACE;
        else if (playerNode) type = LookyLooType.FOOT_PRINTS;
        else if (monsterParent) type = LookyLooType.MONSTER;
        else if (lightSwitch) type = LookyLooType.LIGHT_SWITCH;
        else if (door) type = LookyLooType.DOOR;
        else if (collectible) type = LookyLooType.COLLECTIBLE;
        else if (triggerer) type = LookyLooType.TRIGGERER;
        else if (typewriter) type = LookyLooType.TYPEWRITER;
    }

    /// <summary>
    /// Every case returns the default value, so the passive effect comes only from the inspector.
    /// </summary>
    AssetManagerRef GetDefaultPassiveFX()
    {
        switch (type)
        {
            case LookyLooType.FOOT_PRINTS:
                return default(AssetManagerRef);
            case LookyLooType.HIDING_PLACE:
                return default(AssetManagerRef);
            case LookyLooType.MOVING_THING:
                return default(AssetManagerRef);
            case LookyLooType.COLLECTIBLE:
                return default(AssetManagerRef);
            case LookyLooType.DOOR:
                return default(AssetManagerRef);
            case LookyLooType.LIGHT_SWITCH:
                return default(AssetManagerRef);
            case LookyLooType.MONSTER:
                return default(AssetManagerRef);
            case LookyLooType.TRIGGERER:
                return default(AssetManagerRef);
            default:
                return default(AssetManagerRef);
        }
    }

    /// <summary>
    /// Only footprints get a default hover effect.
    /// </summary>
    AssetManagerRef GetDefaultHoverFX()
    {
        switch (type)
        {
            case LookyLooType.FOOT_PRINTS:
                return new AssetManagerRef("_FX_FootPrintHover");
            case LookyLooType.HIDING_PLACE:
                return default(AssetManagerRef);
            case LookyLooType.MOVING_THING:
                return default(AssetManagerRef);
            case LookyLooType.COLLECTIBLE:
                return default(AssetManagerRef);
            case LookyLooType.DOOR:
                return default(AssetManagerRef);
            case LookyLooType.LIGHT_SWITCH:
                return default(AssetManagerRef);
            case LookyLooType.MONSTER:
                return default(AssetManagerRef);
            case LookyLooType.TRIGGERER:
                return default(AssetManagerRef);
            default:
                return default(AssetManagerRef);
        }
    }

    /// <summary>
    /// Footprints and light switches get default activation effects; every other type gets none.
    /// </summary>
    AssetManagerRef GetDefaultActivateFX()
    {
        switch (type)
        {
            case LookyLooType.FOOT_PRINTS:
                return new AssetManagerRef("_FX_FootPrintActivate");
            case LookyLooType.HIDING_PLACE:
                return default(AssetManagerRef);
            case LookyLooType.MOVING_THING:
                return default(AssetManagerRef);
            case LookyLooType.COLLECTIBLE:
                return default(AssetManagerRef);
            case LookyLooType.DOOR:
                return default(AssetManagerRef);
            case LookyLooType.LIGHT_SWITCH:
                return new AssetManagerRef("_FX_LightSwitchActivate");
            case LookyLooType.MONSTER:
                return default(AssetManagerRef);
            case LookyLooType.TRIGGERER:
                return default(AssetManagerRef);
            default:
                return default(AssetManagerRef);
        }
    }
}
