// Engine stand-in (not Unity): the object model of the engine, enough of it for the project's scripts
// to run as they would in a player. Classes are partial so that each part of the stand-in adds the
// members its callers need in a file of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Host.ScheduleDestroy(obj);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject go in Host.Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T found && c) return found;
            }
            return null;
        }

        public static GameObject Instantiate(GameObject original) { return original.Clone(null); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObjectRef = this;
            components.Add(t);
            Host.Objects.Add(this);
            foreach (Type type in types) AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Host.ActiveChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Host.Awaken(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children) child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// Only an exact name matches here, while Unity's Find also takes a path whose parts are
        /// separated by slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Host.Objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        /// <summary>Calls the method of that name on every MonoBehaviour of this object, as Unity does.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == methodName && mi.GetParameters().Length <= 1);
                    if (m == null) continue;
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                    received = true;
                    break;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>A copy of this object and its children, each component's fields copied.</summary>
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.tag = tag;
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            if (parent != null) copy.transform.SetParent(parent);
            Dictionary<object, object> map = new Dictionary<object, object> { { this, copy }, { transform, copy.transform } };
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            foreach (Component c in components.Skip(1))
            {
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObjectRef = copy;
                made.name = copy.name;
                copy.components.Add(made);
                map[c] = made;
                pairs.Add((c, made));
            }
            foreach (Transform child in transform.children.ToArray()) map[child] = child.gameObject.Clone(copy.transform).transform;
            foreach ((Component from, Component to) in pairs)
            {
                // Every instance field is copied here, private and non-serialized ones included,
                // whereas Unity's Instantiate copies only serialized fields.
                for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(from);
                        f.SetValue(to, v != null && map.TryGetValue(v, out object mapped) ? mapped : v);
                    }
            }
            foreach ((Component _, Component to) in pairs)
                if (to is MonoBehaviour mb)
                {
                    mb.awoken = mb.started = false;
                    if (copy.activeInHierarchy) Host.Awaken(mb);
                }
            return copy;
        }
    }

    public partial class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public override string name { get { return gameObjectRef?.name ?? base.name; } set { base.name = value; } }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }
    }

    public partial class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentRef;

        public Vector3 localPosition;

        public Transform parent { get { return parentRef; } }
        public Transform root { get { return parentRef == null ? this : parentRef.root; } }

        /// <summary>
        /// World position here is just the sum of the local positions up the hierarchy, because
        /// there is no rotation or scale, which Unity also applies.
        /// </summary>
        public Vector3 position
        {
            get { return parentRef == null ? localPosition : parentRef.position + localPosition; }
            set { localPosition = parentRef == null ? value : value - parentRef.position; }
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentRef?.children.Remove(this);
            parentRef = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public partial class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                    Host.CallMessage(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        /// <summary>Calls the method of that name after <paramref name="time"/> seconds.</summary>
        public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitingOn;
        internal bool stopped;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
