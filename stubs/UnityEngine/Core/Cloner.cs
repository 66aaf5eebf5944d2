// Stand-in for UnityEngine's Instantiate: clones hierarchies and re-points internal references (engine replacement; not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> engineTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };

        // Fields the engine copies: every instance field declared below the engine's own base classes, except events/delegates and [NonSerialized].
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            // Private fields without [SerializeField], including auto-property backing fields, are
            // copied here too; Unity's Instantiate carries over only fields its serializer handles
            // (public or [SerializeField]), so such private fields are not copied by Unity.
            for (Type t = type; t != null && !engineTypes.Contains(t); t = t.BaseType)
                list.AddRange(t.GetFields(Flags).Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly));
            return fieldCache[type] = list.ToArray();
        }

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go: return CloneHierarchy(go, parent);
                case Component c:
                    {
                        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                        CloneHierarchy(c.gameObject, parent, map);
                        return (Object)map[c];
                    }
                default:
                    {
                        Object copy = original.CloneShallow();
                        copy.destroyed = false;
                        copy.destroyPending = false;
                        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
                        foreach (FieldInfo f in Fields(copy.GetType())) f.SetValue(copy, CopyValue(f.GetValue(original), map));
                        copy.name = original.name + "(Clone)";
                        return copy;
                    }
            }
        }

        static GameObject CloneHierarchy(GameObject original, Transform parent, Dictionary<object, object> map = null)
        {
            map ??= new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CreateCopies(original, map, pairs);
            root.name = original.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                if (from is Behaviour b) ((Behaviour)to).EnabledField = b.enabled;
                foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
            if (parent != null) { root.transform.parentInternal = parent; parent.children.Add(root.transform); }
            root.transform.CopyLocalFrom(original.transform);
            Lifecycle.RefreshHierarchy(root);
            return root;
        }

        static GameObject CreateCopies(GameObject original, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(original.name, false) { tag = original.tag, layer = original.layer };
            copy.SetActiveSilently(original.activeSelf);
            map[original] = copy;
            foreach (Component c in original.ComponentList)
            {
                if (c.destroyed) continue;
                Component n = Lifecycle.Construct(c.GetType(), copy);
                GameObject.Attach(n, copy);
                map[c] = n;
                if (!(c is Transform)) pairs.Add((c, n));
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject cc = CreateCopies(child.gameObject, map, pairs);
                cc.transform.parentInternal = copy.transform;
                copy.transform.children.Add(cc.transform);
                cc.transform.CopyLocalFrom(child);
            }
            return copy;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case string _: return value;
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case Array arr:
                    {
                        if (map.TryGetValue(arr, out object done)) return done;
                        var copy = (Array)arr.Clone();
                        map[arr] = copy;
                        // Arrays of rank above one are cloned shallowly here, while Unity's
                        // serializer does not serialize multidimensional arrays, so Unity's
                        // Instantiate does not carry them over.
                        if (arr.Rank == 1 && !arr.GetType().GetElementType().IsPrimitive)
                            for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                        return copy;
                    }
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsPointer) return value;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (map.TryGetValue(value, out object done)) return done;
                var copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Dictionaries are deep-copied here, but Unity's serializer does not serialize
            // Dictionary fields, so Unity's Instantiate does not copy them.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                if (map.TryGetValue(value, out object done)) return done;
                var copy = (IDictionary)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (DictionaryEntry e in (IDictionary)value) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return copy;
            }
            bool serializableClass = t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");
            if (t.IsValueType || serializableClass)
            {
                // A [Serializable] object reached twice becomes one shared copy here; Unity's
                // serializer stores such fields by value unless [SerializeReference] is used, so a
                // Unity clone gets separate copies.
                if (!t.IsValueType && map.TryGetValue(value, out object done)) return done;
                object copy = t.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(t);
                if (!t.IsValueType) map[value] = copy;
                FieldInfo[] fields = AllFields(t);
                if (fields.Length == 0) return value;
                foreach (FieldInfo f in fields) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            // Objects of other classes keep the same reference in the clone here, whereas Unity
            // does not serialize fields of such types and so does not copy them.
            return value;
        }

        static readonly Dictionary<Type, FieldInfo[]> allFieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] AllFields(Type type)
        {
            if (allFieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                list.AddRange(t.GetFields(Flags));
            return allFieldCache[type] = list.ToArray();
        }
    }
}
