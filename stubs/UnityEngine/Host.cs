// Stand-in for the Unity engine (not Unity's code): the player loop and the calls that the host
// program (example/, the tests) makes in the engine's place: scenes, frames, prefabs, keys and axes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Seconds of one frame at timeScale 1.
        /// </summary>
        public const float FrameTime = 0.05f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Routine> invokes = new List<Routine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static int frame;
        static float fixedClock;
        internal static int? nextScene;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public string method;
            public float at;
            public int frame;
        }

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// The scene built under an index; SceneManager.LoadScene builds it at the end of a frame.
        /// </summary>
        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        /// <summary>
        /// Marks a GameObject as a prefab: an asset outside the scene that gets no calls.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }
        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

        /// <summary>
        /// Forgets every object and all engine state, for a fresh start in the same process.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            doomed.Clear();
            routines.Clear();
            invokes.Clear();
            nextScene = null;
            QuitRequested = false;
            Time.time = 0;
            fixedClock = 0;
            Time.timeScale = 1;
            Input.pressed.Clear();
            Input.axes.Clear();
            PlayerPrefs.path = null;
        }

        /// <summary>
        /// One frame: due Starts, FixedUpdates, Updates, coroutines and Invokes, then the destroys
        /// and a pending scene switch, whose new scene wakes and starts at once.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Input.down = new HashSet<KeyCode>(Input.pressed);
            Input.pressed.Clear();
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            StartAll();
            for (fixedClock += Time.deltaTime; fixedClock >= Time.fixedDeltaTime; fixedClock -= Time.fixedDeltaTime)
                Each("FixedUpdate");
            Each("Update");
            foreach (Routine r in routines.ToArray())
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (r.frame < frame && Time.time >= r.at)
                    Step(r);
            foreach (Routine r in invokes.ToArray())
                if (Time.time >= r.at)
                {
                    invokes.Remove(r);
                    if (!r.owner.destroyed)
                        Call(r.owner, r.method);
                }
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                Kill(o);
            }
            if (nextScene.HasValue)
                Switch(nextScene.Value);
            Input.down.Clear();
        }

        /// <summary>
        /// Runs frames of FrameTime each over that many seconds; while timeScale is 0 game time
        /// stands still but the frames run.
        /// </summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f && !QuitRequested; t += FrameTime)
                Frame();
        }

        static void Switch(int index)
        {
            nextScene = null;
            foreach (GameObject go in objects.Where(o => o.transform.parentT is null).ToArray())
                Kill(go);
            loading = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                loading = false;
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
                Refresh(b);
            StartAll();
        }

        static void StartAll()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (!b.started && b.enabled && Live(b))
                    {
                        b.started = again = true;
                        Call(b, "Start");
                    }
            }
        }

        static bool Live(MonoBehaviour b)
        {
            return !loading && !b.dying && !b.gameObject.dying && b.gameObject.activeInHierarchy && !b.gameObject.IsPrefab;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.enabled && Live(b))
                    Call(b, message);
        }

        internal static void Refresh(GameObject go)
        {
            if (loading || go.destroyed)
                return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                Refresh(b);
            foreach (Transform c in go.transform.children.ToArray())
                Refresh(c.gameObject);
        }

        /// <summary>
        /// Awake once when first live, then OnEnable or OnDisable as the live and enabled state turns.
        /// </summary>
        internal static void Refresh(MonoBehaviour b)
        {
            if (Live(b) && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool on = Live(b) && b.enabled;
            if (on == b.enabledCalled)
                return;
            b.enabledCalled = on;
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// Messages are found by name whatever their access, the most derived first. An exception is
        /// logged, as the engine does, and the frame goes on.
        /// </summary>
        static void Call(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            try
            {
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator steps)
        {
            var r = new Routine { owner = b, steps = steps };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            bool more;
            try
            {
                more = r.steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
                routines.Remove(r);
            else
                r.at = Time.time + (r.steps.Current is WaitForSeconds w ? w.seconds : 0);
        }

        internal static void Invoke(MonoBehaviour b, string method, float delay)
        {
            invokes.Add(new Routine { owner = b, method = method, at = Time.time + delay });
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.dying)
                return;
            if (loading)
                Kill(o);
            else if (!doomed.Contains(o))
                doomed.Add(o);
        }

        /// <summary>
        /// OnDisable, then OnDestroy for what woke, over the whole hierarchy; then it leaves its parent.
        /// An asset such as a texture is only marked destroyed.
        /// </summary>
        static void Kill(Object o)
        {
            if (o.dying)
                return;
            var go = o as GameObject;
            if (go is null && !(o is Component))
            {
                o.dying = o.destroyed = true;
                return;
            }
            List<Component> parts = go is null ? new List<Component> { (Component)o }
                : Tree(go).SelectMany(g => g.components).ToList();
            List<Object> all = go is null ? new List<Object> { o } : Tree(go).Concat<Object>(parts).ToList();
            all.ForEach(x => x.dying = true);
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>())
                Refresh(b);
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>())
                if (b.awoken)
                    Call(b, "OnDestroy");
            all.ForEach(x => x.destroyed = true);
            if (go is null)
                ((Component)o).gameObject.components.Remove((Component)o);
            behaviours.RemoveAll(b => b.destroyed);
            if (go is not null)
            {
                go.transform.parentT?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            return new[] { go }.Concat(go.transform.children.SelectMany(c => Tree(c.gameObject)));
        }
    }
}
