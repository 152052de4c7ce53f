// Stand-in for Unity's engine core (Object, GameObject, Component, Transform, MonoBehaviour lifecycle, coroutines, Invoke, Time, Input, Application, PlayerPrefs, SceneManager): not the engine, only what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }
    public enum Space { World, Self }
    public enum KeyCode { Escape = 27 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// RangeAttribute drops min and max here, so nothing clamps a field to the range; Unity's keeps
    /// both values for the Inspector's slider.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { internal readonly Type type; public RequireComponent(Type type) { this.type = type; } }

    public class Object
    {
        // destroyed: gone (equals null); dying: being destroyed (callbacks still see a live object).
        internal bool destroyed, dying;
        string objName;
        public virtual string name { get => objName; set => objName = value; }
        public HideFlags hideFlags { get; set; }

        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        // A copy of the object with its children and components, at the root of the scene.
        public static GameObject Instantiate(GameObject original)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return EngineHost.Clone(original, new Dictionary<Object, Object>());
        }

        /// <summary>
        /// Destroy acts at once through EngineHost.DestroyObject, so OnDisable and OnDestroy run
        /// inside the call and the object equals null straight after; Unity delays the destruction
        /// until after the current frame's update loop.
        /// </summary>
        public static void Destroy(Object obj) => EngineHost.DestroyObject(obj);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyObject(obj);
        // Scenes are never unloaded here, so every object already survives a load.
        public static void DontDestroyOnLoad(Object target) { }

        // Components of that type on active objects; the array's runtime type is type[].
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = EngineHost.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
            var arr = Array.CreateInstance(type, found.Length);
            Array.Copy(found, arr, found.Length);
            return (Object[])arr;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true;
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { go = this, awoken = true };
            comps.Add(transform);
            EngineHost.Objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (transform.par is null || transform.par.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value || destroyed) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy)
            {
                if (value) EngineHost.Activate(this);
                else EngineHost.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Required components first; on an active object Awake then OnEnable run at once, otherwise at first activation.
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!comps.Any(c => !c.destroyed && r.type.IsInstanceOfType(c))) AddComponent(r.type);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.go = this;
            comps.Add(comp);
            if (activeInHierarchy) EngineHost.Wake(comp);
            return comp;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (!c.destroyed && c is T t) return t;
            return default;
        }

        // Depth first over this object and its children, skipping children set inactive (PocketContainer
        // reads the marker of a pocket it keeps inactive).
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (var k in transform.kids)
                if (k.go.self && (found = k.go.GetComponentInChildren<T>()) != null) return found;
            return default;
        }

        /// <summary>
        /// Only an exact name match is found; Unity's Find also reads a name containing '/' as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// Any tag string is accepted, and a tag no object carries gives an empty array; Unity
        /// throws a UnityException for a tag not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        // Hook for stand-in components: runs at the end of each frame while the object is active (and the Behaviour enabled).
        internal virtual void EngineLateUpdate() { }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (awoken && !destroyed && go.activeInHierarchy) EngineHost.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool startDone;
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCo(this, routine);
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.mb == this && i.name == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Quaternion lrot = Quaternion.identity;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        internal Vector3 lossyScale => par is null ? localScale : Vector3.Scale(par.lossyScale, localScale);

        // World = parent's world position + parent rotation * (parent scale ⊙ local).
        public Vector3 position
        {
            get => par is null ? localPosition : par.position + par.rotation * Vector3.Scale(par.lossyScale, localPosition);
            set => localPosition = par is null ? value : Div(Quaternion.Inverse(par.rotation) * (value - par.position), par.lossyScale);
        }

        public Quaternion rotation
        {
            get => par is null ? lrot : par.rotation * lrot;
            set => lrot = Norm(par is null ? value : Quaternion.Inverse(par.rotation) * value);
        }

        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        // A snapshot, so the loop may destroy or move children.
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p is null == false && p.destroyed) p = null;
            for (var a = p; a != null; a = a.par) if (a == this) return;
            bool was = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p is null ? scale : Div(scale, p.lossyScale);
            }
            if (was != go.activeInHierarchy)
            {
                if (was) EngineHost.Deactivate(go);
                else EngineHost.Activate(go);
            }
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) lrot = Norm(lrot * q);
            else rotation = q * rotation;
        }

        // Turns +z towards the point, +y towards world up.
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        static Quaternion Norm(Quaternion q)
        {
            float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m == 0 ? Quaternion.identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A coroutine waiting on it resumes on the first frame that finds isDone true. Stand-ins set done or override isDone.
    public class AsyncOperation
    {
        internal volatile bool done;
        public virtual bool isDone => done;
    }

    public static class Time
    {
        public static float time => (float)EngineHost.now;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 s and read-only here; in Unity fixedDeltaTime can also be set, which
        /// changes how often FixedUpdate runs.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
    }

    public static class Application
    {
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>
        /// Only records the URL in OpenedURLs for later checks; Unity passes it to the platform to
        /// open.
        /// </summary>
        public static void OpenURL(string url) => OpenedURLs.Add(url);
        public static string persistentDataPath { get; } = MakeDataFolder();

        // One folder per process, removed when it exits.
        static string MakeDataFolder()
        {
            // A temporary folder named after the process id, emptied by Clear and deleted with its
            // files when the process exits; Unity's persistentDataPath is a per-application folder
            // kept between runs.
            string p = Path.Combine(Path.GetTempPath(), "standin-data-" + Environment.ProcessId);
            Directory.CreateDirectory(p);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(p, true);
            return p;
        }

        internal static void Clear()
        {
            OpenedURLs.Clear();
            foreach (var f in Directory.GetFiles(persistentDataPath)) File.Delete(f);
        }
    }

    // In memory.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static partial class EngineHost
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> cos = new List<Coroutine>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        internal static double now, fixedLeft;
        internal static int frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal sealed class Inv { internal MonoBehaviour mb; internal string name; internal double due; internal float rate; internal int frame; }

        // Calls the parameterless method of that name on the most derived type that declares one, private or public.
        internal static object Send(Component c, string message)
        {
            var t = c.GetType();
            if (!messages.TryGetValue((t, message), out var m))
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var k = t; k != null && m == null; k = k.BaseType) m = k.GetMethod(message, all, null, Type.EmptyTypes, null);
                messages[(t, message)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(c, null); }
            catch (TargetInvocationException e) { Report(c, message, e.InnerException); }
            return null;
        }

        // Unity logs an exception thrown by a script and goes on; so does the stand-in, keeping it in Errors.
        internal static void Report(Component c, string where, Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine($"Exception in {c?.GetType().Name}.{where}: {e}");
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || c.dying || !c.go.activeInHierarchy) return;
            }
            if (c is Behaviour b && b.enabledFlag) Send(c, "OnEnable");
        }

        // g has just become active in the hierarchy.
        internal static void Activate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (!g.activeInHierarchy || g.dying) return;
                if (!c.destroyed) Wake(c);
            }
            foreach (var k in g.transform.kids.ToArray())
                if (k.go.self && g.activeInHierarchy) Activate(k.go);
        }

        // g has just become inactive in the hierarchy: OnDisable, and its coroutines end.
        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (!c.destroyed && c.awoken && c is Behaviour b && b.enabledFlag) Send(c, "OnDisable");
            foreach (var co in cos) if (co.owner.go == g) co.done = true;
            foreach (var k in g.transform.kids.ToArray()) if (k.go.self) Deactivate(k.go);
        }

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.kids.ToArray().SelectMany(k => Tree(k.go)));

        // At once: OnDisable, OnDestroy, then out of its parent and of the scene, children too.
        internal static void DestroyObject(Object o)
        {
            if (o is null || o.destroyed || o.dying) return;
            if (o is GameObject g)
            {
                var tree = Tree(g).ToArray();
                foreach (var x in tree) { x.dying = true; foreach (var c in x.comps) c.dying = true; }
                if (g.activeInHierarchy) Deactivate(g);
                foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c.awoken && !(c is Transform)) Send(c, "OnDestroy");
                g.transform.par?.kids.Remove(g.transform);
                g.transform.par = null;
                foreach (var x in tree)
                {
                    x.destroyed = true;
                    foreach (var c in x.comps) c.destroyed = true;
                    Objects.Remove(x);
                }
            }
            else if (o is Transform) return;
            else if (o is Component c)
            {
                c.dying = true;
                if (c.awoken && c is Behaviour b && b.enabledFlag && c.go.activeInHierarchy) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
            foreach (var co in cos) if (co.owner.destroyed) co.done = true;
            invokes.RemoveAll(i => i.mb.destroyed);
        }

        internal static Coroutine StartCo(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Report(mb, "StartCoroutine", new InvalidOperationException($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!"));
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            cos.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine to its next yield.
        internal static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(co.owner, "coroutine", e); co.done = true; return; }
            if (!more) { co.done = true; return; }
            co.wait = co.routine.Current;
            co.frame = frameCount;
            if (co.wait is WaitForSeconds w) co.until = now + w.seconds;
        }

        internal static bool Ready(Coroutine co) => co.frame < frameCount && co.wait switch
        {
            WaitForSeconds _ => now >= co.until - 1e-5,
            AsyncOperation a => a.isDone,
            _ => true
        };

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            if (!mb.destroyed) invokes.Add(new Inv { mb = mb, name = name, due = now + time, rate = rate, frame = frameCount });
        }

        // Copies a GameObject tree: fields pointing inside it are remapped to the copy's own objects.
        internal static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            var g = CopyTree(src, null, map);
            g.name = src.name + "(Clone)";
            g.transform.localPosition = src.transform.position;
            g.transform.lrot = src.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
            if (g.activeInHierarchy) Activate(g);
            return g;
        }

        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, self = s.self };
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.lrot = s.transform.lrot;
            g.transform.localScale = s.transform.localScale;
            if (parent != null) { g.transform.par = parent; parent.kids.Add(g.transform); }
            foreach (var c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var k in s.transform.kids) CopyTree(k.go, g.transform, map);
            return g;
        }

        static readonly object Keep = new object();

        // Values, strings, Objects (remapped), arrays, lists and [Serializable] game classes are copied;
        // anything else (events, delegates, dictionaries) keeps what the copy's constructor made.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (var k = from.GetType(); k != null && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object) && k != typeof(object); k = k.BaseType)
            {
                if (k == typeof(MonoBehaviour)) continue;
                // Every instance field is copied, including private fields without
                // [SerializeField] and [NonSerialized] ones; Unity's Instantiate copies only
                // serialized fields and leaves the others as a new instance has them.
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = CopyValue(f.GetValue(from), map, depth);
                    if (v != Keep) f.SetValue(to, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, depth); if (e != Keep) arr.SetValue(e, i); }
                    return arr;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = CopyValue(e, map, depth); if (c != Keep) list.Add(c); }
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && t.Assembly != typeof(object).Assembly && depth < 8)
            {
                var n = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Keep;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // Scenes are not written: loading only changes the active scene's name; no object is destroyed.
    public static class SceneManager
    {
        internal static string active = "";
        public static void LoadScene(string sceneName) => active = sceneName;
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            active = sceneName;
            // The operation is already done when returned, so a coroutine yielding it resumes on
            // the next frame; Unity's finishes only after the scene has loaded over later frames.
            return new AsyncOperation { done = true };
        }
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
