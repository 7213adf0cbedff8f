// Stand-in for the Unity engine's core: objects and their lifetime, GameObjects, components, behaviours and their
// lifecycle messages, transforms, time, coroutines, Invoke, trigger overlaps of box colliders, Rigidbody velocity and
// scenes. No renderer and no physics beyond these. Engine (at the end) is stand-in-only: the start drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public enum Space { World, Self }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Object {
        internal bool destroyed;
        string objName;
        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b) {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Engine.Clone(original, position, rotation, null);
        }
        public static void Destroy(Object obj, float t = 0f) {
            if (obj) Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj) {
            GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
            // This marks the whole root hierarchy as kept, even when obj sits under a parent.
            // Unity applies DontDestroyOnLoad only to root GameObjects and otherwise just warns.
            if (g) g.transform.root.gameObject.kept = true;
        }
        public static T[] FindObjectsOfType<T>() where T : Object {
            var found = new List<T>();
            foreach (GameObject root in Engine.roots.ToArray())
                foreach (GameObject g in root.Tree())
                    if (g.activeInHierarchy) {
                        if (g is T gt) found.Add(gt);
                        found.AddRange(g.components.OfType<T>());
                    }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, prefab;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool root) {
            this.name = name;
            // Every GameObject gets a RectTransform in this stub, where Unity gives a plain
            // Transform to objects that are not UI.
            transform = new RectTransform();
            transform.go = this;
            components.Add(transform);
            if (root) Engine.roots.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool InPrefab { get { return transform.root.gameObject.prefab; } }
        internal bool Live { get { return activeInHierarchy && !InPrefab && !destroyed; } }

        public void SetActive(bool value) {
            if (active == value) return;
            bool was = Live;
            active = value;
            Engine.LivenessChanged(this, was);
        }

        internal IEnumerable<GameObject> Tree() {
            yield return this;
            foreach (Transform c in transform.children.ToArray())
                foreach (GameObject g in c.go.Tree()) yield return g;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            // While a scene is being built, Awake and OnEnable wait until the scene's new roots
            // are activated after the build. Unity runs Awake inside AddComponent on an active
            // GameObject.
            if (Live && !Engine.Loading && c is MonoBehaviour b) {
                Engine.Awake(b);
                if (b.enabled) Engine.Enable(b);
            }
            return c;
        }
        internal void Attach(Component c) {
            c.go = this;
            components.Add(c);
            Engine.Register(c);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }
        void Collect<T>(List<T> found, bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform c in transform.children.ToArray()) c.go.Collect(found, includeInactive);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            // The options argument is ignored, so a message that no method receives passes
            // silently, where Unity logs an error under RequireReceiver.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b) Engine.Call(b, methodName, value, true);
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
    }

    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component {
        internal bool enabledField = true, awoken, started;
        public bool enabled {
            get { return enabledField; }
            set {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour b && awoken && go.Live) {
                    if (value) Engine.Enable(b); else Engine.Call(b, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled { get { return enabledField && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour {
        public void Invoke(string methodName, float time) {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time });
        }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.routines.Remove(routine); }
        public Coroutine StartCoroutine(string methodName, object value = null) {
            MethodInfo m = Engine.Method(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 position {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) {
            Vector3 local = lp + lr * Vector3.Scale(ls, p);
            return parentT == null ? local : parentT.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 local = (parentT == null ? p : parentT.InverseTransformPoint(p)) - lp;
            local = Quaternion.Inverse(lr) * local;
            return new Vector3(local.x / ls.x, local.y / ls.y, local.z / ls.z);
        }
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == parentT) return;
            bool was = go.Live;
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!go.prefab) Engine.roots.Add(go);
            if (worldPositionStays) {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(wsc.x / ps.x, wsc.y / ps.y, wsc.z / ps.z);
            }
            Engine.LivenessChanged(go, was);
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waiting;
        internal bool done;
    }
    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; }
    }

    public class Collider : Component {
        public bool enabled = true;
        internal virtual Engine.Box WorldBox { get { return new Engine.Box(transform.position, transform.lossyScale); } }
    }
    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        /// <summary>
        /// The trigger test uses this axis-aligned box, which encloses the rotated collider.
        /// Rotated boxes can therefore register overlaps that Unity's exact oriented test would
        /// not.
        /// </summary>
        internal override Engine.Box WorldBox {
            get {
                Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
                Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Engine.Box(transform.TransformPoint(center), ext * 2f);
            }
        }
    }
    public class Rigidbody : Component {
        public float mass = 1f;
        public bool useGravity = true;
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            bool instant = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange;
            bool massless = mode == ForceMode.Acceleration || mode == ForceMode.VelocityChange;
            // Force and Acceleration are scaled by the current step's Time.deltaTime and change
            // velocity at once, where Unity uses the fixed timestep and applies forces at the next
            // physics update.
            velocity += force * (instant ? 1f : Time.deltaTime) / (massless ? 1f : mass);
        }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
                                      float upwardsModifier = 0f, ForceMode mode = ForceMode.Force) {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = transform.position - from;
            float dist = dir.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 0 ? dir / dist : Vector3.up) * explosionForce * falloff, mode);
        }
    }

    public static class Engine {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }
        class Scene { public string name; public Action build; }
        internal struct Box {
            public Vector3 min, max;
            public Box(Vector3 center, Vector3 size) { min = center - size * 0.5f; max = center + size * 0.5f; }
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<int, Scene> scenes = new Dictionary<int, Scene>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static HashSet<long> touching = new HashSet<long>();
        static AsyncOperation pendingLoad;
        static int pendingScene = -1;

        public static bool Loading { get; private set; }
        public static int ActiveScene { get; private set; } = -1;
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void RegisterScene(int index, string name, Action build) { scenes[index] = new Scene { name = name, build = build }; }
        public static int SceneIndex(string name) { return scenes.First(s => s.Value.name == name).Key; }

        public static GameObject Prefab(string name) { return new GameObject(name, false) { prefab = true }; }

        public static void Reset() {
            foreach (GameObject g in roots.ToArray()) DestroyNow(g);
            roots.Clear(); components.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear();
            scenes.Clear(); toStart.Clear(); touching.Clear(); Errors.Clear();
            pendingLoad = null; pendingScene = -1; ActiveScene = -1; Loading = false;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
        }

        internal static AsyncOperation RequestLoad(int index) {
            pendingScene = index;
            return pendingLoad = new AsyncOperation();
        }

        public static void Step(float seconds) {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            // FixedUpdate and the velocity integration run exactly once per Step, whatever its
            // length, unlike Unity, which runs them zero or more times per frame on a fixed
            // timestep. Bodies only move; there is no collision response.
            Broadcast("FixedUpdate");
            foreach (Rigidbody rb in components.OfType<Rigidbody>().ToArray())
                if (rb.go.Live) {
                    if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
                    rb.transform.position += rb.velocity * Time.deltaTime;
                }
            Triggers();
            Broadcast("Update");
            foreach (Coroutine c in routines.ToArray()) {
                if (c.done || !routines.Contains(c)) continue;
                if (!c.owner || !c.owner.go.activeInHierarchy) { routines.Remove(c); continue; }
                if (c.waiting != null && !c.waiting()) continue;
                Resume(c);
            }
            foreach (Invocation i in invokes.ToArray()) {
                if (!invokes.Contains(i) || i.at > Time.time) continue;
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            Broadcast("LateUpdate");
            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time) { destroys.Remove(d); DestroyNow(d.Key); }
            if (pendingScene >= 0) LoadNow();
            Input.EndFrame();
        }

        static void LoadNow() {
            int index = pendingScene;
            AsyncOperation op = pendingLoad;
            pendingScene = -1;
            foreach (GameObject g in roots.ToArray()) if (!g.kept) DestroyNow(g);
            var before = new HashSet<GameObject>(roots);
            Loading = true;
            try { scenes[index].build(); } finally { Loading = false; }
            ActiveScene = index;
            foreach (GameObject g in roots.ToArray()) if (!before.Contains(g) && g.Live) Activate(g);
            op.isDone = true;
        }

        static void RunStarts() {
            while (toStart.Count > 0) {
                MonoBehaviour b = toStart[0];
                toStart.RemoveAt(0);
                if (!b || b.started) continue;
                if (!b.enabled || !b.go.Live) continue;
                b.started = true;
                Call(b, "Start");
            }
        }

        static void Broadcast(string message) {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && b.started && b.enabledField && b.go.Live) Call(b, message);
        }

        internal static void Register(Component c) { components.Add(c); }

        internal static void Awake(MonoBehaviour b) {
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
        }
        internal static void Enable(MonoBehaviour b) {
            Call(b, "OnEnable");
            if (!b.started && !toStart.Contains(b)) toStart.Add(b);
        }

        static void Activate(GameObject g) {
            foreach (GameObject t in g.Tree().Where(t => t.Live).ToArray())
                foreach (MonoBehaviour b in t.components.OfType<MonoBehaviour>().ToArray()) {
                    if (b.destroyed || !t.Live) continue;
                    Awake(b);
                    if (b.enabled && !b.destroyed && t.Live) Enable(b);
                }
        }

        internal static void LivenessChanged(GameObject g, bool was) {
            if (Loading || was == g.Live) return;
            if (g.Live) { Activate(g); return; }
            foreach (GameObject t in WasLive(g).ToArray())
                foreach (MonoBehaviour b in t.components.OfType<MonoBehaviour>().ToArray()) {
                    routines.RemoveAll(r => r.owner == b);
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
                }
        }

        static IEnumerable<GameObject> WasLive(GameObject g) {
            yield return g;
            foreach (Transform c in g.transform.children.ToArray())
                if (c.go.active) foreach (GameObject t in WasLive(c.go)) yield return t;
        }

        internal static void DestroyNow(Object obj) {
            if (!obj) return;
            if (obj is Component c) {
                if (c is Transform) { DestroyNow(c.go); return; }
                if (c is MonoBehaviour b && b.awoken) {
                    if (b.enabled && b.go.Live) Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                }
                Forget(c);
                c.go.components.Remove(c);
                return;
            }
            var g = (GameObject)obj;
            GameObject[] tree = g.Tree().ToArray();
            foreach (GameObject t in tree)
                foreach (MonoBehaviour b in t.components.OfType<MonoBehaviour>().ToArray())
                    if (b.awoken && b.enabled && t.Live) Call(b, "OnDisable");
            foreach (GameObject t in tree)
                foreach (MonoBehaviour b in t.components.OfType<MonoBehaviour>().ToArray())
                    if (b.awoken) Call(b, "OnDestroy");
            if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform); else roots.Remove(g);
            foreach (GameObject t in tree) {
                foreach (Component tc in t.components) Forget(tc);
                t.destroyed = true;
            }
        }

        static void Forget(Component c) {
            c.destroyed = true;
            components.Remove(c);
            if (c is MonoBehaviour b) {
                routines.RemoveAll(r => r.owner == b);
                invokes.RemoveAll(i => i.owner == b);
                toStart.Remove(b);
            }
        }

        internal static MethodInfo Method(Type type, string name) {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[key] = m;
        }

        internal static void Call(MonoBehaviour b, string name, object arg = null, bool withArg = false) {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1) {
                Type pt = ps[0].ParameterType;
                args = new[] { arg == null || pt.IsInstanceOfType(arg) ? arg
                    : pt.IsEnum ? Enum.ToObject(pt, arg) : Convert.ChangeType(arg, pt) };
            }
            try {
                object result = m.Invoke(b, args);
                // Any message method that returns an IEnumerator becomes a coroutine in this stub,
                // Update and Awake included, while Unity allows that only for Start and some event
                // messages.
                if (result is IEnumerator e) StartRoutine(b, e);
            } catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }

        public static void Report(Exception ex) {
            Errors.Add(ex);
            Console.Error.WriteLine("Exception: " + ex);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine) {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c) {
            c.waiting = null;
            while (c.stack.Count > 0) {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); } catch (Exception ex) { Report(ex); more = false; c.stack.Clear(); }
                if (!more) { if (c.stack.Count > 0) c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { float until = Time.time + w.seconds; c.waiting = () => Time.time >= until; }
                else if (y is Coroutine other) c.waiting = () => other.done || !routines.Contains(other);
                else if (y is AsyncOperation op) c.waiting = () => op.isDone;
                return;
            }
            c.done = true;
            routines.Remove(c);
        }

        /// <summary>
        /// Any two enabled colliders on different live GameObjects that start to overlap raise
        /// OnTriggerEnter on both. No isTrigger flag or Rigidbody is needed, as Unity requires, and
        /// no OnTriggerStay or OnTriggerExit is ever sent.
        /// </summary>
        static void Triggers() {
            var live = components.OfType<Collider>().Where(c => c.enabled && c.go.Live)
                .Select(c => new KeyValuePair<Collider, Box>(c, c.WorldBox))
                .OrderBy(p => p.Value.min.z).ToArray();
            var now = new HashSet<long>();
            var entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Length; i++) {
                Box a = live[i].Value;
                for (int j = i + 1; j < live.Length && live[j].Value.min.z <= a.max.z; j++) {
                    Box b = live[j].Value;
                    if (live[i].Key.go == live[j].Key.go || b.min.x > a.max.x || b.max.x < a.min.x
                        || b.min.y > a.max.y || b.max.y < a.min.y) continue;
                    int h1 = live[i].Key.GetHashCode(), h2 = live[j].Key.GetHashCode();
                    long key = ((long)Math.Min(h1, h2) << 32) | (uint)Math.Max(h1, h2);
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add(new KeyValuePair<Collider, Collider>(live[i].Key, live[j].Key));
                }
            }
            touching = now;
            foreach (var p in entered) {
                if (p.Key.go.Live && p.Value.go.Live) Send(p.Key.go, p.Value);
                if (p.Key.go.Live && p.Value.go.Live) Send(p.Value.go, p.Key);
            }
        }

        static void Send(GameObject g, Collider other) {
            // Disabled behaviours get no OnTriggerEnter in this stub, whereas Unity also delivers
            // trigger messages to disabled MonoBehaviours.
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                if (b.enabled && !b.destroyed) Call(b, "OnTriggerEnter", other, true);
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent) {
            GameObject source = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            else roots.Add(copy);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!Loading && copy.Live) Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
            var g = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) {
                GameObject cg = CloneTree(child.go, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (t == typeof(Behaviour) && f.Name != "enabledField") continue;
                    if (t == typeof(Transform) && (f.Name == "parentT" || f.Name == "children")) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map) {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a) {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType) {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(CopyValue(e, map));
                return copy;
            }
            // UnityEvents come out empty on a clone, whereas Unity's Instantiate copies their
            // persistent listeners.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
            // Any other value, such as an instance of a plain class or a dictionary, is shared by
            // reference between the original and the clone. Unity deep-copies serializable classes
            // and leaves unserialized types at their initial values.
            return v;
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex { get; internal set; }
    }
    public static class SceneManager {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.ActiveScene }; }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }
        /// <summary>
        /// An unregistered name throws from First in this stub, where Unity logs an error that the
        /// scene is not in the build and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName) { LoadScene(Engine.SceneIndex(sceneName)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestLoad(sceneBuildIndex); }
    }
}
