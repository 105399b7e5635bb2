// Stand-in for the Unity engine (not the engine itself): objects, game objects, components, transforms,
// coroutine handles and the inspector attributes. The frame loop and lifecycle calls live in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        public HideFlags hideFlags { get; set; }

        public string name
        {
            get => this is Component c && c.gameObject is object ? c.gameObject.name : _name;
            set { if (this is Component c && c.gameObject is object) c.gameObject.name = value; else _name = value; }
        }

        internal static bool Dead(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => a is null ? Dead(b) : b is null ? a.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        internal Object CloneRaw() => (Object)MemberwiseClone();

        /// <summary>Components (or game objects) on active game objects, in creation order.</summary>
        public static Object[] FindObjectsOfType(Type type) => type == typeof(GameObject)
            ? EngineHost.objects.Where(g => !g.destroyed && g.activeInHierarchy).ToArray<Object>()
            : EngineHost.components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray<Object>();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original);
        /// <summary>
        /// Both destroy at once here, whereas in Unity Destroy waits until the end of the current
        /// frame and only DestroyImmediate acts at once.
        /// </summary>
        public static void Destroy(Object obj) => EngineHost.DestroyNow(obj);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; internal set; }
        public bool activeSelf { get; internal set; } = true;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            EngineHost.objects.Add(this);
            if (withTransform) AddComponent(typeof(Transform));
        }

        public bool activeInHierarchy => activeSelf && (transform?.parentRef is null || transform.parentRef.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            EngineHost.HierarchyChanged(this);
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws for an undefined
        /// tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            EngineHost.objects.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform t)
            {
                if (transform is object) { components[components.IndexOf(transform)] = t; t.TakeOver(transform); }
                else components.Insert(0, t);
                transform = t;
            }
            else components.Add(c);
            EngineHost.SerializerDefaults(c, 0);
            EngineHost.Register(c);
            EngineHost.Refresh(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && !c.destroyed) return t; return default; }
        public T GetComponentInChildren<T>(bool includeInactive = false) => Below(includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Below(includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform p = transform; p is object; p = p.parentRef)
                if (p.gameObject.activeInHierarchy && p.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }

        internal IEnumerable<Component> Below(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in components.ToArray()) if (!c.destroyed) yield return c;
            foreach (Transform ch in transform.children.ToArray())
                foreach (Component c in ch.gameObject.Below(includeInactive)) yield return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string t) => gameObject.tag == t;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        // Lifecycle state kept by the host: waiting for the next frame step, Awake done, OnEnable in effect, Start done.
        internal bool lcPending, lcAwoken, lcEnabled, lcStarted;

        /// <summary>Called by the host once per frame step, after LateUpdate, on components of active game objects.</summary>
        protected internal virtual void OnEngineFrame() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; EngineHost.Refresh(this); } }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, typeof(MonoBehaviour));
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return EngineHost.StartRoutine(this, (IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(IEnumerator routine) => EngineHost.StopRoutines(this, c => c.root == routine);
        public void StopAllCoroutines() => EngineHost.StopRoutines(this, c => true);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentRef; set => SetParent(value); }
        public Vector3 position
        {
            // Only the parents' positions add up. Parent rotation and scale, which move children
            // in Unity, play no part here.
            get => parentRef is null ? localPosition : parentRef.position + localPosition;
            set => localPosition = parentRef is null ? value : value - parentRef.position;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            parentRef?.children.Remove(this);
            parentRef = p;
            p?.children.Add(this);
            // Keeps only the world position, while Unity also adjusts local rotation and scale so
            // the world rotation and scale stay the same.
            if (worldPositionStays) position = world;
            EngineHost.HierarchyChanged(gameObject);
        }

        public void Translate(Vector3 translation) => position += translation;

        // A Transform subtype (RectTransform) added to a game object replaces its transform in place.
        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition; localScale = old.localScale;
            parentRef = old.parentRef; children = old.children;
            foreach (Transform ch in children) ch.parentRef = this;
            if (parentRef is object) parentRef.children[parentRef.children.IndexOf(old)] = this;
            old.destroyed = true;
            EngineHost.components.Remove(old);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
        internal bool done, running;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes in the same frame step after LateUpdate (in the next step if yielded at that point).</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Only two of Unity's flags exist here.
    /// </summary>
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1 }

    public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8f) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>Recorded only: AddComponent does not add the required components.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(params Type[] types) { } }
}
