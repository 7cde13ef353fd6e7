// Stand-in for the Unity engine (not Unity's code): time, input, the application, the log, saved
// preferences, resources, scene loading, web forms and the bridge to the Android side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 1f / 60;
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { Escape }

    /// <summary>Mouse button 0 and the back key, fed by the host one frame at a time.</summary>
    public static class Input
    {
        static bool held, wasHeld, backUp;

        internal static void Next(bool mouseHeld, bool backKeyUp)
        {
            wasHeld = held;
            held = mouseHeld;
            backUp = backKeyUp;
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKeyUp(KeyCode key) => key == KeyCode.Escape && backUp;
    }

    public enum RuntimePlatform { Android }

    public enum SystemLanguage { Arabic, English, Unknown }

    public static class Application
    {
        /// <summary>This is an Android build: the back key and the ads bridge depend on it.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => Engine.Language;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; }
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>Writes to the log file, not the screen.</summary>
    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
        public static void LogException(Exception e) => Engine.Log("Exception: " + e);
    }

    /// <summary>Kept in the file the host names, so the game's state lasts between runs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (Engine.PrefsFile != null && File.Exists(Engine.PrefsFile))
                    foreach (var line in File.ReadAllLines(Engine.PrefsFile).Where(l => l.Contains('\t')))
                        values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                return values;
            }
        }

        static void Save()
        {
            if (Engine.PrefsFile != null)
                File.WriteAllLines(Engine.PrefsFile, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : 0;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Game resources are the files under Resources/ beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => files[fieldName] = contents;
    }

    /// <summary>A Java object of the Android side: its calls go to the stand-in registered under the class name.</summary>
    public class AndroidJavaObject
    {
        internal object target;

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            var method = target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new MissingMethodException(target.GetType().Name, methodName);
            return (T)method.Invoke(target, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, object> registered = new Dictionary<string, object>();

        public AndroidJavaClass(string className)
        {
            if (!registered.TryGetValue(className, out target))
                throw new ArgumentException("No Java class " + className);
        }

        /// <summary>The host registers the stand-in for an Android class here.</summary>
        public static void Register(string className, object instance) => registered[className] = instance;

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T { target = target };

        /// <summary>What the Android side sends back reaches the object's method on a later frame.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message) =>
            Networking.Delivery.Later(() => GameObject.Find(objectName)?.SendMessage(methodName, message));
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Answers that come from outside (the network, the Android side) arrive on a later frame.</summary>
    internal static class Delivery
    {
        static readonly List<Action> waiting = new List<Action>();

        public static void Later(Action answer) => waiting.Add(answer);

        public static void Run()
        {
            var now = waiting.ToList();
            waiting.Clear();
            foreach (var answer in now)
            {
                try { answer(); }
                catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Swaps at the end of the frame; an unknown name fails with a message naming it.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.CheckScene(sceneName);
            Engine.pendingScene = sceneName;
        }
    }
}
