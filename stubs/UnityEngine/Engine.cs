// The engine stand-in's own loop, not a Unity API: what Unity does around the scripts. It keeps the live objects,
// sends the messages in Unity's order, runs one frame per call (time, Start, Update, coroutines, LateUpdate,
// end-of-frame destroys, scene loads) and builds scenes through the builders the host registers by scene name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Component> toWake = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static int building;
        static int buildingAsset;
        static string sceneToLoad;
        static bool sceneAdditive;
        static AsyncOperation sceneLoading;

        /// <summary>The name of the scene loaded last.</summary>
        public static string Scene { get; private set; }

        /// <summary>Set once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The builder that makes in code the objects the named scene would hold.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            scenes[name] = builder;
        }

        /// <summary>Drops the scene's objects (not those kept with DontDestroyOnLoad), unless additive, and builds the named one.</summary>
        public static void LoadScene(string name, bool additive = false)
        {
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
            {
                foreach (var go in gameObjects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray())
                    DestroyNow(go);
                Scene = name;
                Time.levelLoadTime = Time.time;
            }
            Build(builder);
        }

        /// <summary>Runs the builder, then wakes what it made: Awake and OnEnable, as a scene load does.</summary>
        public static void Build(Action builder)
        {
            building++;
            try
            {
                builder();
            }
            finally
            {
                building--;
            }
            if (building == 0)
                WakeBuilt();
        }

        static void WakeBuilt()
        {
            var built = toWake.ToArray();
            toWake.Clear();
            foreach (var component in built)
                if (component && component.gameObject.activeInHierarchy)
                    Wake(component);
        }

        /// <summary>
        /// Builds an asset such as a prefab, found by Resources.Load under its path: its objects belong to no scene,
        /// get no messages, and Instantiate copies them.
        /// </summary>
        public static GameObject AddPrefab(string path, Action<GameObject> build)
        {
            buildingAsset++;
            try
            {
                var root = new GameObject(System.IO.Path.GetFileName(path));
                build(root);
                Resources.Add(path, root);
                return root;
            }
            finally
            {
                buildingAsset--;
            }
        }

        /// <summary>Makes an asset such as a style found by Resources.Load under its path, as a Resources folder would.</summary>
        public static void AddAsset(string path, Object asset)
        {
            asset.name = System.IO.Path.GetFileName(path);
            Resources.Add(path, asset);
        }

        internal static bool BuildingAsset
        {
            get { return buildingAsset > 0; }
        }

        /// <summary>One frame: time, input, Start, Update, coroutines, LateUpdate, OnGUI, end of frame.</summary>
        public static void Frame(float seconds = 1f / 60f)
        {
            Time.Advance(seconds);
            Input.NewFrame();
            Application.ClosePrompts();
            foreach (var behaviour in LiveBehaviours())
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Messages.Send(behaviour, "Start");
                }
            foreach (var behaviour in LiveBehaviours())
                if (behaviour.started && behaviour && behaviour.isActiveAndEnabled)
                    Messages.Send(behaviour, "Update");
            ResumeCoroutines(false);
            foreach (var behaviour in LiveBehaviours())
                if (behaviour.started && behaviour && behaviour.isActiveAndEnabled)
                    Messages.Send(behaviour, "LateUpdate");
            foreach (var behaviour in LiveBehaviours())
                if (behaviour.started && behaviour && behaviour.isActiveAndEnabled)
                    Messages.Send(behaviour, "OnGUI");
            ResumeCoroutines(true);
            foreach (var pending in toDestroy.Where(p => p.Value <= Time.time).ToArray())
            {
                toDestroy.Remove(pending);
                if (pending.Key)
                    DestroyNow(pending.Key);
            }
            if (sceneToLoad != null && sceneLoading.allowSceneActivation)
            {
                var name = sceneToLoad;
                var operation = sceneLoading;
                sceneToLoad = null;
                sceneLoading = null;
                LoadScene(name, sceneAdditive);
                operation.isDone = true;
            }
        }

        /// <summary>Sends OnApplicationQuit to every live script, as Unity does when the player quits.</summary>
        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
        }

        /// <summary>Sends a message such as OnApplicationPause or OnApplicationFocus to every live script.</summary>
        public static void SendToAll(string message, object value = null)
        {
            foreach (var behaviour in LiveBehaviours())
                if (behaviour.awoken)
                    Messages.Send(behaviour, message, value);
        }

        /// <summary>
        /// Starts from an empty world: no objects, scenes, coroutines or input, the clock at zero, the cameras and
        /// microphone and their permissions as the phone first has them, and no Facebook or ads session.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray())
                Forget(go);
            gameObjects.Clear();
            scenes.Clear();
            toWake.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            building = 0;
            sceneToLoad = null;
            sceneLoading = null;
            Scene = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            SystemInfo.supportsGyroscope = true;
            Resources.Reset();
            WebCamTexture.view = null;
            WebCamTexture.upsideDown = false;
            Microphone.Reset();
            Application.Reset();
            Facebook.Unity.FB.Reset();
            FuseSDK.Reset();
            AndroidJavaObject.deviceLocale = null;
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key, null);
        }

        /// <summary>Holds a key (or a mouse button, Mouse0 and on) down from the next frame, or lets it go.</summary>
        public static void HoldKey(KeyCode key, bool hold)
        {
            Input.Hold(key, hold);
        }

        /// <summary>Types text on the keyboard in the next frame; "\n" is Return.</summary>
        public static void Type(string text)
        {
            Input.Type(text);
        }

        /// <summary>Moves the mouse pointer to a point of the screen.</summary>
        public static void MoveMouse(Vector2 screenPosition)
        {
            Input.mousePosition = screenPosition;
        }

        /// <summary>Turns the mouse wheel in the next frame (positive away from the user, as Unity's axis).</summary>
        public static void ScrollMouse(float amount)
        {
            Input.Scroll(amount);
        }

        /// <summary>A click of a mouse button (0 left, 1 right, 2 middle) at a point of the screen, down next frame and up the frame after.</summary>
        public static void Click(Vector2 screenPosition, int button)
        {
            if (button == 0)
                Tap(screenPosition);
            else
            {
                Input.mousePosition = screenPosition;
                Input.Press(KeyCode.Mouse0 + button, null);
            }
        }

        /// <summary>The phone's rotation in space, as its gyroscope reports it.</summary>
        public static void SetGyroAttitude(Quaternion attitude)
        {
            Input.gyro.attitude = attitude;
        }

        /// <summary>Whether the phone has a gyroscope (it has one unless the host says otherwise).</summary>
        public static void SetGyroscope(bool present)
        {
            SystemInfo.supportsGyroscope = present;
        }

        /// <summary>What the phone's cameras see (null: nothing), and whether the phone is held upside down.</summary>
        public static void SetCameraView(Texture2D view, bool upsideDown = false)
        {
            WebCamTexture.view = view;
            WebCamTexture.upsideDown = upsideDown;
        }

        /// <summary>A sound the phone's microphone hears from now on, one value a sample at the recording's rate.</summary>
        public static void SoundToMicrophone(float[] samples)
        {
            Microphone.Hear(samples);
        }

        /// <summary>The device's locale as Java reports it (e.g. "fr" and "CA"); a null language reports none.</summary>
        public static void SetDeviceLocale(string language, string country)
        {
            AndroidJavaObject.deviceLocale = language == null ? null : new[] { language, country ?? "" };
        }

        /// <summary>The screen's pixels per inch.</summary>
        public static void SetScreenDpi(float dpi)
        {
            Screen.dpi = dpi;
        }

        /// <summary>
        /// A touch (and a left click) at a point of the screen, down next frame and up the frame after; taps made
        /// before the same frame are fingers down together.
        /// </summary>
        public static void Tap(Vector2 screenPosition)
        {
            Input.Press(KeyCode.Mouse0, screenPosition);
        }

        /// <summary>A finger put on the screen at a point and held there: it touches from the next frame until lifted.</summary>
        public static void TouchDown(Vector2 screenPosition)
        {
            Input.FingerDown(screenPosition);
        }

        /// <summary>Moves the held finger to a point of the screen.</summary>
        public static void TouchMove(Vector2 screenPosition)
        {
            Input.FingerMove(screenPosition);
        }

        /// <summary>Lifts the held finger: its touch ends next frame.</summary>
        public static void TouchUp()
        {
            Input.FingerUp();
        }

        internal static AsyncOperation RequestScene(string name, bool additive = false)
        {
            sceneToLoad = name;
            sceneAdditive = additive;
            sceneLoading = new AsyncOperation();
            return sceneLoading;
        }

        internal static bool IsLoadingScene
        {
            get { return sceneToLoad != null; }
        }

        internal static void Register(GameObject go)
        {
            go.wasActiveInHierarchy = true;
            gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            return gameObjects.Where(g => g).ToArray();
        }

        static MonoBehaviour[] LiveBehaviours()
        {
            return gameObjects.Where(g => g && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToArray();
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            var active = gameObjects.Where(g => g && g.activeInHierarchy);
            if (type == typeof(GameObject))
                return active.Cast<Object>().ToArray();
            return active.SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>().ToArray();
        }

        internal static void Added(Component component)
        {
            if (component.gameObject.isAsset)
                return;
            if (building > 0)
                toWake.Add(component);
            else if (component.gameObject.activeInHierarchy)
                Wake(component);
        }

        static void Wake(Component component)
        {
            if (component.awoken)
                return;
            component.awoken = true;
            Messages.Send(component, "Awake");
            if (component && component.gameObject.activeInHierarchy && (component as Behaviour)?.enabled == true)
                Messages.Send(component, "OnEnable");
        }

        /// <summary>Sends OnEnable or OnDisable where an object's activity in the hierarchy changed.</summary>
        internal static void RefreshActive(GameObject root)
        {
            if (root.isAsset)
                return;
            foreach (var t in root.transform.SelfAndDescendants().ToArray())
            {
                var go = t.gameObject;
                var now = go.activeInHierarchy;
                if (now == go.wasActiveInHierarchy)
                    continue;
                go.wasActiveInHierarchy = now;
                foreach (var component in go.components.ToArray())
                {
                    if (!now)
                    {
                        StopCoroutines(component);
                        if (component.awoken && (component as Behaviour)?.enabled == true)
                            Messages.Send(component, "OnDisable");
                    }
                    else if (!component.awoken)
                    {
                        if (building > 0)
                            toWake.Add(component);
                        else
                            Wake(component);
                    }
                    else if ((component as Behaviour)?.enabled == true)
                        Messages.Send(component, "OnEnable");
                }
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                var family = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToArray();
                foreach (var member in family)
                    foreach (var c in member.components.ToArray())
                        Disable(c);
                foreach (var member in family)
                    foreach (var c in member.components.ToArray())
                        if (c.awoken)
                            Messages.Send(c, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (var member in family)
                    Forget(member);
            }
            else if (component != null && !(component is Transform))
            {
                Disable(component);
                if (component.awoken)
                    Messages.Send(component, "OnDestroy");
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else if (component == null)
                obj.destroyed = true;
        }

        static void Disable(Component component)
        {
            StopCoroutines(component);
            if (component.awoken && component.gameObject.activeInHierarchy && (component as Behaviour)?.enabled == true)
                Messages.Send(component, "OnDisable");
        }

        static void Forget(GameObject go)
        {
            foreach (var c in go.components)
                c.destroyed = true;
            go.destroyed = true;
            gameObjects.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (var coroutine in coroutines.Where(c => c.owner == (object)owner).ToArray())
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.done)
                    continue;
                if (!coroutine.owner)
                {
                    coroutine.done = true;
                    continue;
                }
                var waitingFor = coroutine.waitingFor;
                bool ready;
                if (waitingFor is WaitForEndOfFrame)
                    ready = endOfFrame;
                else if (endOfFrame || Time.frameCount < coroutine.resumeFrame)
                    ready = false;
                else if (waitingFor is WaitForSeconds)
                    ready = Time.time >= coroutine.resumeAt;
                else if (waitingFor is Coroutine)
                    ready = ((Coroutine)waitingFor).done;
                else if (waitingFor is AsyncOperation)
                    ready = ((AsyncOperation)waitingFor).isDone;
                else
                    ready = true;
                if (ready)
                    Step(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs a coroutine to its next yield, into nested routines and back out of them.</summary>
        static void Step(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0)
            {
                var routine = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                var yielded = routine.Current;
                if (yielded is IEnumerator)
                {
                    coroutine.stack.Push((IEnumerator)yielded);
                    continue;
                }
                coroutine.waitingFor = yielded;
                coroutine.resumeFrame = Time.frameCount + 1;
                if (yielded is WaitForSeconds)
                    coroutine.resumeAt = Time.time + ((WaitForSeconds)yielded).seconds;
                return;
            }
            coroutine.done = true;
        }
    }
}
