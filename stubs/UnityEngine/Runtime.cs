// Stand-in for the Unity engine's runtime services: Time, Screen, Application, Debug, PlayerPrefs
// (kept in a file in the data folder), JsonUtility, Resources, Input, the inspector attributes and
// the Android bridge, whose activity prints and records each call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        internal static void Reset() { timeScale = 1; deltaTime = time = 0; }
        internal static void Advance()
        {
            // deltaTime is always the fixed step times timeScale, never measured frame time as in
            // Unity, and realtimeSinceStartup likewise advances by the fixed step rather than by
            // the wall clock.
            deltaTime = fixedDeltaTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += fixedDeltaTime;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static NetworkReachability internetReachability { get; internal set; }
        public static int targetFrameRate = -1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
    }

    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, JsonElement> values;

        internal static void Open(string path)
        {
            file = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            // The whole dictionary is rewritten to disk on every Set, whereas Unity saves
            // PlayerPrefs only on PlayerPrefs.Save or when the application quits.
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json writes public fields and public readable properties, but not private
        /// fields marked SerializeField, whereas Unity's JsonUtility serializes fields only,
        /// including SerializeField private ones.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.resources.TryGetValue(path, out var o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public enum KeyCode { Escape, UpArrow, RightArrow, LeftArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public TouchPhase phase; }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && touches.Length > 0; }
        internal static void Reset() { held.Clear(); down.Clear(); touches = new Touch[0]; }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class AndroidJavaObject : IDisposable
    {
        // No native reference is held here, so there is nothing to release.
        public void Dispose() { }

        public void Call(string methodName, params object[] args)
        {
            string call = string.Join(" ", new[] { methodName }.Concat(args.Select(a => a + "")));
            Debug.Log("dev:activity " + call);
            Host.activityCalls.Add(call);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject currentActivity = new AndroidJavaObject();
        public AndroidJavaClass(string className) { }
        /// <summary>
        /// fieldName is ignored, so every field name yields the same shared activity object, unlike
        /// Unity, which reads the named static Java field.
        /// </summary>
        public T GetStatic<T>(string fieldName) { return (T)(object)currentActivity; }
    }
}
