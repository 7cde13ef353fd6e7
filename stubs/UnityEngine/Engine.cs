// Stand-in for the Unity engine (not Unity's code): the world, the frame loop, coroutines and scenes.
// The host drives it: it registers scenes, loads the first one and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading, endOfFrame;
        internal static string pendingScene;
        static StreamWriter log;

        /// <summary>Settings the host passes in: the saved-game file, the log file, the system language.</summary>
        public static string PrefsFile { get; set; }
        public static string LogFile { get; set; }
        public static SystemLanguage Language { get; set; } = SystemLanguage.English;

        public static string SceneName { get; private set; }
        public static int ScenesLoaded { get; private set; }
        public static bool QuitRequested { get; internal set; }

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads a scene at once; scripts do it at the end of a frame through SceneManager.</summary>
        public static void LoadScene(string name)
        {
            CheckScene(name);
            var build = scenes[name];
            foreach (var root in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
                DestroyNow(root);
            SceneName = name;
            ScenesLoaded++;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList())
                Awaken(root);
        }

        internal static void CheckScene(string name)
        {
            if (!scenes.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' is not registered; known scenes: " + string.Join(", ", scenes.Keys));
        }

        /// <summary>A prefab: an object outside the scene that scripts copy with Instantiate.</summary>
        public static GameObject NewPrefab(string name, bool ui = false) => new GameObject(name, false, ui);

        /// <summary>Objects in the scene, in creation order, inactive ones included.</summary>
        public static IReadOnlyList<GameObject> Objects => objects.Where(o => o).ToList();

        /// <summary>One frame of 1/60 s: input, scripts, coroutines, tweens, animation, physics, end of frame.</summary>
        public static void Step(bool mouseHeld, bool backKeyUp)
        {
            Time.frameCount++;
            Time.time = Time.frameCount * Time.deltaTime;
            Input.Next(mouseHeld, backKeyUp);
            Networking.Delivery.Run();
            // Scripts created by a Start start in the same frame.
            for (List<MonoBehaviour> fresh; (fresh = Behaviours().Where(b => !b.started && b.isActiveAndEnabled).ToList()).Count > 0;)
                foreach (var b in fresh)
                {
                    b.started = true;
                    if (Invoke(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, null);
                }
            Run("Update");
            RunCoroutines(false);
            DG.Tweening.Core.TweenManager.Update();
            foreach (var animator in Active().SelectMany(g => g.components.OfType<Animator>()).ToList())
            {
                try { animator.Advance(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            // FixedUpdate and the physics step run once per frame, after Update, the tweens and
            // the animators. In Unity they run before Update, on a fixed timestep of their own,
            // and can run zero or several times in one frame.
            Run("FixedUpdate");
            Physics.Step();
            Run("LateUpdate");
            endOfFrame = true;
            RunCoroutines(true);
            endOfFrame = false;
            foreach (var obj in pendingDestroy.ToList())
                DestroyNow(obj);
            pendingDestroy.Clear();
            if (pendingScene != null)
            {
                var next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
        }

        internal static IEnumerable<GameObject> Active() => objects.Where(o => o && o.activeInHierarchy).ToList();

        static IEnumerable<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList());

        static void Run(string message)
        {
            foreach (var b in Behaviours().Where(b => b.started && b.isActiveAndEnabled && b).ToList())
                Invoke(b, message);
        }

        internal static void Join(GameObject go)
        {
            go.inWorld = true;
            objects.Add(go);
        }

        internal static void SetInWorld(GameObject go, bool inWorld)
        {
            if (inWorld) Join(go);
            else { go.inWorld = false; objects.Remove(go); }
            foreach (var child in go.transform.children)
                SetInWorld(child.gameObject, inWorld);
        }

        /// <summary>Calls Awake once on each script of an active object in the scene and its active children.</summary>
        internal static void Awaken(GameObject go)
        {
            if (!go.inWorld || loading || !go.activeInHierarchy) return;
            foreach (var component in go.components.ToList().Where(c => !c.awoken))
            {
                component.awoken = true;
                if (component is MonoBehaviour) Invoke(component, "Awake");
            }
            foreach (var child in go.transform.children.ToList())
                Awaken(child.gameObject);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component component && !(obj is Transform))
            {
                component.gameObject.components.Remove(component);
                if (component.awoken && component is MonoBehaviour) Invoke(component, "OnDestroy");
            }
            else if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (var c in go.components.Where(c => c.awoken && c is MonoBehaviour).ToList())
                    Invoke(c, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
                foreach (var c in go.components) c.destroyed = true;
            }
            obj.destroyed = true;
        }

        internal static GameObject Clone(GameObject original, (Vector3 position, Quaternion rotation)? at)
        {
            var copies = new Dictionary<Object, Object>();
            var root = CloneTree(original, copies);
            if (at.HasValue)
            {
                root.transform.localPosition = at.Value.position;
                root.transform.localRotation = at.Value.rotation;
            }
            foreach (var component in copies.Values.OfType<Component>())
                Remap(component, copies);
            SetInWorld(root, true);
            Awaken(root);
            return root;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name + (source.transform.parent == null ? "(Clone)" : ""), false, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.activeFlag = source.activeFlag;
            var from = source.transform;
            copy.transform.localPosition = from.localPosition;
            copy.transform.localRotation = from.localRotation;
            copy.transform.localScale = from.localScale;
            if (from is RectTransform rect) ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition;
            copies[source] = copy;
            copies[from] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var c = (Component)component.ShallowCopy();
                c.owner = copy;
                c.awoken = c.started = false;
                c.OnCloned();
                copy.components.Add(c);
                copies[component] = c;
            }
            foreach (var child in from.children)
            {
                var childCopy = CloneTree(child.gameObject, copies);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>References inside the copied hierarchy are pointed at the copies.</summary>
        static void Remap(Component component, Dictionary<Object, Object> copies)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(component);
                    // Only fields that hold a single object or an Object array are pointed at the
                    // copies. In Unity, references inside lists and nested serializable classes
                    // are remapped as well; here those still point at the original.
                    if (value is Object obj && copies.TryGetValue(obj, out var copy))
                        field.SetValue(component, copy);
                    else if (value is Object[] array && array.Any(o => o is not null && copies.ContainsKey(o)))
                    {
                        var remapped = (Object[])array.Clone();
                        for (int i = 0; i < remapped.Length; i++)
                            if (remapped[i] is not null && copies.TryGetValue(remapped[i], out var c)) remapped[i] = c;
                        field.SetValue(component, remapped);
                    }
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a script method by name; an exception is logged and the frame goes on.</summary>
        internal static object Invoke(Component target, string name, params object[] args)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null || method.GetParameters().Length != (args?.Length ?? 0)) return null;
            return Call(target, method, args);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        internal static void StopCoroutinesOf(GameObject go)
        {
            foreach (var c in coroutines.Where(c => c.owner.transform.IsChildOf(go.transform)))
                c.done = true;
        }

        static void RunCoroutines(bool atEndOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready(atEndOfFrame)) c.Resume();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Log(string line)
        {
            if (log == null)
            {
                if (string.IsNullOrEmpty(LogFile)) return;
                log = new StreamWriter(LogFile, false) { AutoFlush = false };
            }
            log.WriteLine("[" + Time.frameCount + "] " + line);
        }

        /// <summary>Writes the log out; the host calls it when it stops.</summary>
        public static void Flush() => log?.Flush();
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        int yieldFrame;
        float yieldTime;
        bool yieldedAtEnd;

        /// <summary>A wait resumes on a later frame, or at the end of this frame for WaitForEndOfFrame.</summary>
        internal bool Ready(bool atEndOfFrame)
        {
            switch (routine.Current)
            {
                case WaitForEndOfFrame _: return atEndOfFrame && (!yieldedAtEnd || Time.frameCount > yieldFrame);
                case WaitForSeconds w: return !atEndOfFrame && Time.frameCount > yieldFrame && Time.time >= yieldTime + w.seconds - 1e-4f;
                case Coroutine inner: return !atEndOfFrame && inner.done;
                default: return !atEndOfFrame && Time.frameCount > yieldFrame;
            }
        }

        internal void Resume()
        {
            yieldFrame = Time.frameCount;
            yieldTime = Time.time;
            yieldedAtEnd = Engine.endOfFrame;
            try
            {
                if (!routine.MoveNext()) done = true;
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
            }
        }
    }
}
