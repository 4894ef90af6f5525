// The engine stand-in's own frame loop for the host and tests (NOT a Unity API): scenes, prefabs, time, input, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal sealed record PendingInvoke(MonoBehaviour Target, string Method, float Due);

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool assetMode;
        internal static string dataFolder = DefaultDataFolder();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabAssets = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static int building;
        static float fixedAccumulator;
        static string pendingScene;

        public static string ResourcesFolder { get; set; } = DefaultResourcesFolder();
        public static string CurrentScene { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static bool EchoLogs { get; set; } = true;
        public static event Action<LogType, string> Logged;

        static string DefaultDataFolder() => Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data");
        static string DefaultResourcesFolder() => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Reset(string dataFolder = null)
        {
            foreach (GameObject go in objects.Concat(prefabAssets.Values).ToArray()) MarkDestroyed(go);
            objects.Clear();
            scenes.Clear();
            prefabBuilders.Clear();
            prefabAssets.Clear();
            resources.Clear();
            pendingDestroy.Clear();
            pendingAwake.Clear();
            invokes.Clear();
            coroutines.Clear();
            Input.Clear();
            building = 0;
            assetMode = false;
            pendingScene = null;
            CurrentScene = null;
            QuitRequested = false;
            OpenedUrls.Clear();
            Logged = null;
            ResourcesFolder = DefaultResourcesFolder();
            EngineLoop.dataFolder = dataFolder != null ? Path.GetFullPath(dataFolder) : DefaultDataFolder();
            PlayerPrefs.Reload();
            RestState.Reset();
            Time.time = Time.frameDelta = fixedAccumulator = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;

        public static GameObject Prefab(string path)
        {
            if (prefabAssets.TryGetValue(path, out GameObject asset)) return asset;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
            bool wasAsset = assetMode;
            assetMode = true;
            try
            {
                asset = build();
            }
            finally
            {
                assetMode = wasAsset;
            }
            asset.prefabBuilder = build;
            return prefabAssets[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            if (resources.TryGetValue(path, out Object o)) return o;
            GameObject prefab = Prefab(path);
            if (prefab != null) return prefab;
            string basePath = Path.Combine(ResourcesFolder, path);
            foreach (string ext in new[] { ".txt", ".xml", ".json", ".bytes", ".csv", ".png", ".jpg", ".jpeg" })
            {
                string file = basePath + ext;
                if (!File.Exists(file)) continue;
                byte[] data = File.ReadAllBytes(file);
                Object asset;
                if (ext.StartsWith(".p") || ext.StartsWith(".j"))
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(data);
                    asset = tex;
                }
                else
                {
                    asset = new TextAsset(data);
                }
                asset.name = Path.GetFileName(path);
                return resources[path] = asset;
            }
            return null;
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // Called directly, the load happens at once: roots without keepOnLoad are destroyed
            // with OnDestroy sent, then the scene is built, whereas Unity's SceneManager.LoadScene
            // completes on the next frame.
            foreach (GameObject go in objects.Where(g => g.transform.parent is null && !g.keepOnLoad).ToArray()) DestroyNow(go);
            CurrentScene = name;
            Build(build);
        }

        internal static void RequestScene(string name)
        {
            if (scenes.ContainsKey(name)) pendingScene = name;
            else LoadScene(name);
        }

        public static void Step(float dt = 1f / 60f)
        {
            Input.Apply();
            Time.frameCount++;
            // Frame time is the given dt scaled by timeScale, not measured: the default Step
            // advances Time.time by 1/60 s, or by 1/120 s with timeScale 0.5, while Unity measures
            // real elapsed time.
            Time.frameDelta = dt * Time.timeScale;
            Time.time += Time.frameDelta;
            SendStart();
            fixedAccumulator += Time.frameDelta;
            // No catch-up cap applies: Step(1f) with the default 0.02 fixed step runs 50
            // FixedUpdates, where Unity limits a frame's catch-up by Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Send("FixedUpdate");
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            Send("Update");
            foreach (PendingInvoke inv in invokes.Where(i => i.Due <= Time.time).ToArray())
            {
                if (!invokes.Remove(inv) || inv.Target == null) continue;
                if (FindMethod(inv.Target.GetType(), inv.Method, 0) == null) Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called.");
                else Call(inv.Target, inv.Method, null, false);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.Ready) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = (int)Math.Round(seconds / dt);
            for (int i = 0; i < frames; i++) Step(dt);
        }

        public static void SetKey(KeyCode key, bool down) => Input.pending.Add((key, down));

        /// <summary>The application gains or loses focus: active behaviours get OnApplicationFocus.</summary>
        public static void SetFocus(bool focused)
        {
            foreach (Component c in Receivers()) Call(c, "OnApplicationFocus", focused, true);
        }

        static void SendStart()
        {
            foreach (Component c in Receivers())
            {
                if (c.started) continue;
                c.started = true;
                Call(c, "Start", null, false);
            }
        }

        static void Send(string message)
        {
            foreach (Component c in Receivers()) if (c.started) Call(c, message, null, false);
        }

        // The awoken, enabled components of active objects, each checked just before it is handed out,
        // so one that an earlier call destroyed or disabled is skipped.
        static IEnumerable<Component> Receivers()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && c.awoken && go.activeInHierarchy && !(c is Behaviour b && !b.enabled)) yield return c;
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            if (methodCache.TryGetValue((type, name, maxParams), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= maxParams);
            }
            return methodCache[(type, name, maxParams)] = found;
        }

        internal static void Call(Component c, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, hasArg ? 1 : 0);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c.owner.activeInHierarchy) Awake(c);
        }

        static void Awake(Component c)
        {
            if (c.awoken || c.owner.isAsset) return;
            if (building > 0)
            {
                pendingAwake.Add(c);
                return;
            }
            c.awoken = true;
            Call(c, "Awake", null, false);
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.GetComponentsInChildren<Component>()) Awake(c);
            }
            else
            {
                StopCoroutines(co => !co.owner.gameObject.activeInHierarchy);
            }
        }

        static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building > 0) return;
            while (pendingAwake.Count > 0)
            {
                Component[] batch = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (Component c in batch) if (!c.destroyed && c.owner.activeInHierarchy) Awake(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.Where(c => match(c))) co.done = true;
        }

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            // The clone's component is looked up by type with GetComponent, so on an object
            // holding two components of that type it may not be the copy of the one passed in,
            // unlike Unity, which returns the matching copy.
            if (original is Component comp) return ((GameObject)Instantiate(comp.gameObject, placed, position, rotation))?.GetComponent(comp.GetType());
            if (original is not GameObject prefab) return CloneAsset(original);
            // Cloning reruns the registered prefab builder instead of copying the original, so
            // changes made to it after it was built don't carry over; a GameObject not built from
            // a registered prefab logs an error and gives null, whereas Unity copies any
            // GameObject as it currently is.
            Func<GameObject> build = prefab.prefabBuilder;
            if (build == null)
            {
                Debug.LogError("Instantiate: '" + prefab.name + "' has no registered prefab builder.");
                return null;
            }
            GameObject clone = null;
            bool wasAsset = assetMode;
            assetMode = false;
            try
            {
                Build(() =>
                {
                    clone = build();
                    clone.prefabBuilder = build;
                    clone.name = prefab.name + "(Clone)";
                    if (placed)
                    {
                        clone.transform.position = position;
                        clone.transform.rotation = rotation;
                    }
                });
            }
            finally
            {
                assetMode = wasAsset;
            }
            return clone;
        }

        static Object CloneAsset(Object original)
        {
            // MemberwiseClone copies fields one level deep, so fields holding arrays or other
            // objects still point to the original's, whereas Unity's Instantiate copies an
            // object's serialized data.
            var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || obj.destroyPending) return;
            obj.destroyPending = true;
            pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) SendDestroy(c);
                MarkDestroyed(go);
                go.transform.Detach();
                objects.Remove(go);
                StopCoroutines(co => co.owner.owner == go);
            }
            else if (obj is Component c)
            {
                // A Transform is skipped silently, whereas Unity logs an error and points to
                // destroying the game object instead.
                if (c is Transform) return;
                SendDestroy(c);
                c.destroyed = true;
                c.owner.components.Remove(c);
                StopCoroutines(co => co.owner == c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void SendDestroy(Component c)
        {
            if (c.awoken) Call(c, "OnDestroy", null, false);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static void Log(LogType type, object message)
        {
            string text = message is Exception e ? e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace : message?.ToString() ?? "Null";
            if (EchoLogs) Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            Logged?.Invoke(type, text);
        }
    }
}
