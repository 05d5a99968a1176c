// Stand-in for the Unity player loop: the objects of the scene, their life cycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, deferred Destroy and scene loading.
// One frame is 1/30 s of game time. The host and the tests drive it through Start, Step and Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<ITicked> ticked = new List<ITicked>();
        static string pendingScene;

        /// <summary>The folder that holds Resources/ and Scenes/: next to the built assemblies.</summary>
        public static string DataPath = AppContext.BaseDirectory;

        /// <summary>The scene loaded last.</summary>
        public static string SceneName { get; private set; }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        /// <summary>Engine-side components that advance each frame (animations, physics).</summary>
        internal interface ITicked
        {
            void Tick();
        }

        /// <summary>Throws away every object and resets time and input; the random sequence goes on, seeded
        /// anew at each launch as in Unity.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            ticked.Clear();
            pendingScene = null;
            SceneName = null;
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            Physics.Reset();
        }

        /// <summary>Resets the engine and builds the first scene at once.</summary>
        public static void Start(string scene)
        {
            Reset();
            BuildScene(scene);
        }

        /// <summary>Asks for a scene: it is built at the end of the frame.</summary>
        public static void LoadScene(string scene)
        {
            pendingScene = scene;
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.Advance();
            // Physics advances once per frame by 1/30 s, whereas Unity steps it on a fixed
            // timestep, 0.02 s by default, that may run zero or several times in a frame.
            Physics.Simulate(Snapshot());
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.isActiveAndEnabled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // Only Update and LateUpdate are broadcast, so no FixedUpdate is ever sent, unlike
            // Unity, which calls it on each physics step.
            Broadcast("Update");
            RunInvokes();
            RunRoutines(false);
            foreach (ITicked t in ticked.ToArray())
            {
                Component c = (Component)t;
                if (!c.destroyed && c.gameObject.activeInHierarchy) t.Tick();
            }
            Broadcast("LateUpdate");
            RunRoutines(true);
            RunDestroyQueue();
            Input.EndFrame();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                BuildScene(scene);
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                MethodInfo m = Messages.FindNoArgs(b.GetType(), message);
                if (m != null) Messages.Invoke(b, m, null);
            }
        }

        static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = Messages.FindNoArgs(b.GetType(), message);
            if (m == null) return;
            object r = Messages.Invoke(b, m, null);
            // Any message that returns an IEnumerator runs as a coroutine here, Awake and OnEnable
            // included; Unity allows this for Start but not for Awake or OnEnable.
            if (r is IEnumerator e) StartCoroutine(b, e, null);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed) yield return go;
        }

        static List<GameObject> Snapshot()
        {
            objects.RemoveAll(o => o.destroyed);
            return objects;
        }

        // ---------------------------------------------------------------- objects and life cycle

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
            foreach (Component c in go.components) RegisterComponent(c);
        }

        static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour b) behaviours.Add(b);
            if (c is ITicked t) ticked.Add(t);
        }

        internal static Component CreateComponent(GameObject go, Type t)
        {
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0 })
                    if (req != null && go.GetComponent(req) == null) go.AddComponent(req);
            if (t == typeof(Transform)) return go.transform;
            Component c = (Component)Activator.CreateInstance(t, true);
            c.mGameObject = go;
            go.components.Add(c);
            if (go.inScene) RegisterComponent(c);
            return c;
        }

        internal static void AfterAddComponent(GameObject go, Component c)
        {
            if (go.activeInHierarchy && c is MonoBehaviour b) Activate(b);
        }

        static void Activate(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.mEnabled && !b.enabledState && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledState = true;
                Call(b, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (b.enabledState)
            {
                b.enabledState = false;
                Call(b, "OnDisable");
            }
        }

        /// <summary>Runs Awake/OnEnable or OnDisable on a subtree whose activeInHierarchy changed.</summary>
        internal static void UpdateActivation(GameObject go)
        {
            if (go.destroyed || go.asset || !go.inScene) return;
            bool now = go.activeInHierarchy;
            if (now != go.activeState)
            {
                go.activeState = now;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || c.destroyed) continue;
                    if (now)
                    {
                        if (!go.activeInHierarchy) break;
                        Activate(b);
                    }
                    else
                    {
                        Deactivate(b);
                        foreach (Coroutine r in b.coroutines.ToArray()) StopCoroutine(r);
                    }
                }
            }
            foreach (Transform ch in go.transform.children.ToArray())
                UpdateActivation(ch.gameObject);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour m) || !m.gameObject.activeInHierarchy || !m.awoken) return;
            if (m.mEnabled) Activate(m);
            else Deactivate(m);
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + delay));
        }

        static void RunDestroyQueue()
        {
            foreach (var kv in destroyQueue.ToArray())
            {
                if (kv.Value > Time.timeAsDouble + 1e-6) continue;
                destroyQueue.Remove(kv);
                DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.asset) return;
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                go.transform.parentT = null;
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                // A Transform is kept without a word, where Unity also refuses but logs an error.
                if (c is Transform) return;
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            go.activeState = false;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (b.gameObject.activeState) Deactivate(b);
                foreach (Coroutine r in b.coroutines.ToArray()) StopCoroutine(r);
                invokes.RemoveAll(i => i.owner == b);
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            if (c is ITicked t) ticked.Remove(t);
            c.destroyed = true;
        }

        // ---------------------------------------------------------------- instantiate

        internal static Object Clone(Object original, Transform parent, bool place = false, Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion))
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go, parent, place, pos, rot, out _);
            if (original is Component comp)
            {
                CloneGameObject(comp.gameObject, parent, place, pos, rot, out Dictionary<object, object> map);
                return (Object)map[comp];
            }
            Object copy = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.instanceId = Object.NextId();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneGameObject(GameObject src, Transform parent, bool place, Vector3 pos, Quaternion rot, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>();
            GameObject root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            Dictionary<object, object> m = map;
            Func<object, object> mapper = o => o != null && m.TryGetValue(o, out object r) ? r : o;
            foreach (var kv in map)
                if (kv.Key is Component c) ((Component)kv.Value).CopyFrom(c, mapper);
            if (place)
            {
                root.transform.localPosition = pos;
                root.transform.localRotation = rot;
            }
            if (parent != null)
            {
                root.transform.parentT = parent;
                parent.children.Add(root.transform);
            }
            RegisterTree(root);
            UpdateActivation(root);
            return root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                if (c is Transform) { map[c] = go.transform; continue; }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.mGameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform ch in src.transform.children)
            {
                if (ch.destroyed) continue;
                GameObject cc = CopyTree(ch.gameObject, map);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        internal static void RegisterTree(GameObject go)
        {
            Register(go);
            foreach (Transform ch in go.transform.children) RegisterTree(ch.gameObject);
        }

        // ---------------------------------------------------------------- scenes

        static void BuildScene(string scene)
        {
            string file = Path.Combine(DataPath, "Scenes", scene + ".view");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded: no view " + Path.Combine("Scenes", scene + ".view"));
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            SceneName = scene;
            List<GameObject> roots = ViewLoader.Load(file);
            foreach (GameObject r in roots) RegisterTree(r);
            foreach (GameObject r in roots) UpdateActivation(r);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            routines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            c.resumeFrame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other)
                {
                    if (other.done) continue;
                    c.wait = other;
                    return;
                }
                c.wait = y;
                if (y is WaitForSeconds w) c.resumeTime = Time.timeAsDouble + w.seconds;
                return;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                bool eof = c.wait is WaitForEndOfFrame;
                if (eof != endOfFrame) continue;
                if (!eof && c.resumeFrame == Time.frameCount) continue;
                if (c.wait is WaitForSeconds && Time.timeAsDouble + 1e-6 < c.resumeTime) continue;
                if (c.wait is Coroutine other && !other.done) continue;
                Advance(c);
            }
        }

        // ---------------------------------------------------------------- invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.timeAsDouble + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.timeAsDouble + 1e-6 < i.due) continue;
                if (i.repeat > 0) i.due += i.repeat;
                else invokes.Remove(i);
                MethodInfo m = Messages.FindNoArgs(i.owner.GetType(), i.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Messages.Invoke(i.owner, m, null);
            }
        }
    }
}
