// Stand-in for the Unity engine: Object (with Unity's null semantics), GameObject, Component,
// Behaviour, MonoBehaviour and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>
        /// Only GameObjects can be cloned here. Unity's Instantiate takes any Object and, given a
        /// component, clones that component's whole GameObject and returns the matching component
        /// of the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => Cloner.Instantiate(original, null, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
            => Cloner.Instantiate(original, position, rotation);

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            foreach (Object o in Engine.FindObjects(typeof(T), includeInactive)) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
            => Engine.FindObjects(typeof(T), includeInactive).ConvertAll(o => (T)o).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefabRoot;
        bool m_Active = true;
        Transform m_Transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.Attach(this);
            this.components.Add(m_Transform);
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !destroyed && m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);
        internal bool IsPrefab => m_Transform.root.gameObject.isPrefabRoot;
        internal void SetActiveSilently(bool value) { m_Active = value; }

        public void SetActive(bool value)
        {
            // Calling SetActive on a destroyed GameObject is silently ignored here, whereas Unity
            // throws a MissingReferenceException.
            if (destroyed || m_Active == value) return;
            m_Active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = AddComponentSilently(type);
            if (c != null) Engine.RefreshComponent(c);
            return c;
        }

        internal Component AddComponentSilently(Type type)
        {
            if (type == typeof(Transform)) return null;
            Component c;
            // RequireComponent is never read, so only the requested type is added. Unity's
            // AddComponent also adds any missing components that a RequireComponent attribute on
            // the type names.
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e) { Debug.LogError($"AddComponent {type.Name} failed: {(e.InnerException ?? e).Message}"); return null; }
            c.Attach(this);
            components.Add(c);
            Engine.Register(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>(); Collect(r, includeInactive, true); return r.Count > 0 ? r[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var r = new List<T>(); Collect(r, includeInactive); return r.ToArray(); }

        // Depth first, this object first; inactive objects are skipped unless includeInactive.
        void Collect<T>(List<T> result, bool includeInactive, bool firstOnly = false)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (!c.destroyed && c is T t) { result.Add(t); if (firstOnly) return; }
            foreach (Transform child in m_Transform)
            {
                child.gameObject.Collect(result, includeInactive, firstOnly);
                if (firstOnly && result.Count > 0) return;
            }
        }

        public void SendMessage(string methodName)
        {
            if (!Engine.SendToObject(this, methodName, Array.Empty<object>()))
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject go in Engine.SceneObjects(false))
                    if (go.transform.parent == null && go.name == parts[0])
                    {
                        Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (GameObject go in Engine.SceneObjects(false)) if (go.name == name) return go;
            return null;
        }
    }

    public class Component : Object
    {
        GameObject m_GameObject;
        internal bool engineLive;

        internal void Attach(GameObject go) { m_GameObject = go; }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        /// <summary>
        /// Read-only here. Unity's Component.tag can also be set, which changes the GameObject's
        /// tag.
        /// </summary>
        public string tag { get => m_GameObject.tag; }

        // Engine-side reaction when the component starts / stops being live in the scene
        // (a script's OnEnable / OnDisable, audio playOnAwake, ...).
        internal virtual bool WantsLive => true;
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineFrame() { }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (gameObject != null) Engine.RefreshComponent(this); }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
        internal override bool WantsLive => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakeCalled, startCalled;

        internal override void EngineEnable() => Engine.Call(this, "OnEnable");
        internal override void EngineDisable() => Engine.Call(this, "OnDisable");

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName, Array.Empty<object>());
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            if (!gameObject.activeInHierarchy) { Scheduler.InactiveError(this, methodName); return null; }
            IEnumerator routine = Engine.Invoke(this, m, Array.Empty<object>()) as IEnumerator;
            return routine == null ? null : Scheduler.Start(this, routine, methodName);
        }

        /// <summary>
        /// Only the by-name overload exists here. Unity can also stop a routine given its
        /// IEnumerator or its Coroutine.
        /// </summary>
        public void StopCoroutine(string methodName) => Scheduler.Stop(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Scheduler.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time);
    }

    // ---- Script attributes (editor information; nothing reads them here) ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type t0) { }
        public RequireComponent(Type t0, Type t1) { }
        public RequireComponent(Type t0, Type t1, Type t2) { }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
