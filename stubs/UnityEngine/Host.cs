// Stand-in for the Unity engine's host side: the frame loop, scene loading, Resources, Input,
// the data folder, the screen and the Android activity, driven by the program or test that runs
// the game's scripts. Script messages are called by reflection as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Component> toStart = new List<Component>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static List<(string name, int index, Action build)> scenes = new List<(string, int, Action)>();
        internal static bool buildingPrefab, loading;
        internal static int frameCount;
        internal static string pendingScene;
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The Android activity's calls, each as "method arg1 arg2".</summary>
        public static readonly List<string> activityCalls = new List<string>();

        /// <summary>Starts an empty world whose data folder (persistentDataPath, PlayerPrefs) is dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (var g in objects.ToList()) DestroyNow(g);
            objects.Clear(); toDestroy.Clear(); toStart.Clear(); invokes.Clear(); coroutines.Clear();
            resources.Clear(); scenes.Clear(); activityCalls.Clear();
            pendingScene = null;
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerPrefs.Open(Path.Combine(dataPath, "PlayerPrefs.json"));
            Time.Reset();
            Input.Reset();
            SetScreen(1920, 1080);
            SceneManagement.SceneManager.Reset();
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetReachability(NetworkReachability reachability) { Application.internetReachability = reachability; }

        /// <summary>A scene is the code that makes its objects.</summary>
        public static void AddScene(string name, int buildIndex, Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, buildIndex, build));
        }
        public static void AddResource(string path, Object asset) { resources[path] = asset; }

        /// <summary>Builds a prefab: the objects made in build belong to no scene and never run.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            buildingPrefab = true;
            try { return build(); } finally { buildingPrefab = false; }
        }

        public static void Press(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }
        public static void Release(KeyCode key) { Input.held.Remove(key); }
        /// <summary>One finger on the screen, which is also mouse button 0; phase null lifts it.</summary>
        public static void Touch(Vector3 position, TouchPhase? phase)
        {
            Input.mousePosition = position;
            Input.touches = phase == null ? new Touch[0] : new[] { new Touch { position = position, phase = phase.Value } };
        }

        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / Time.fixedDeltaTime)); }
        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }

        public static void Frame()
        {
            frameCount++;
            Time.Advance();
            RunStarts();
            if (pendingScene != null) { SceneManagement.SceneManager.Apply(); RunStarts(); }
            // FixedUpdate and the rigidbody step run exactly once each frame, using
            // Time.deltaTime; Unity runs them zero or more times a frame at the fixed timestep.
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                foreach (var rb in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>().ToList())
                    rb.Integrate(Time.deltaTime);
            }
            Broadcast("Update");
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                Call(i.owner, Method(i.owner.GetType(), i.method, false), null);
            }
            foreach (var c in coroutines.Where(c => c.frame < frameCount && !(c.waitFor is WaitForEndOfFrame) && c.resumeAt <= Time.time).ToList()) Step(c);
            Broadcast("LateUpdate");
            foreach (var c in coroutines.Where(c => c.waitFor is WaitForEndOfFrame).ToList()) Step(c);
            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            Input.down.Clear();
        }

        static void RunStarts()
        {
            foreach (var c in toStart.ToList())
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy || c is Behaviour b && !b.enabled) continue;
                toStart.Remove(c);
                c.started = true;
                Message(c, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (var c in Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                if (c.started && c.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Message(c, message);
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.prefab); }

        internal static MethodInfo Method(Type type, string name, bool withArgument)
        {
            if (methods.TryGetValue((type, name, withArgument), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= (withArgument ? 1 : 0));
            return methods[(type, name, withArgument)] = m;
        }

        internal static void Message(Component c, string name) { Call(c, Method(c.GetType(), name, false), null); }

        // As in Unity, an exception in a script is logged and the frame goes on.
        internal static void Call(Component c, MethodInfo m, object[] args)
        {
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            Message(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed) Message(c, "OnEnable");
            if (!c.started) toStart.Add(c);
        }

        internal static void Activate(GameObject g, bool on)
        {
            foreach (var c in g.components.ToList())
            {
                if (on && !c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabled && c.awoken) Message(c, on ? "OnEnable" : "OnDisable");
                if (!on) coroutines.RemoveAll(r => r.owner == c);
            }
            foreach (var t in g.transform.children.ToList())
                if (t.gameObject.active) Activate(t.gameObject, on);
        }

        internal static void Step(Coroutine c)
        {
            if (!coroutines.Contains(c)) return;
            c.frame = frameCount;
            bool more;
            try { more = c.owner && c.owner.gameObject.activeInHierarchy && c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            c.waitFor = c.routine.Current;
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame waits just one
            // frame. As a result, a yielded nested routine, coroutine or WaitUntil does not hold
            // the coroutine back the way it does in Unity.
            c.resumeAt = c.waitFor is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (var t in g.transform.children.ToList()) DestroyNow(t.gameObject);
                bool active = g.activeInHierarchy;
                foreach (var c in g.components.ToList()) Remove(c, active);
                g.transform.SetParent(null, false);
                objects.Remove(g);
            }
            else if (o is Component c && !(o is Transform))
            {
                Remove(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        static void Remove(Component c, bool active)
        {
            if (active && c is Behaviour b && b.enabled && c.awoken) Message(c, "OnDisable");
            if (c.awoken) Message(c, "OnDestroy");
            c.destroyed = true;
            coroutines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        // Instantiate: copies the hierarchy, then the serialized fields, pointing references
        // inside the copy at the copies; then the copy wakes.
        internal static GameObject Clone(GameObject original, Transform parent, bool worldStays, bool keepPlace)
        {
            var map = new Dictionary<object, object>();
            bool wasLoading = loading, wasPrefab = buildingPrefab;
            loading = true;
            GameObject copy;
            try
            {
                buildingPrefab = false;
                copy = CloneTree(original, map);
                foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
            }
            finally { loading = wasLoading; buildingPrefab = wasPrefab; }
            copy.name = original.name + "(Clone)";
            if (keepPlace) { copy.transform.position = original.transform.position; copy.transform.rotation = original.transform.rotation; }
            if (parent != null) copy.transform.SetParent(parent, worldStays);
            if (!loading && copy.activeInHierarchy) Activate(copy, true);
            return copy;
        }

        static GameObject CloneTree(GameObject g, Dictionary<object, object> map)
        {
            var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer, active = g.active };
            map[g] = copy;
            map[g.transform] = copy.transform;
            foreach (var c in g.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (var child in g.transform.children) CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Host).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || !Serialized(f.FieldType)) continue;
                    // Readonly fields are copied here as well, whereas Unity serializes no
                    // readonly field.
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serialized(Type t)
        {
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is IList list)
            {
                var copy = v is System.Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType());
                for (int i = 0; i < list.Count; i++)
                    if (v is System.Array) copy[i] = CopyValue(list[i], map); else copy.Add(CopyValue(list[i], map));
                return copy;
            }
            var obj = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
