// Stand-in only (no Unity counterpart): EngineHost runs frames in place of Unity's player loop; SceneBuilder plays a scene file's part.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Hooks for other stand-ins: BeforeFrame (start of each frame), Pending (true while work outside the frame loop,
    // e.g. a web request, is unfinished), ResetHooks (run by Reset; Pending is kept), and
    // Component.EngineLateUpdate() (an internal virtual run at the end of each frame on components of active objects,
    // Behaviours only when enabled: Graphic rebuilds its mesh there).
    public static partial class EngineHost
    {
        public static event Action BeforeFrame;
        public static event Action ResetHooks;
        public static readonly List<Func<bool>> Pending = new List<Func<bool>>();
        // Exceptions thrown by scripts (Unity logs them and goes on).
        public static readonly List<Exception> Errors = new List<Exception>();

        static bool Runs(MonoBehaviour m) => !m.destroyed && m.awoken && m.enabledFlag && m.go.activeInHierarchy;

        public static void Frame(float dt = 0.02f)
        {
            frameCount++;
            now += dt;
            Time.deltaTime = dt;
            keysDown = pressed;
            pressed = new HashSet<KeyCode>();
            BeforeFrame?.Invoke();
            var all = Objects.ToArray().SelectMany(g => g.comps.ToArray()).OfType<MonoBehaviour>().ToArray();
            foreach (var m in all)
                if (!m.startDone && Runs(m))
                {
                    m.startDone = true;
                    Send(m, "Start");
                }
            for (fixedLeft += dt; fixedLeft >= Time.fixedDeltaTime - 1e-6; fixedLeft -= Time.fixedDeltaTime)
                foreach (var m in all) if (m.startDone && Runs(m)) Send(m, "FixedUpdate");
            foreach (var m in all) if (m.startDone && Runs(m)) Send(m, "Update");
            foreach (var co in cos.ToArray()) if (!co.done && Ready(co)) Step(co);
            cos.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
            {
                if (i.frame >= frameCount || i.due > now + 1e-5 || !invokes.Contains(i)) continue;
                if (i.rate > 0) i.due += i.rate;
                else invokes.Remove(i);
                if (!i.mb.destroyed && Send(i.mb, i.name) == null && FindMethod(i.mb, i.name) == null)
                    Report(i.mb, "Invoke", new MissingMethodException(i.mb.GetType().Name, i.name));
            }
            foreach (var c in Objects.ToArray().SelectMany(g => g.comps.ToArray()))
                if (!c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabledFlag)) c.EngineLateUpdate();
            keysDown.Clear();
        }

        static MethodInfo FindMethod(Component c, string name) =>
            messages.TryGetValue((c.GetType(), name), out var m) ? m : null;

        // Frames of 0.02 s until that much game time has passed.
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / 0.02f); n > 0; n--) Frame();
        }

        static bool Busy => Pending.ToArray().Any(p => p());

        // Frames until two frames in a row end with nothing pending (work a reply starts is waited for too).
        public static void Settle(float maxRealSeconds = 10)
        {
            bool calm = false;
            RunUntil(() => { bool was = calm; calm = !Busy; return was && calm; }, maxRealSeconds);
        }

        // Frames until done(); while something is pending it also waits a little real time between frames.
        public static void RunUntil(Func<bool> done, float maxRealSeconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                Frame();
                if (done()) return;
                if (clock.Elapsed.TotalSeconds > maxRealSeconds) throw new TimeoutException($"Not done after {maxRealSeconds} s");
                if (Busy) Thread.Sleep(5);
            }
        }

        // GetKeyDown(key) is true during the next frame only.
        public static void PressKey(KeyCode key) => pressed.Add(key);

        // Destroys every object (OnDisable/OnDestroy run) and clears the engine's static state.
        public static void Reset()
        {
            foreach (var g in Objects.Where(g => g.transform.par is null).ToArray()) DestroyObject(g);
            Objects.Clear();
            cos.Clear();
            invokes.Clear();
            keysDown.Clear();
            pressed.Clear();
            now = fixedLeft = 0;
            frameCount = 0;
            Time.deltaTime = 0;
            Random.rng = new System.Random(0);
            PlayerPrefs.DeleteAll();
            SceneManager.active = "";
            Application.Clear();
            ResetHooks?.Invoke();
            Errors.Clear();
        }
    }

    public static class SceneBuilder
    {
        // An inactive object with T, its null serialized references filled, setup, then activation (Awake, OnEnable).
        public static T Build<T>(Action<T> setup = null, string name = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.SetActive(false);
            var t = go.AddComponent<T>();
            Fill(t);
            setup?.Invoke(t);
            go.SetActive(true);
            return t;
        }

        // Each null GameObject/Component field (public or [SerializeField], declared in the game's types) gets a
        // new child named after the field; a game MonoBehaviour put there is filled the same way.
        public static void Fill(Component c) => Fill(c, new HashSet<Type>());

        static void Fill(Component c, HashSet<Type> path)
        {
            var stubs = typeof(Object).Assembly;
            path.Add(c.GetType());
            for (var k = c.GetType(); k != null && k.Assembly != stubs; k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || ft.IsAbstract) continue;
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                    if (f.GetValue(c) is Object o && o) continue;
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(c.transform, false);
                    Object value = child;
                    if (ft == typeof(Transform)) value = child.transform;
                    else if (ft != typeof(GameObject))
                    {
                        var comp = child.AddComponent(ft);
                        value = comp;
                        if (ft.Assembly != stubs && !path.Contains(ft)) Fill(comp, path);
                    }
                    f.SetValue(c, value);
                }
            path.Remove(c.GetType());
        }
    }
}
