// Stand-in for UnityEngine's Object, ScriptableObject and TextAsset (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal bool destroyed;
        internal bool destroyPending;
        readonly int id = ++nextId;
        string _name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) { _name = value ?? ""; }

        /// <summary>
        /// Only the name is returned here, unlike Unity, which appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        internal Object CloneShallow() => (Object)MemberwiseClone();

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            // Other objects, such as ScriptableObject or TextAsset, are marked destroyed at once
            // here, whereas Unity defers every Destroy to the end of the frame.
            if (obj is GameObject || obj is Component)
            {
                if (obj is Transform) { Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead."); return; }
                if (obj.destroyPending) return;
                obj.destroyPending = true;
                Lifecycle.pendingDestroy.Add(obj);
            }
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            Transform root = go.transform;
            while (root.parent != null) root = root.parent;
            root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

        public static Object FindAnyObjectByType(Type type)
        {
            foreach (GameObject go in GameObject.AllObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.ComponentList)
                    if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) return c;
            }
            return null;
        }

        public static T FindAnyObjectByType<T>() where T : Object => (T)FindAnyObjectByType(typeof(T));
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// A plain constructor call here sends no Awake or OnEnable, unlike Unity, which runs them
        /// on the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class TextAsset : Object
    {
        readonly string _text;
        public TextAsset(string text) { _text = text ?? ""; }
        public string text => _text;
        public override string ToString() => _text;
    }
}
