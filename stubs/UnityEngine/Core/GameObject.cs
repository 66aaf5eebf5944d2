// Stand-in for UnityEngine's GameObject (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// GameObject in this stub has no CompareTag, public SendMessage, BroadcastMessage or
    /// GetComponentsInParent, all of which Unity's GameObject provides.
    /// </summary>
    public sealed class GameObject : Object
    {
        static readonly List<GameObject> all = new List<GameObject>();
        internal static IEnumerable<GameObject> AllObjects => all.Where(g => !g.destroyed).ToArray();
        internal static List<GameObject> AllList => all;

        internal readonly List<Component> ComponentList = new List<Component>();
        bool _activeSelf = true;
        internal bool dontDestroyOnLoad;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            all.Add(this);
            if (withTransform) Attach(new Transform(), this);
        }

        internal static Component Attach(Component c, GameObject go)
        {
            c.owner = go;
            if (c is Transform) go.ComponentList.Insert(0, c); else go.ComponentList.Add(c);
            return c;
        }

        public Transform transform => ComponentList.Count > 0 ? ComponentList[0] as Transform : null;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentInternal)
                    if (!t.gameObject._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || _activeSelf == value) return;
            _activeSelf = value;
            Lifecycle.RefreshHierarchy(this);
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform old = transform;
                if (old != null && old.GetType() == type) return old;
                Transform t = (Transform)Lifecycle.Construct(type, this);
                ComponentList.Remove(old);
                Attach(t, this);
                if (old != null) { t.TakeOver(old); old.destroyed = true; }
                return t;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && !r.m_Type0.IsAbstract && !r.m_Type0.IsInterface && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = Lifecycle.Construct(type, this);
            Attach(c, this);
            Lifecycle.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in ComponentList) if (c is T t && !c.destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() => ComponentList.Where(c => !c.destroyed).OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            Transform tr = transform;
            if (tr == null) yield break;
            foreach (Transform child in tr.children.ToArray())
                foreach (GameObject g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject g in SelfAndDescendants(includeInactive))
            {
                T t = g.GetComponent<T>();
                if (t != null) return t;
            }
            return default;
        }

        /// <summary>
        /// Only the overload with includeInactive exists on GameObject here; Unity's GameObject
        /// also has a parameterless GetComponentsInChildren.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        /// <summary>
        /// Only the overload with includeInactive exists on GameObject here; Unity's GameObject
        /// also has a parameterless GetComponentInParent.
        /// </summary>
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parentInternal)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.Trim('/').Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject go in all)
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentInternal;
                    ok = t != null && t.gameObject.name == parts[i];
                }
                if (ok && rooted && t.parentInternal != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            all.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();

        internal void SendMessageInternal(string method, object arg)
        {
            foreach (Component c in ComponentList.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled)
                    Messages.Send(mb, method, arg);
        }
    }
}
