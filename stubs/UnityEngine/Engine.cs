// Stand-in for the Unity engine: behaviours, lifecycle, coroutines, time, scene loading, Instantiate, and the host's Engine driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; Engine.Refresh(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messenger.Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator e = Messenger.Invoke(this, m, value) as IEnumerator;
            return e == null ? null : Engine.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.owner == this && c.method == methodName) c.done = true;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal object waitFor;
        internal float resumeAt;
        internal int lastFrame;
    }
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal bool additive;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; }
        public AsyncOperation() { allowSceneActivation = true; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is always the fixed 1/60 step, unlike Unity, which returns the real duration of the
        /// last frame, unaffected by timeScale.
        /// </summary>
        public static float unscaledDeltaTime { get { return FrameTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    // The host's driver: what Unity's player loop and editor do.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Behaviour> startQueue = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static int deferDepth;
        static string pendingLoad;
        internal static string loadedLevelName = "";

        // ---------------------------------------------------------------- host API
        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneNames.Add(name);
            scenes[name] = build;
        }
        // Runs an action with the lifecycle deferred (Awake/OnEnable after it returns), as a scene build does.
        public static void Deferred(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; if (deferDepth == 0) Flush(); }
        }
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds * 60f - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }
        public static GameObject[] AllGameObjects() { return LiveObjects().ToArray(); }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void LoadPrefs(string file) { PlayerPrefs.Load(file); }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                foreach (Transform t in g.tr.Subtree()) Kill(t.go);
            foreach (GameObject g in Resources.AssetObjects()) Kill(g);
            objects.Clear(); coroutines.Clear(); startQueue.Clear(); destroyQueue.Clear(); pending.Clear();
            sceneNames.Clear(); scenes.Clear(); asyncLoads.Clear(); touching.Clear();
            deferDepth = 0; pendingLoad = null; loadedLevelName = "";
            Resources.Clear(); GUILayout.ClearClicks(); GUILayout.Drawn.Clear();
            Time.time = 0f; Time.deltaTime = 0f; Time.timeScale = 1f; Time.frameCount = 0;
            Screen.Reset(); PlayerPrefs.Load(null);
        }
        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
        }

        public static void Frame()
        {
            Time.frameCount++;
            // Each frame advances by a fixed 1/60 second times timeScale, so time and deltaTime
            // never follow the real clock, unlike Unity, where deltaTime is the measured length of
            // the previous frame; with timeScale 0.5 every frame here adds exactly 1/120 second.
            Time.deltaTime = Time.FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (Behaviour b in startQueue.ToArray())
            {
                if (b.destroyed) { startQueue.Remove(b); continue; }
                if (!b.enabledState || b.started) continue;
                b.started = true;
                startQueue.Remove(b);
                object r = Call(b, "Start");
                if (r is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, "Start");
            }
            foreach (Behaviour b in Running()) if (b.enabledState && !b.destroyed) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray()) Resume(c);
            coroutines.RemoveAll(c => c.done);
            foreach (NavMeshAgent a in LiveComponents<NavMeshAgent>()) if (a.enabledState) a.Move(Time.deltaTime);
            CheckTriggers();
            GUILayout.BeginFrame();
            // OnGUI runs once per frame here, whereas Unity calls OnGUI at least twice per frame
            // (layout and repaint) and again for input events.
            foreach (Behaviour b in LiveComponents<MonoBehaviour>().ToList()) if (b.enabledState && !b.destroyed) Call(b, "OnGUI");
            GUILayout.ClearClicks();
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Value > Time.time + 1e-5f) continue;
                destroyQueue.Remove(d);
                if (Object.Alive(d.Key)) DestroyNow(d.Key);
            }
            foreach (AsyncOperation op in asyncLoads.ToArray())
            {
                // Progress rises in fixed steps of 0.3 per frame and is capped at 0.9, so it reads
                // 0.3, 0.6 and then 0.9; the scene is built on a later frame once
                // allowSceneActivation is true. Unity reports the actual loading progress instead.
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    asyncLoads.Remove(op);
                    BuildScene(op.scene, op.additive);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingLoad != null)
            {
                string s = pendingLoad;
                pendingLoad = null;
                BuildScene(s, false);
            }
        }

        // ---------------------------------------------------------------- scenes
        internal static string SceneName(int index) { return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null; }
        static bool CheckScene(string name)
        {
            if (name != null && scenes.ContainsKey(name)) return true;
            Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            return false;
        }
        internal static void LoadLevel(string name)
        {
            if (CheckScene(name)) pendingLoad = name;
        }
        internal static AsyncOperation LoadLevelAsync(string name, bool additive)
        {
            AsyncOperation op = new AsyncOperation { scene = name, additive = additive };
            if (CheckScene(name)) asyncLoads.Add(op);
            else { op.isDone = true; op.progress = 1f; }
            return op;
        }
        static void BuildScene(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject g in LiveObjects())
                    if (!g.destroyed && g.tr.parentTr == null && !g.keepOnLoad) DestroyNow(g);
                loadedLevelName = name;
            }
            Deferred(scenes[name]);
        }

        // ---------------------------------------------------------------- objects
        internal static void Register(GameObject g)
        {
            objects.Add(g);
            if (deferDepth > 0) { g.pendingInit = true; pending.Add(g); }
        }
        internal static void Unregister(GameObject g) { objects.Remove(g); }
        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(g => !g.destroyed && !g.isAsset).ToList();
        }
        internal static IEnumerable<T> LiveComponents<T>()
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).Where(c => !c.destroyed).OfType<T>().ToList();
        }
        static List<Behaviour> Running()
        {
            return LiveComponents<MonoBehaviour>().Where(b => b.started).Cast<Behaviour>().ToList();
        }
        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type)) return LiveObjects().Where(g => g.activeInHierarchy).Cast<Object>();
            return LiveComponents<Component>().Where(c => type.IsInstanceOfType(c)).Cast<Object>();
        }

        static void Flush()
        {
            List<GameObject> batch = pending.ToList();
            pending.Clear();
            foreach (GameObject g in batch) g.pendingInit = false;
            foreach (GameObject g in batch)
                if (!g.destroyed)
                    foreach (Component c in g.components.ToArray()) Refresh(c);
        }

        internal static void SyncTree(GameObject g)
        {
            foreach (Transform t in g.tr.Subtree())
                foreach (Component c in t.go.components.ToArray()) Refresh(c);
        }

        // Brings a component's Awake / OnEnable / OnDisable state in line with its object's activity and enabled flag.
        internal static void Refresh(Component c)
        {
            GameObject g = c.go;
            if (c.destroyed || g == null || g.destroyed || g.isAsset || g.pendingInit) return;
            if (!g.activeInHierarchy)
            {
                if (c.enabledState) { c.enabledState = false; c.StateChanged(false); Call(c, "OnDisable"); }
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed || !g.activeInHierarchy) return;
            }
            bool want = !(c is Behaviour) || ((Behaviour)c).enabled;
            if (want && !c.enabledState)
            {
                c.enabledState = true;
                if (c is Behaviour && !c.started && !startQueue.Contains((Behaviour)c)) startQueue.Add((Behaviour)c);
                Call(c, "OnEnable");
            }
            else if (!want && c.enabledState)
            {
                c.enabledState = false;
                c.StateChanged(false);
                Call(c, "OnDisable");
            }
        }

        internal static object Call(Component c, string method)
        {
            if (!(c is MonoBehaviour)) return null;
            MethodInfo m = Messenger.Find(c.GetType(), method, 0);
            if (m == null || m.GetParameters().Length != 0) return null;
            try { return m.Invoke(c, null); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
        }

        internal static void Report(Exception e)
        {
            string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
        }

        internal static void ScheduleDestroy(Object o, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        internal static void DestroyNow(Object o)
        {
            GameObject g = o as GameObject;
            if (g != null)
            {
                List<GameObject> tree = g.tr.Subtree().Select(t => t.go).ToList();
                foreach (GameObject x in tree)
                    foreach (Component c in x.components.ToArray())
                    {
                        if (c.enabledState) { c.enabledState = false; Call(c, "OnDisable"); }
                        if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                    }
                foreach (GameObject x in tree)
                    foreach (Component c in x.components.ToArray())
                        if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                foreach (GameObject x in tree)
                {
                    foreach (Component c in x.components) c.destroyed = true;
                    x.destroyed = true;
                    objects.Remove(x);
                }
                if (g.tr.parentTr != null) g.tr.parentTr.children.Remove(g.tr);
                g.tr.parentTr = null;
                return;
            }
            Component comp = o as Component;
            if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (comp.enabledState) { comp.enabledState = false; Call(comp, "OnDisable"); }
                if (comp is MonoBehaviour) StopCoroutines((MonoBehaviour)comp);
                if (comp.awoken) Call(comp, "OnDestroy");
                comp.destroyed = true;
                comp.go.components.Remove(comp);
                return;
            }
            o.destroyed = true;
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == (object)owner) c.done = true;
        }
        static void Resume(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; return; }
            if (c.lastFrame == Time.frameCount) return;
            object w = c.waitFor;
            if (w is WaitForSeconds && Time.time + 1e-5f < c.resumeAt) return;
            if (w is AsyncOperation && !((AsyncOperation)w).isDone) return;
            if (w is Coroutine && !((Coroutine)w).done) return;
            Step(c);
        }
        static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { c.done = true; Report(e); return; }
            if (!more) { c.done = true; return; }
            if (c.done) return;
            object w = c.routine.Current;
            if (w is IEnumerator) w = StartCoroutine(c.owner, (IEnumerator)w, null);
            c.waitFor = w;
            if (w is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)w).seconds;
        }

        // ---------------------------------------------------------------- triggers
        static void CheckTriggers()
        {
            List<Collider> cols = LiveComponents<Collider>().Where(c => c.enabled).ToList();
            HashSet<long> live = new HashSet<long>();
            Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    long key = PairKey(a, b);
                    live.Add(key);
                    // Overlap is tested only on axis-aligned bounds, once per rendered frame, and
                    // no Rigidbody is needed. Unity's physics tests the actual collider shapes in
                    // its fixed-step physics update and sends trigger messages only when one of
                    // the two colliders has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.bounds.Intersects(b.bounds)) now[key] = new KeyValuePair<Collider, Collider>(a, b);
                }
            List<KeyValuePair<Collider, Collider>> entered = now.Where(p => !touching.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            List<KeyValuePair<Collider, Collider>> exited = touching.Where(p => !now.ContainsKey(p.Key) && live.Contains(p.Key)).Select(p => p.Value).ToList();
            touching = now;
            foreach (KeyValuePair<Collider, Collider> p in entered) { TriggerMsg(p.Key, p.Value, "OnTriggerEnter"); TriggerMsg(p.Value, p.Key, "OnTriggerEnter"); }
            foreach (KeyValuePair<Collider, Collider> p in exited) { TriggerMsg(p.Key, p.Value, "OnTriggerExit"); TriggerMsg(p.Value, p.Key, "OnTriggerExit"); }
        }
        static long PairKey(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | y : (y << 32) | x;
        }
        static void TriggerMsg(Collider self, Collider other, string msg)
        {
            if (Object.Alive(self) && self.go.activeInHierarchy) Messenger.Send(self.go, msg, other);
        }
    }

    // Instantiate: a deep copy following Unity's serialization rules, re-pointing references inside the copy.
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (srcGo == null)
            {
                // Any other Object is copied with MemberwiseClone, so its reference-type fields
                // point to the same instances as the original's. Unity copies such objects through
                // serialization.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.Renumber();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = null;
            Engine.Deferred(() =>
            {
                root = CopyTree(srcGo.tr, null, map, pairs).go;
                foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
                root.name = srcGo.name + "(Clone)";
            });
            return (Object)map[original];
        }

        static Transform CopyTree(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject s = src.go;
            GameObject d = new GameObject(s.name);
            d.selfActive = s.selfActive; d.layer = s.layer; d.tag = s.tag;
            map[s] = d;
            foreach (Component c in s.components)
            {
                if (c.destroyed) continue;
                Component n = c is Transform ? d.tr : d.AddRaw(c.GetType());
                map[c] = n;
                if (!(c is Transform)) pairs.Add(new KeyValuePair<Component, Component>(c, n));
                if (c is Behaviour) typeof(Behaviour).GetField("isEnabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(n, ((Behaviour)c).enabled);
            }
            d.tr.localPosition = src.localPosition; d.tr.localRotation = src.localRotation; d.tr.localScale = src.localScale;
            if (parent != null) { d.tr.parentTr = parent; parent.children.Add(d.tr); }
            foreach (Transform ch in src.children.ToArray()) if (!ch.destroyed) CopyTree(ch, d.tr, map, pairs);
            return d.tr;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                // The stand-in libraries (this assembly) keep serialized state in private fields: copy them all.
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !Serializable(f.FieldType)) continue;
                    if (!standIn && !f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
                    object v = CopyValue(f.GetValue(src), map, depth);
                    f.SetValue(dst, v);
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsInterface || t.IsAbstract) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Object uo = v as Object;
            if (uo != null) { object m; return map.TryGetValue(uo, out m) ? m : uo; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 10) return null;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) n.Add(CopyValue(o, map, depth + 1));
                return n;
            }
            if (!Serializable(t)) return v;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, t, map, depth + 1);
            return copy;
        }
    }
}
