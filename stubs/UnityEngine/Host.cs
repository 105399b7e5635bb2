// Stand-in for the Unity engine (not the engine itself): the host API. A host builds a scene in code
// (new GameObject, AddComponent, set fields), then calls EngineHost.Step/StepSeconds/RunUntil to run frames
// of 1/60 s and feeds input with Click, KeyDown and SetAxis; Reset starts over. Log holds every Debug line,
// Exceptions what scripts threw. Clicks and keys last one step; components added outside a step wake at the next.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time;
        internal static int frame;
        static bool stepping;

        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Coroutine co in coroutines) co.done = true;
            objects.Clear(); components.Clear(); coroutines.Clear();
            time = 0; frame = 0;
            Input.buttonsDown.Clear(); Input.keysDown.Clear(); Input.axes.Clear(); Input.mousePosition = default;
            Screen.width = 1920; Screen.height = 1080;
            SceneManager.LastLoadedScene = null;
            Log.Clear(); Exceptions.Clear();
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) StepOne(); }
        public static void StepSeconds(float seconds) => Step((int)Math.Ceiling(seconds * 60.0 - 1e-3));
        public static bool RunUntil(Func<bool> cond, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++) { if (cond()) return true; StepOne(); }
            return cond();
        }

        public static void SetMousePosition(Vector3 screen) => Input.mousePosition = screen;
        public static void Click(int button = 0) => Input.buttonsDown.Add(button);
        public static void Click(Vector3 screen, int button = 0) { SetMousePosition(screen); Click(button); }
        public static void KeyDown(string key) => Input.keysDown.Add(key);
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;

        static void StepOne()
        {
            stepping = true;
            try
            {
                frame++;
                time = frame / 60.0;
                Component[] all = components.ToArray();
                foreach (Component c in all) c.lcPending = false;
                foreach (Component c in all) Refresh(c);
                foreach (Component c in components.ToArray())
                    if (!c.destroyed && c.lcEnabled && !c.lcStarted) { c.lcStarted = true; Call(c, "Start"); }
                foreach (Component c in components.ToArray()) if (!c.destroyed && c.lcEnabled && c.lcStarted) Call(c, "Update");
                RunCoroutines(false);
                foreach (Component c in components.ToArray()) if (!c.destroyed && c.lcEnabled && c.lcStarted) Call(c, "LateUpdate");
                foreach (Component c in components.ToArray())
                    if (!c.destroyed && c.gameObject.activeInHierarchy)
                        try { c.OnEngineFrame(); } catch (Exception e) { Report(e); }
                RunCoroutines(true);
            }
            finally
            {
                stepping = false;
                Input.buttonsDown.Clear(); Input.keysDown.Clear();
            }
        }

        internal static void Register(Component c)
        {
            // Unity calls Awake, and OnEnable when the component is enabled, at once when a
            // component is added to an active object, but here one registered outside a step stays
            // pending until the next step's Refresh pass.
            c.lcPending = !stepping;
            components.Add(c);
        }

        // Brings a component's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Refresh(Component c)
        {
            if (c.lcPending || c.destroyed || c.gameObject is null) return;
            if (!c.gameObject.activeInHierarchy)
            {
                if (c.lcEnabled) { c.lcEnabled = false; Call(c, "OnDisable"); }
                return;
            }
            if (!c.lcAwoken) { c.lcAwoken = true; Call(c, "Awake"); if (c.destroyed || !c.gameObject.activeInHierarchy) return; }
            bool want = !(c is Behaviour b) || b.enabled;
            if (want && !c.lcEnabled) { c.lcEnabled = true; Call(c, "OnEnable"); }
            else if (!want && c.lcEnabled) { c.lcEnabled = false; Call(c, "OnDisable"); }
        }

        internal static void HierarchyChanged(GameObject g)
        {
            if (g is null) return;
            foreach (Component c in g.Below(true).ToArray())
            {
                Refresh(c);
                if (c is MonoBehaviour mb && !c.gameObject.activeInHierarchy) StopRoutines(mb, co => true);
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> magic = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, Type stop)
        {
            for (Type t = type; t != null && t != stop; t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        static void Call(Component c, string name)
        {
            var key = (c.GetType(), name);
            if (!magic.TryGetValue(key, out MethodInfo m))
                magic[key] = m = FindMethod(c.GetType(), name, typeof(Component));
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.Write("Exception: " + e);
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Run(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && match(co)) { co.done = true; if (!co.running) coroutines.Remove(co); }
        }

        static void Run(Coroutine co)
        {
            if (co.running) return;
            co.running = true;
            try
            {
                for (int guard = 0; !co.done; guard++)
                {
                    if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
                    if (guard > 100000) { Debug.LogError("Coroutine on '" + co.owner.name + "' never waits; stopped."); co.done = true; return; }
                    IEnumerator top = co.stack.Peek();
                    bool more;
                    try { more = top.MoveNext(); }
                    catch (Exception e) { Report(e); co.done = true; return; }
                    if (co.done) return;
                    if (!more) { co.stack.Pop(); if (co.stack.Count == 0) co.done = true; continue; }
                    object y = top.Current;
                    if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                    if (y is Coroutine w && w.done) continue;
                    co.wait = y;
                    co.waitFrame = frame;
                    co.waitUntil = y is WaitForSeconds s ? time + s.seconds : 0;
                    return;
                }
            }
            finally
            {
                co.running = false;
                if (co.done) coroutines.Remove(co);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.running) continue;
                bool ready = endOfFrame ? co.wait is WaitForEndOfFrame
                    : !(co.wait is WaitForEndOfFrame) && !(co.wait is Coroutine) && co.waitFrame < frame
                      && (!(co.wait is WaitForSeconds) || time >= co.waitUntil - 1e-6);
                if (ready) Run(co);
            }
            for (bool again = true; again;)
            {
                again = false;
                foreach (Coroutine co in coroutines.ToArray())
                    if (!co.done && !co.running && co.wait is Coroutine w && w.done) { Run(co); again = true; }
            }
        }

        // ---- destroy and clone ----

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                foreach (Component c in g.components.ToArray()) Kill(c);
                g.transform.parentRef?.children.Remove(g.transform);
                g.components.Clear();
                objects.Remove(g);
            }
            else if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            else if (o is Component c) { Kill(c); c.gameObject.components.Remove(c); }
            o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.lcEnabled) { c.lcEnabled = false; Call(c, "OnDisable"); }
            if (c.lcAwoken) Call(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour mb) StopRoutines(mb, co => true);
            components.Remove(c);
        }

        // Copies the game object (or a component's game object) with its components and children. Field values are
        // copied; references into the copied hierarchy point at the copies; lists, arrays, dictionaries and
        // [Serializable] objects are copied, other references are shared.
        internal static Object Clone(Object original)
        {
            GameObject root = original is Component oc ? oc.gameObject : original as GameObject;
            if (root is null) { Object copy = original.CloneRaw(); copy.destroyed = false; return copy; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject rootCopy = CopyTree(root, null, map);
            rootCopy.name = root.name + "(Clone)";
            rootCopy.transform.localPosition = root.transform.position;
            var made = map.Values.OfType<Component>().ToList();
            foreach (Component c in made) CopyFields(c, map, 0);
            foreach (Component c in made) Register(c);
            foreach (Component c in made) Refresh(c);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            var ng = new GameObject(g.name, false) { layer = g.layer, tag = g.tag, hideFlags = g.hideFlags, activeSelf = g.activeSelf };
            map[g] = ng;
            foreach (Component c in g.components)
            {
                var nc = (Component)c.CloneRaw();
                nc.gameObject = ng;
                nc.lcAwoken = nc.lcEnabled = nc.lcStarted = false;
                ng.components.Add(nc);
                map[c] = nc;
                if (nc is Transform t) { ng.transform = t; t.children = new List<Transform>(); t.parentRef = parent; parent?.children.Add(t); }
            }
            foreach (Transform ch in g.transform.children) CopyTree(ch.gameObject, ng.transform, map);
            return ng;
        }

        static bool Framework(Type t) => t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System");
        static bool EngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && !EngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    yield return f;
        }

        static void CopyFields(object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                object v = f.GetValue(target), n = CopyValue(v, map, depth);
                if (!ReferenceEquals(v, n)) f.SetValue(target, n);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (depth > 8) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (!Framework(t) && !(v is YieldInstruction) && (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly))
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                CopyFields(copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        // The serializer's defaults: serialized null strings become "", null lists and arrays become empty.
        internal static void SerializerDefaults(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                Type ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft) || ft.IsInterface) continue;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    // A [Serializable] class field is never null after loading: the serializer creates it.
                    else if (depth < 7 && ft.IsClass && !ft.IsAbstract && !Framework(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                    { v = Activator.CreateInstance(ft); f.SetValue(target, v); SerializerDefaults(v, depth + 1); }
                }
                else if (depth < 7 && ft.IsClass && !Framework(ft) && ft.IsDefined(typeof(SerializableAttribute), false))
                    SerializerDefaults(v, depth + 1);
            }
        }
    }
}
