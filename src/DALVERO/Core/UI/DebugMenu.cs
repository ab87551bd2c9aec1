/*
 * Builds and runs an in-game debug overlay: a screen-space canvas holding a small toggle button,
 * an FPS and version readout, and a stack of panels. The static Create overloads chain from camera
 * to canvas to instance. Each new instance destroys the previous one and becomes the static
 * instance, which Toggle, Show and Hide create on demand. Initialisation fills the static _data
 * with main-menu buttons and console commands, including static methods in the calling assembly
 * tagged DebugMenu_ConsoleFunction; panels read that shared data. Update polls the backquote key
 * each frame and reattaches a missing parent canvas or camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{
    public class DebugMenu : MonoBehaviour
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        //	static
        [NonSerialized]
        protected static DebugMenuData _data = new DebugMenuData();
        /// <summary>
        /// The one live menu. Create(Canvas) sets it, and Destroy clears it only while it still
        /// points at the object being destroyed.
        /// </summary>
        protected static DebugMenu _instance = null;
        /// <summary>
        /// Row size for main-menu buttons; the pooled button element uses it for its bounds.
        /// </summary>
        internal static Vector2 DefaultButtonSize = new Vector2(1024, 32);
        internal static Vector2 DefaultConsoleTextLineSize = new Vector2(1024, 16);
        [NonSerialized]
        protected static UIButtonStyle _defaultButtonStyle = null;
        [NonSerialized]
        protected static UIFont _defaultFont = null;

        //	properties
        public static DebugMenu instance
        {
            get { return DebugMenu._instance; }
            protected set { DebugMenu._instance = value; }
        }
        public static UIButtonStyle DefaultButtonStyle
        {
            get
            {
                // A null result is not cached, so later calls search again until a style is
                // loaded.
                if (DebugMenu._defaultButtonStyle == null)
                {
                    // Resources.FindObjectsOfTypeAll also returns loaded assets that are not in
                    // the scene. The first entry is the fallback, but the first name containing
                    // "default" in any letter case wins. For example, with "Blue" then
                    // "DefaultStyle", the second is chosen.
                    var all = Resources.FindObjectsOfTypeAll<UIButtonStyle>();
                    DebugMenu._defaultButtonStyle = all != null && all.Length > 0 ? all[0] : null;
                    for (int i = 0; i < all.Length; ++i)
                    {
                        if (all[i] == null)
                        {
                            continue;
                        }

                        var iName = all[i].name.ToLower();
                        if (iName.Contains("default"))
                        {
                            DebugMenu._defaultButtonStyle = all[i];
                            break;
                        }
                    }
                }                

                return DebugMenu._defaultButtonStyle;
            }
            set { DebugMenu._defaultButtonStyle = value; }
        }
        public static UIFont DefaultFont
        {
            get
            {
                if (DebugMenu._defaultFont == null)
                {
                    var all = Resources.FindObjectsOfTypeAll<UIFont>();
                    DebugMenu._defaultFont = all != null && all.Length > 0 ? all[0] : null;
                    for (int i = 0; i < all.Length; ++i)
                    {
                        if (all[i] == null || all[i].font == null)
                        {
                            continue;
                        }

                        var iName = all[i].name.ToLower();
                        var fName = all[i].font.name.ToLower();
                        // A match on either the UIFont asset name or the name of its Font is
                        // enough.
                        if (iName.Contains("default") || fName.Contains("default"))
                        {
                            DebugMenu._defaultFont = all[i];
                            break;
                        }
                    }
                    
                    // Guarantees a non-null result after the first call: with no UIFont loaded, an
                    // empty one is created and given the first loaded Font, if any. Because the
                    // cache is then non-null, this search never runs again, even if its font
                    // stayed null.
                    if (DebugMenu._defaultFont == null)
                    {
                        DebugMenu._defaultFont = ScriptableObject.CreateInstance<UIFont>();
                    }
                    if (DebugMenu._defaultFont.font == null)
                    {
                        var fonts = Resources.FindObjectsOfTypeAll<Font>();
                        if (fonts != null && fonts.Length > 0)
                        {
                            DebugMenu._defaultFont.font = fonts[0];
                        }
                    }
                }
                
                return DebugMenu._defaultFont;
            }
            set { DebugMenu._defaultFont = value; }
        }

        //	instance
        [NonSerialized]
        protected UIButton _toggleButton;
        [NonSerialized]
        protected Canvas _parentCanvas;
        [NonSerialized]
        protected UIStack_DebugMenu _uiStack;        
        [NonSerialized]
        protected Text _upperRightText;
        /// <summary>
        /// Keeps _Initialize from registering commands and building UI twice on the same instance.
        /// </summary>
        protected bool _hasInit = false;

        /// <summary>
        /// Seconds since the stats text was last refreshed. With fpsUpdateFrequency at 0.25, the
        /// text updates about four times a second.
        /// </summary>
        protected float fpsFreqCounter = 0f;
        protected float fpsUpdateFrequency = 0.25f;


        protected virtual void _Initialize(Canvas canvas_, Camera camera_)
        {
            // Registration and UI building run only on the first call per instance; _hasInit is
            // set at the end either way.
            if (!this._hasInit)
            {
                _data = new DebugMenuData();
                            
                if(!this._hasInit)
                {                    
                    // A null callback is stored as given, so this entry serves as a label.
                    this.AddButtonFunction(String.Format("Version: ({0}), Mode: ({1})", GeneratedBuildData.instance.buildVersion, GeneratedBuildData.instance.buildMode.ToString()), null);
                    this.AddButtonFunction("Toggle stats display", () => {
                        if (this._upperRightText != null) this._upperRightText.gameObject.SetActive(!this._upperRightText.gameObject.activeInHierarchy);
                    });
                    this.AddButtonFunction("Toggle debug menu", _ToggleDebugMenu);
                    this.AddButtonFunction("Console (Ctrl + ~)", _GotoPanel<DebugMenu_Panel_Console>);

                    this.AddConsoleCommand<string>("help", _ConsoleCommand_Help);
                    this.AddConsoleCommand<int>("clear", Internal.DebugMenuConsoleFunction.Func_Clear);
                    this.AddConsoleCommand<string[], string>("echo", Internal.DebugMenuConsoleFunction.Func_Echo);
                    // Requests the level load, then points the canvas at whatever Camera.main is
                    // at that moment.
                    this.AddConsoleCommand<string, string>("scene", (str) =>
                    {
                        LevelUtil.LoadLevel(str);
                        canvas_.worldCamera = Camera.main;
                        return "Loading scene: " + str;
                    });
                    this.AddConsoleCommand<int, System.Type[], string>("print_hierarchy", Internal.DebugMenuConsoleFunction.Func_Hierarchy);
                    
                    this.AddConsoleCommand<float, int>("time_scale", Internal.DebugMenuConsoleFunction.Func_TimeScale);
                    this.AddConsoleCommand<float, int>("time_maxDelta", Internal.DebugMenuConsoleFunction.Func_TimeMaxDelta);
                    this.AddConsoleCommand<float, int>("time_fixedDelta", Internal.DebugMenuConsoleFunction.Func_TimeFixedDelta);

                    this.AddConsoleCommand<bool, int>("gfx_aniso", Internal.DebugMenuConsoleFunction.Func_Gfx_AnisotropicFiltering);
                    this.AddConsoleCommand<int, int>("gfx_aa", Internal.DebugMenuConsoleFunction.Func_Gfx_AntiAliasing);
                    this.AddConsoleCommand<int, int>("gfx_pixelLights", Internal.DebugMenuConsoleFunction.Func_Gfx_PixelLightCount);
                    this.AddConsoleCommand<int, int>("gfx_vsync", Internal.DebugMenuConsoleFunction.Func_Gfx_VSync);

                    this.AddConsoleCommand<string>("print_build_info", _ConsoleCommand_PrintBuildInfo);

                    // Scans every type in the calling assembly for static methods, public or not,
                    // that carry DebugMenu_ConsoleFunction. Each is registered under its
                    // FunctionName and invoked with no target and no arguments, and the result is
                    // cast to string. Tagged methods must therefore be static, parameterless and
                    // return a string. A later name that matches an existing command replaces it.
                    System.Type[] types = System.Reflection.Assembly.GetCallingAssembly().GetTypes();
                    foreach (System.Type type in types)
                    {
                        System.Reflection.MethodInfo[] methods = type.GetMethods(System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                        foreach (System.Reflection.MethodInfo method in methods)
                        {
                            DebugMenu_ConsoleFunction func = System.Attribute.GetCustomAttribute(method, typeof (DebugMenu_ConsoleFunction)) as DebugMenu_ConsoleFunction;
                            if (func != null)
                            {
                                this.AddConsoleCommand(func.FunctionName, () => (string)method.Invoke(null, null));
                            }
                        }
                    }
                }

                // Anchored at the top-left of the full-stretch menu rect. Offsetting by the size
                // times (0.5, -0.5) gives (45, -10) for a 90x20 button. With a centred pivot, that
                // puts the button's top-left corner on the anchor.
                this._toggleButton = _CreateDefaultButton(this.GetOrAddComponent<RectTransform>(), Util.AnchorPreset.TopLeft);
                this._toggleButton.rectTransform.sizeDelta = new Vector2(90, 20);
                this._toggleButton.rectTransform.anchoredPosition = Vector2.Scale(new Vector2(0.5f, -0.5f), this._toggleButton.rectTransform.sizeDelta);
                this._toggleButton.GetOrAddComponent<CanvasGroup>().alpha = 0.5f;
                {                
                    var btnText = _CreateDefaultText(this._toggleButton.rectTransform, Util.AnchorPreset.FullStretchXY, true);
                    btnText.text = "DebugMenu";
                    btnText.horizontalOverflow = HorizontalWrapMode.Overflow;
                    btnText.verticalOverflow = VerticalWrapMode.Overflow;
                    
                    //	toggle window
                    this._toggleButton.SetClickEvent(() =>
                    {
                        this._Event_ToggleMenu();
                    });

                    //	toggle fps / version display
                    this._upperRightText = _CreateDefaultText(this.GetOrAddComponent<RectTransform>(), Util.AnchorPreset.TopRight, true);
                    this._upperRightText.rectTransform.sizeDelta = new Vector2(256, 256);
                    this._upperRightText.rectTransform.anchoredPosition = Vector2.Scale(new Vector2(-0.5f, -0.5f), this._upperRightText.rectTransform.sizeDelta);
                    // The readout neither takes input nor blocks raycasts, so clicks pass through
                    // to whatever lies beneath it. ignoreParentGroups keeps the settings of parent
                    // CanvasGroups from applying to it.
                    this._upperRightText.GetOrAddComponent<CanvasGroup>().interactable = false;
                    this._upperRightText.GetOrAddComponent<CanvasGroup>().blocksRaycasts = false;
                    this._upperRightText.GetOrAddComponent<CanvasGroup>().ignoreParentGroups = true;
                    this._upperRightText.fontSize = 12;
                    this._upperRightText.alignment = TextAnchor.UpperRight;

                    //	UI stack
                    this._uiStack = new GameObject("uiStack").AddComponent<UIStack_DebugMenu>();
                    Util.ResetAnchors(this._uiStack.GetOrAddComponent<RectTransform>(), this.transform, Util.AnchorPreset.FullStretchXY);
                    this._uiStack.UICamera = camera_;
                }
            }

            this._hasInit = true;
        }

        internal static Text _CreateDefaultText(RectTransform parent_, Util.AnchorPreset anchorPreset_, bool outlineAndShadow_ = true)
        {
            // Setting both overflow modes means the text is neither wrapped nor clipped by its
            // rect. The font comes from DefaultFont, which resolves it on first use; the font can
            // still be null when no Font is loaded.
            var trText = new GameObject("text").AddComponent<RectTransform>();
            Util.ResetAnchors(trText, parent_, anchorPreset_);
            Text text = trText.gameObject.AddComponent<Text>();
            text.fontSize = 16;
            text.fontStyle = FontStyle.Normal;
            text.alignment = TextAnchor.MiddleCenter;
            text.verticalOverflow = VerticalWrapMode.Overflow;
            text.horizontalOverflow = HorizontalWrapMode.Overflow;
            if (outlineAndShadow_)
            {
                Util.AddShadowAndOutline(text);
            }

            text.font = DebugMenu.DefaultFont.font;
            return text;
        }

        internal static UIButton _CreateDefaultButton(RectTransform parent_, Util.AnchorPreset anchorPreset_)
        {
            var trButton = new GameObject("button").AddComponent<RectTransform>();
            Util.ResetAnchors(trButton, parent_, anchorPreset_);
            var button = trButton.gameObject.AddComponent<UIButton>();
            // The image is a child stretched over the button with a zero sizeDelta, so it exactly
            // fills the button and serves as its target graphic.
            var image = new GameObject("btnImg").AddComponent<UIImage>();
            button.targetGraphic = image;
            Util.ResetAnchors(image.rectTransform, button.transform, Util.AnchorPreset.FullStretchXY);
            image.color = new Color(0.75f, 0.75f, 0.75f, 1);
            image.rectTransform.sizeDelta = new Vector2(0, 0);
            Util.ResetTransform(image.rectTransform);

            // DefaultButtonStyle may be null when no UIButtonStyle asset is loaded.
            button.customButtonStyle = DebugMenu.DefaultButtonStyle;
            button.ApplyStyle();
            return button;
        }


        //	static
        public static void Toggle()
        {
            // Creates the menu on demand, then toggles it: closes every panel if any is open,
            // otherwise opens the main panel.
            if (DebugMenu.instance == null)
            {
                DebugMenu.instance = DebugMenu.Create();
            }
            if (DebugMenu.instance != null)
            {
                DebugMenu.instance._Event_ToggleMenu();
            }
        }
        public static void Show()
        {
            if (DebugMenu.instance == null)
            {
                DebugMenu.instance = DebugMenu.Create();
            }

            if (DebugMenu.instance != null)
            {
                // Clears the stack before opening, so only the main panel remains.
                DebugMenu.instance._GotoPanel(typeof(DebugMenu_Panel_Main));
            }
        }
        public static void Hide()
        {
            // Hide also creates a menu when none exists, so afterwards an instance with its toggle
            // button is present.
            if (DebugMenu.instance == null)
            {
                DebugMenu.instance = DebugMenu.Create();
            }

            if (DebugMenu.instance != null)
            {
                DebugMenu.instance._ClearPanels();
            }
        }
        public static void Despawn()
        {
            // Destroy clears the static reference itself. The later assignment also drops a
            // reference to an object Unity already destroyed, which compares equal to null and so
            // skips Destroy.
            if (DebugMenu.instance != null)
            {
                DebugMenu.instance.Destroy();
            }

            DebugMenu.instance = null;
        }
        public void Destroy()
        {
            if (DebugMenu.instance == this)
            {
                DebugMenu.instance = null;
            }

            // Destroys the whole parent canvas when one is known, taking the menu and its panels
            // with it; otherwise only the menu object. DestroyImmediate is used while
            // Util.IsEditing reports true, because Destroy is not allowed outside play mode.
            GameObject go = this._parentCanvas != null ? this._parentCanvas.gameObject : null;
            if (go == null) go = this.gameObject;

            if (Util.IsEditing()) DestroyImmediate(go);
            else Destroy(go);
        }

        public static DebugMenu Create()
        {
            Camera cam = null;

            // Prefers the first orthographic camera, then Camera.main. With neither, the canvas
            // falls back to overlay mode.
            cam = GetFirstOrthoCamera();
            if (cam == null) cam = Camera.main;

            if (cam != null) return DebugMenu.Create(cam);
            else
            {
                Debug.LogWarning("Creating debug menu without a camera. Make sure there is a camera in your scene.");
                return DebugMenu.Create((Camera)null);
            }
        }
        public static DebugMenu Create(Camera camera_)
        {
            var cv = new GameObject("DebugMenuCanvas").AddComponent<Canvas>();
            cv.transform.SetParent(null);
            cv.worldCamera = camera_;
            // In ScreenSpaceCamera mode the canvas is drawn one unit in front of the camera and
            // takes the camera's layer. Without a camera it is an overlay on layer 0.
            cv.renderMode = camera_ != null ? RenderMode.ScreenSpaceCamera : RenderMode.ScreenSpaceOverlay;

            cv.planeDistance = 1;
            cv.gameObject.layer = (camera_ == null ? 0 : camera_.gameObject.layer);
            // Sorting order 99 draws this canvas above canvases with a lower order.
            cv.sortingOrder = 99;

            var scaler = cv.gameObject.AddComponent<CanvasScaler>();
            if (scaler != null)
            {
                scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                // Scales from an 800x600 reference, matching height only. On a 1920x1080 screen
                // the scale factor is 1080 / 600 = 1.8.
                scaler.referenceResolution = new Vector2(800, 600);
                scaler.matchWidthOrHeight = 1;
                scaler.referencePixelsPerUnit = 100;
            }

            // The raycaster lets the buttons receive clicks. BlockingObjects.None means no 2D or
            // 3D colliders stop those rays.
            var graphicRaycaster = cv.gameObject.AddComponent<GraphicRaycaster>();
            if (graphicRaycaster != null)
            {
                graphicRaycaster.ignoreReversedGraphics = true;
                graphicRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;
            }

            // Kept across scene loads, so the menu survives the "scene" console command.
            GameObject.DontDestroyOnLoad(cv);
            return DebugMenu.Create(cv);
        }
        public static DebugMenu Create(Canvas canvas_)
        {
            if (canvas_ == null)
            {
                return null;
            }

            // Only one menu exists at a time: the previous one is destroyed first, and its parent
            // canvas goes with it.
            if (DebugMenu.instance != null)
            {
                DebugMenu.instance.Destroy();
            }

            // The menu object shares the canvas layer and is stretched over the whole canvas.
            var instance = new GameObject("DebugMenu").AddComponent<DebugMenu>();
            instance.gameObject.layer = canvas_.gameObject.layer;
            var rt = instance.gameObject.AddComponent<RectTransform>();
            Util.ResetAnchors(rt, canvas_.transform, Util.AnchorPreset.FullStretchXY);
            // _Initialize receives the canvas and its camera directly, since _parentCanvas is set
            // only afterwards.
            instance._Initialize(canvas_, canvas_.worldCamera);
            instance._parentCanvas = canvas_;
            GameObject.DontDestroyOnLoad(instance);
            DebugMenu.instance = instance;
            return instance;
        }

        public static Camera GetFirstOrthoCamera()
        {
            // Returns the first orthographic camera in FindObjectsOfType order, or null when no
            // active one exists.
            Camera[] cams = UnityEngine.Object.FindObjectsOfType<Camera>();
            if (cams != null && cams.Length > 0)
            {
                for (int i = 0; i < cams.Length; ++i)
                {
                    Camera iCam = cams[i];
                    if (iCam != null && iCam.orthographic)
                    {
                        return iCam;
                    }
                }
            }

            return null;
        }
        public static Canvas GetFrontMostCanvas(Transform base_ = null)
        {
            // Considers only canvases with a worldCamera and keeps the highest sortingOrder.
            // Because of >=, later entries win ties: orders 5, 99, 99 yield the last one. With
            // base_, it searches that transform and its parents, including inactive ones.
            int iPrevSort = int.MinValue;
            Canvas ret = null;
            Canvas[] canvs = base_ != null ? base_.GetComponentsInParent<Canvas>(true) : UnityEngine.Object.FindObjectsOfType<Canvas>();
            if (canvs != null && canvs.Length > 0)
            {
                for (int i = 0; i < canvs.Length; ++i)
                {
                    Canvas iCanv = canvs[i];
                    if (iCanv.worldCamera != null && iCanv.sortingOrder >= iPrevSort)
                    {
                        iPrevSort = iCanv.sortingOrder;
                        ret = iCanv;
                    }
                }
            }
            return ret;
        }

        //	callbacks
        protected virtual void Update()
        {
            //	update hertz
            this.fpsFreqCounter += Time.deltaTime;
            // Shows the rate of the single frame that triggers the refresh, not an average. A
            // deltaTime of 0.03 gives 33.3, which is truncated to "FPS: 33".
            if (this.fpsFreqCounter >= this.fpsUpdateFrequency && this._upperRightText != null)
            {
                this.fpsFreqCounter = 0;
                this._upperRightText.text = "FPS: " + (int)(1.0f / Time.deltaTime) + "\nv" + GeneratedBuildData.instance.buildVersion;
            }

            //	open/close console
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                // Backquote with left Control or right Alt toggles the console panel; plain
                // backquote toggles the main panel. Opening either clears the stack first, and
                // closing clears every panel, not only the one named.
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightAlt))
                {
                    if (this._uiStack.GetCount<DebugMenu_Panel_Console>() > 0)
                    {
                        this._ClearPanels();
                    }
                    else
                    {
                        _GotoPanel<DebugMenu_Panel_Console>();
                    }
                }
                else
                {
                    if (this._uiStack.GetCount<DebugMenu_Panel_Main>() > 0)
                    {
                        this._ClearPanels();
                    }
                    else
                    {
                        _GotoPanel<DebugMenu_Panel_Main>();
                    }
                }
            }

            //	check parent canvas
            if (this._parentCanvas == null)
            {
                // If the canvas is gone, reattach to the front-most canvas that has a camera and
                // stretch over it again.
                this._parentCanvas = GetFrontMostCanvas();
                if (this._parentCanvas != null)
                {
                    Util.ResetAnchors(this.transform as RectTransform, this._parentCanvas.transform, Util.AnchorPreset.FullStretchXY);
                }
            }

            //	check for camera
            if (this._parentCanvas != null && this._parentCanvas.worldCamera == null)
            {
                // A canvas without a camera adopts the first orthographic camera and its layer.
                // Until such a camera exists, this check repeats every frame.
                var cam = GetFirstOrthoCamera();
                if (cam != null)
                {
                    this._parentCanvas.worldCamera = cam;
                    this._parentCanvas.gameObject.layer = cam.gameObject.layer;
                }
            }
        }


        private string _ConsoleCommand_Help()
        {
            // Produces one line per registered command, using each entry's prototype string.
            string ret = "Command list: ";
            foreach (var kvp in DebugMenu._data.consoleFunctions)
            {
                ret += "\n * " + kvp.Value.FuncPrototypeString;
            }
            return ret;
        }
        private string _ConsoleCommand_PrintBuildInfo()
        {
            return GeneratedBuildData.instance.ToString();
        }
        
        /// <summary>
        /// Returns 0 after clearing an open console panel, and 1 when no console panel exists.
        /// </summary>
        private int _ConsoleCommand_Clear()
        {
            if (DebugMenu_Panel_Console.instance != null)
            {
                DebugMenu_Panel_Console.instance.Clear();
                return 0;
            }
            return 1;
        }

        private void _ToggleDebugMenu()
        {
            // The toggle button's own active state is the visibility flag. The stats text follows
            // it, and hiding also closes all panels.
            bool toggle = !this._toggleButton.gameObject.activeInHierarchy;
            this._toggleButton.gameObject.SetActive(toggle);
            this._upperRightText.gameObject.SetActive(toggle);
            if (!toggle)
            {
                this._ClearPanels();
            }
        }

    
        //	public config
        public virtual void AddButtonFunction(string buttonText_, Action buttonCallback_)
        {
            if (DebugMenu._data == null) DebugMenu._data = new DebugMenuData();
            // Labels are stored as Func<string>. This overload wraps a fixed string, while the
            // other accepts a label that is computed when read. Each call adds a new entry.
            DebugMenu._data.mainMenuButtons.Add(new KeyValuePair<Func<string>, Action>(() => buttonText_, buttonCallback_));
        }
        public virtual void AddButtonFunction(System.Func<string> buttonText_, Action buttonCallback_)
        {
            if (DebugMenu._data == null) DebugMenu._data = new DebugMenuData();
            DebugMenu._data.mainMenuButtons.Add(new KeyValuePair<Func<string>, Action>(buttonText_, buttonCallback_));
        }
        public virtual void AddConsoleCommand<RET>(string command_, Func<RET> func_)
        {            
            if (DebugMenu._data == null) DebugMenu._data = new DebugMenuData();
            // Indexer assignment means registering an existing command name replaces the earlier
            // entry instead of throwing. The last type argument is the return type; the other
            // overloads differ only in argument count.
            DebugMenu._data.consoleFunctions[command_] = Internal.DebugMenuConsoleFunction.Create<RET>(command_, func_);
        }
        public virtual void AddConsoleCommand<ARG1, RET>(string command_, Func<ARG1, RET> func_)
        {
            if (DebugMenu._data == null) DebugMenu._data = new DebugMenuData();
            DebugMenu._data.consoleFunctions[command_] = Internal.DebugMenuConsoleFunction.Create<ARG1, RET>(command_, func_);
        }
        public virtual void AddConsoleCommand<ARG1, ARG2, RET>(string command_, Func<ARG1, ARG2, RET> func_)
        {
            if (DebugMenu._data == null) DebugMenu._data = new DebugMenuData();
            DebugMenu._data.consoleFunctions[command_] = Internal.DebugMenuConsoleFunction.Create<ARG1, ARG2, RET>(command_, func_);
        }
        public virtual void AddConsoleCommand<ARG1, ARG2, ARG3, RET>(string command_, Func<ARG1, ARG2, ARG3, RET> func_)
        {
            if(DebugMenu._data == null) DebugMenu._data = new DebugMenuData();
            DebugMenu._data.consoleFunctions[command_] = Internal.DebugMenuConsoleFunction.Create<ARG1, ARG2, ARG3, RET>(command_, func_);
        }
        public virtual void AddConsoleCommand<ARG1, ARG2, ARG3, ARG4, RET>(string command_, Func<ARG1, ARG2, ARG3, ARG4, RET> func_)
        {
            if (DebugMenu._data == null) DebugMenu._data = new DebugMenuData();
            DebugMenu._data.consoleFunctions[command_] = Internal.DebugMenuConsoleFunction.Create<ARG1, ARG2, ARG3, ARG4, RET>(command_, func_);
        }
        public virtual void AddConsoleCommand<ARG1, ARG2, ARG3, ARG4, ARG5, RET>(string command_, Func<ARG1, ARG2, ARG3, ARG4, ARG5, RET> func_)
        {
            if (DebugMenu._data == null) DebugMenu._data = new DebugMenuData();
            DebugMenu._data.consoleFunctions[command_] = Internal.DebugMenuConsoleFunction.Create<ARG1, ARG2, ARG3, ARG4, ARG5, RET>(command_, func_);
        }


        //	panel callbacks
        protected virtual void _Event_ToggleMenu()
        {
            // Closes everything when any panel is open; otherwise pushes the main panel onto the
            // empty stack.
            if (this._uiStack.Count > 0)
            {
                this._ClearPanels();
            }
            else
            {
                this._AddPanel<DebugMenu_Panel_Main>();
            }
        }
        protected virtual void _ClearPanels()
        {
            this._uiStack.Clear();
        }
        /// <summary>
        /// Being static, it can serve as a plain Action for button callbacks. It routes through
        /// instance, which must be set when it runs.
        /// </summary>
        protected static void _GotoPanel<T>() where T : DebugMenu_Panel_Base
        {
            DebugMenu.instance._GotoPanel(typeof(T));
        }
        protected virtual void _GotoPanel(System.Type type_)
        {
            // Clearing first means navigation replaces the whole stack with the single new panel.
            this._ClearPanels();
            this._AddPanel(type_);
        }
        protected void _AddPanel<T>() where T : DebugMenu_Panel_Base
        {
            this._AddPanel(typeof(T));
        }
        protected virtual void _AddPanel(System.Type type_)
        {
            // The layer is read now, and the panel built later gets this value.
            int layer = this.gameObject.layer;

            // Types that do not derive from DebugMenu_Panel_Base are ignored without error. The
            // stack receives a factory, not a built panel.
            if (typeof(DebugMenu_Panel_Base).IsAssignableFrom(type_))
            {
                this._uiStack.Add(() =>
                    {
                        var panel = new GameObject(type_.ToString()).AddComponent(type_) as DebugMenu_Panel_Base;
                        if (panel != null)
                        {
                            // Panels get the shared _data and callbacks that route their own
                            // navigation back through this menu.
                            panel.Initialize(this, DebugMenu._data);
                            panel.Event_AddPanel = this._AddPanel;
                            panel.Event_GotoPanel = this._GotoPanel;

                            // GetComponentsInChildren without includeInactive reaches only active
                            // children, so inactive ones keep their layer.
                            foreach (Transform trAny in panel.gameObject.GetComponentsInChildren<Transform>())
                            {
                                if (trAny != null && trAny.gameObject != null)
                                {
                                    trAny.gameObject.layer = layer;
                                }
                            }
                        }
                        // A null panel is returned to the stack as is.
                        return panel;
                    });
            }
        }

        /// <summary>
        /// Polls once per frame until the result reports done, then runs the callback once.
        /// </summary>
        private IEnumerator CompleteAsyncCoroutine(IAsynchronousResult res, System.Action callback)
        {
            while (!res.IsDone)
            {
                yield return null;
            }
            callback();
            yield break;
        }

        public void MoveToggle(Vector2 anchoredPosition, Vector2 pivot)
        {
            // The pivot is set before the position, so anchoredPosition places the new pivot
            // relative to the top-left anchor.
            this._toggleButton.rectTransform.pivot = pivot;
            this._toggleButton.rectTransform.anchoredPosition = anchoredPosition;
        }
    }
}
