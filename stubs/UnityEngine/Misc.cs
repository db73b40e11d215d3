// Stand-in for the Unity engine (see README): logging, application, player prefs, the input device (whose state the host sets),
// resources the host registers, scene loading, inspector attributes and events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's logging, application, player prefs, input, resources, scene loading and
    /// event classes with in-process state. The host sets keys, buttons and axes in Input,
    /// registers assets with Resources.Register and scene builders with SceneManager.Register, and
    /// scripts read them back through Unity-shaped calls. GetKeyDown and GetKeyUp compare the held
    /// set against the copy taken at EndFrame.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.Error.WriteLine("[error] " + message);
        /// <summary>
        /// Empty in this stub, so nothing is drawn, unlike Unity, which draws the line in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class Application
    {
        /// <summary>
        /// Always true here, unlike Unity, where it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static bool quitRequested { get; private set; }
        /// <summary>
        /// Only sets quitRequested here, while Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>A dictionary kept for the process.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the process, and Save does nothing, unlike
        /// Unity, which keeps prefs between runs.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        public static void Save() { }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
    }

    /// <summary>The input device is the host's: it sets keys, buttons and axes, and the scripts read them.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), heldLastFrame = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static string[] joystickNames = new string[0];

        public static void SetKey(KeyCode key, bool down) => Set("key:" + key, down);
        public static void SetButton(string name, bool down) => Set("button:" + name, down);
        public static void SetAxis(string name, float value) => axes[name] = value;
        static void Set(string id, bool down) { if (down) held.Add(id); else held.Remove(id); }

        public static bool GetKey(KeyCode key) => held.Contains("key:" + key);
        public static bool GetKeyDown(KeyCode key) => Down("key:" + key);
        public static bool GetKeyUp(KeyCode key) => Up("key:" + key);
        public static bool GetButton(string name) => held.Contains("button:" + name);
        public static bool GetButtonDown(string name) => Down("button:" + name);
        public static bool GetButtonUp(string name) => Up("button:" + name);
        /// <summary>
        /// An axis that was never set reads 0 here and no smoothing is applied, unlike Unity, which
        /// throws for an axis that is not set up and may smooth GetAxis but not GetAxisRaw.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => held.Any(h => !heldLastFrame.Contains(h));
        public static Vector3 mousePosition { get; set; }
        public static string[] GetJoystickNames() => joystickNames;

        static bool Down(string id) => held.Contains(id) && !heldLastFrame.Contains(id);
        static bool Up(string id) => !held.Contains(id) && heldLastFrame.Contains(id);
        internal static void EndFrame() { heldLastFrame.Clear(); heldLastFrame.UnionWith(held); }
        internal static void ResetAll() { held.Clear(); heldLastFrame.Clear(); axes.Clear(); joystickNames = new string[0]; }
    }

    /// <summary>Answers what the host registered under a folder name.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();
        public static void Register(string path, params Object[] objects)
        {
            if (!folders.TryGetValue(path, out var list)) folders[path] = list = new List<Object>();
            list.AddRange(objects);
        }
        public static Object[] LoadAll(string path) => folders.TryGetValue(path, out var l) ? l.ToArray() : new Object[0];
        public static Object[] LoadAll(string path, Type type) => LoadAll(path).Where(type.IsInstanceOfType).ToArray();
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path).OfType<T>().ToArray();
    }

    /// <summary>A text asset (MoonSharp, the Dialogue System's Lua, looks for its scripts among them through Resources).</summary>
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>
    /// These attribute constructors discard their arguments, unlike Unity's, which keep them in
    /// public fields such as min, max and header.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class SelectionBaseAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
    }

    /// <summary>Scenes are built in code by the host, which registers a builder under each scene's name.</summary>
    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        static Scene active;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void Register(string name, Action builder)
        {
            builders.RemoveAll(b => b.Key == name);
            builders.Add(new KeyValuePair<string, Action>(name, builder));
        }
        public static int sceneCountInBuildSettings => builders.Count;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        /// <summary>
        /// The mode is ignored, so Additive loads like Single, unlike Unity, which adds the scene
        /// to those already loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(builders[sceneBuildIndex].Key);

        internal static Action Builder(string name)
        {
            foreach (var b in builders) if (b.Key == name) return b.Value;
            throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }
        internal static void SetActive(string name) => active = new Scene { name = name, buildIndex = builders.FindIndex(b => b.Key == name) };
        internal static void ResetActive() => active = default;
        internal static void Loaded(string name) => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void RemoveListener(UnityAction call) => calls -= call;
        public void RemoveAllListeners() => calls = null;
        public void Invoke() => calls?.Invoke();
    }
}
