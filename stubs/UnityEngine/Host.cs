// Stand-in for the Unity engine's player loop: Host is the one API that Unity does not have. The start
// program and the tests call it to run frames with simulated time, to press and release the pointer,
// and to register what a scene or a prefab would hold. Also Time, Input, SceneManager.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static int buildingAsset;
        internal static Scene activeScene = new Scene("");
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static int deferring;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoked> invokes = new List<Invoked>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static string pendingScene;
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static Vector3 pointer;
        static bool pointerHeld, pointerDownQueued, pointerUpQueued;
        internal static bool mouseDown, mouseHeld, mouseUp;
        internal static Vector3 mousePosition;

        internal sealed class Invoked
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal float time;
            internal readonly float repeat;
            internal Invoked(MonoBehaviour owner, string method, float time, float repeat)
            {
                this.owner = owner; this.method = method; this.time = time; this.repeat = repeat;
            }
        }

        /// <summary>Assets (prefabs, ScriptableObjects, clips ...) that Resources.Load finds by path.</summary>
        public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }
        internal static IEnumerable<KeyValuePair<string, Object>> Assets { get { return assets; } }

        /// <summary>Builds a prefab: the GameObjects created by build are assets, not in the scene.</summary>
        public static GameObject Prefab(string path, Func<GameObject> build)
        {
            buildingAsset++;
            GameObject go;
            try { go = build(); }
            finally { buildingAsset--; }
            if (path != null) RegisterAsset(path, go);
            return go;
        }

        /// <summary>Creates objects as a scene file would: Awake and OnEnable run once all fields are set.</summary>
        public static void Build(Action build)
        {
            deferring++;
            try { build(); }
            finally { deferring--; }
            if (deferring == 0) FlushAwake();
        }

        static void FlushAwake()
        {
            while (pendingAwake.Count > 0)
            {
                Component[] list = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Component c in list) Wake(c);
            }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => g.live).ToList(); }
        internal static IEnumerable<Component> LiveComponents()
        {
            return objects.Where(g => g.live).SelectMany(g => g.components).Where(c => !c.destroyed).ToList();
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (deferring > 0) pendingAwake.Add(c);
            else Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, "Awake");
                if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            }
            if (!(c is Behaviour b) || b.enabled) Messages.Send(c, "OnEnable");
        }

        internal static void Activate(GameObject root)
        {
            if (buildingAsset > 0) return;
            List<Component> list = new List<Component>();
            Walk(root.transform, t => { t.gameObject.isAsset = false; t.gameObject.sceneName = activeScene.name; list.AddRange(t.gameObject.components); });
            if (deferring > 0) pendingAwake.AddRange(list);
            else foreach (Component c in list) Wake(c);
        }

        static void Walk(Transform t, Action<Transform> action)
        {
            action(t);
            foreach (Transform child in t.children.ToList()) Walk(child, action);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            List<Component> list = new List<Component>();
            // The object itself and the descendants that follow its state (not those inactive themselves).
            void Collect(Transform t) { if (t.gameObject != go && !t.gameObject.activeSelf) return; list.AddRange(t.gameObject.components); foreach (Transform child in t.children.ToList()) Collect(child); }
            Collect(go.transform);
            if (active)
            {
                if (deferring > 0) pendingAwake.AddRange(list);
                else foreach (Component c in list) Wake(c);
                return;
            }
            foreach (Component c in list)
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.awoken && !c.destroyed && (!(c is Behaviour b) || b.enabled)) Messages.Send(c, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) { destroyQueue.Add((obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                List<Transform> all = new List<Transform>();
                Walk(go.transform, all.Add);
                foreach (Transform t in all)
                    foreach (Component c in t.gameObject.components.ToList()) Remove(c, active && t.gameObject.activeInHierarchy);
                foreach (Transform t in all) t.gameObject.destroyed = true;
                go.transform.SetParentRaw(null);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Remove(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Remove(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (active && c.awoken && (!(c is Behaviour b) || b.enabled)) Messages.Send(c, "OnDisable");
            if (c.awoken) Messages.Send(c, "OnDestroy");
            invokes.RemoveAll(i => i.owner == c);
            c.destroyed = true;
        }

        /// <summary>Starts the program at its first scene.</summary>
        public static void Start(string firstScene)
        {
            pendingScene = firstScene;
            SwitchScene();
        }

        /// <summary>Runs one frame of dt seconds of real time (scaled by Time.timeScale for game time).</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;

            mouseDown = pointerDownQueued;
            mouseUp = pointerUpQueued;
            pointerDownQueued = pointerUpQueued = false;
            mouseHeld = pointerHeld || mouseUp;
            mousePosition = pointer;

            foreach (Component c in LiveComponents())
            {
                if (!(c is Behaviour b) || c.destroyed || !b.enabled || !c.awoken || !c.gameObject.activeInHierarchy) continue;
                // Start and Update go out component by component, so one component can get its
                // Update before another gets its first Start in the same frame, while Unity calls
                // every pending Start before any Update.
                if (b is MonoBehaviour mb && !mb.started)
                {
                    mb.started = true;
                    Messages.Send(mb, "Start");
                    if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                }
                Messages.Send(b, "Update");
            }

            foreach (Invoked i in invokes.Where(i => Time.time >= i.time).OrderBy(i => i.time).ToList())
            {
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                if (!i.owner.destroyed) Messages.Send(i.owner, i.method);
            }

            RunCoroutines(false);
            // Trigger messages go out after Update, Invoke and the first coroutine pass, while
            // Unity handles triggers in its physics step, ahead of Update.
            Physics2D.SendTriggers();
            foreach (Component c in LiveComponents())
                if (c is MonoBehaviour mb && mb.started && mb.enabled && c.gameObject.activeInHierarchy) Messages.Send(mb, "LateUpdate");

            foreach (AsyncOperation op in loads.ToList())
            {
                // Progress climbs by 0.3 a frame whatever the scene: 0.3, then 0.6, then 0.9 on
                // the third Step, which completes the load and switches the scene at the end of
                // that same Step, while Unity's progress follows the real loading.
                op.progressValue = Mathf.Min(0.9f, op.progressValue + 0.3f);
                if (op.progressValue >= 0.9f && op.allowSceneActivation)
                {
                    op.progressValue = 1f;
                    loads.Remove(op);
                    pendingScene = op.sceneName;
                    op.done = true;
                }
            }

            RunCoroutines(true);
            foreach ((Object obj, float time) d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null) SwitchScene();
            mouseDown = mouseUp = false;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine c in coroutines.ToList())
                if (c.Ready(endOfFrame) && !c.owner.destroyed) c.Advance();
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs frames of 1/60 s until the given seconds of real time have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds * 60f));
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Press(Vector2 screenPosition)
        {
            pointer = screenPosition;
            pointerHeld = true;
            pointerDownQueued = true;
        }
        public static void MovePointer(Vector2 screenPosition) { pointer = screenPosition; }
        public static void Release()
        {
            pointerHeld = false;
            pointerUpQueued = true;
        }

        /// <summary>Where an object's collider (or its position) is on the screen: seen by the frontmost
        /// camera whose view holds it, else by the first camera.</summary>
        public static Vector2 ScreenPointOf(GameObject go)
        {
            Collider2D col = go.GetComponent<Collider2D>();
            Vector3 world = col != null ? col.bounds.center : go.transform.position;
            Camera[] cameras = Camera.allCameras;
            Camera cam = cameras.LastOrDefault(c => Mathf.Abs(world.x - c.transform.position.x) <= c.orthographicSize * c.aspect
                && Mathf.Abs(world.y - c.transform.position.y) <= c.orthographicSize) ?? cameras[0];
            return cam.WorldToScreenPoint(world);
        }

        /// <summary>Presses and releases the pointer on an object, one frame apart.</summary>
        public static void Tap(GameObject go)
        {
            Press(ScreenPointOf(go));
            Step();
            Release();
            Step();
        }

        public static GameObject Find(string name) { return GameObject.Find(name); }

        internal static void RequestScene(string name) { pendingScene = name; }
        internal static void RequestSceneAsync(AsyncOperation op) { loads.Add(op); }

        static void SwitchScene()
        {
            string name = pendingScene;
            pendingScene = null;
            loads.Clear();
            foreach (GameObject go in objects.Where(g => g.live && g.transform.parent == null && !g.dontDestroy).ToList())
                DestroyNow(go);
            Scene previous = activeScene;
            activeScene = new Scene(name);
            deferring++;
            // sceneLoaded listeners run before the Awake and OnEnable of objects built during the
            // load, which FlushAwake sends afterwards, while Unity sends those first and
            // sceneLoaded after them.
            try { SceneManager.RaiseLoaded(activeScene); }
            finally { deferring--; }
            FlushAwake();
        }

        /// <summary>Forgets every object, asset, timer and saved value, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            pendingAwake.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            loads.Clear();
            assets.Clear();
            Resources.ClearCache();
            pendingScene = null;
            activeScene = new Scene("");
            Time.timeScale = 1f;
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0f;
            pointerHeld = pointerDownQueued = pointerUpQueued = false;
            PlayerPrefs.Reload();
            SceneManager.ClearListeners();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.mousePosition; } }
        /// <summary>
        /// Only button 0 responds, driven by Host.Press and Release, and every other button always
        /// reads false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && Host.mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Host.mouseUp; }
        /// <summary>
        /// No touch ever exists here, since touchCount is always 0 and touchSupported is false, so
        /// GetTouch throws for every index.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static bool touchSupported { get { return false; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        /// <summary>
        /// Keys and the accelerometer never report input.
        /// </summary>
        public static bool GetKeyDown(string name) { return false; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool done;
        internal string sceneName;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get { return progressValue; } }
        public bool isDone { get { return done; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// Every load reports LoadSceneMode.Single.
        /// </summary>
        internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
        internal static void ClearListeners() { sceneLoaded = null; }
        public static Scene GetActiveScene() { return Host.activeScene; }
        public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The mode is ignored, so an Additive load still destroys the current scene's root objects
        /// in SwitchScene, as a Single load does.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Host.RequestSceneAsync(op);
            return op;
        }
    }
}
