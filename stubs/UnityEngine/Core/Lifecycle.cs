// Stand-in for UnityEngine's message dispatch and object lifecycle (engine replacement; not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo Find(Type type, string name, int argc)
        {
            if (cache.TryGetValue((type, name, argc), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(Flags).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == argc);
            return cache[(type, name, argc)] = m;
        }

        internal static object Send(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            return m == null ? null : Invoke(m, target, null);
        }

        internal static object Send(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, 1);
            if (m == null) return Send(target, name);
            if (arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return null;
            return Invoke(m, target, new[] { arg });
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }
    }

    internal static class Lifecycle
    {
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();

        internal static Component Construct(Type type, GameObject go)
        {
            GameObject previous = Component.constructing;
            Component.constructing = go;
            try { return (Component)Activator.CreateInstance(type, true); }
            finally { Component.constructing = previous; }
        }

        internal static void Refresh(Component c)
        {
            if (c.destroyed || c.owner == null || !(c is MonoBehaviour mb)) return;
            bool active = c.owner.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
                if (mb.destroyed) return;
                active = c.owner.activeInHierarchy;
            }
            bool want = active && mb.enabled;
            if (want && !mb.enabledState)
            {
                mb.enabledState = true;
                if (!mb.started && !mb.startQueued) { mb.startQueued = true; pendingStart.Add(mb); }
                Messages.Send(mb, "OnEnable");
            }
            else if (!want && mb.enabledState)
            {
                mb.enabledState = false;
                Messages.Send(mb, "OnDisable");
            }
            if (!active) mb.StopAllCoroutines();
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (GameObject g in go.SelfAndDescendants(true).ToList())
                foreach (Component c in g.ComponentList.ToArray()) Refresh(c);
        }

        internal static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.enabledState || DestroyPending(mb)) continue;
                    mb.started = true;
                    if (Messages.Send(mb, "Start") is IEnumerator routine && mb.enabledState) mb.StartCoroutine(routine);
                }
            }
        }

        // Unity skips Start for an object destroyed before its first frame (the singleton "Destroy(gameObject) in Awake" pattern).
        static bool DestroyPending(Component c)
        {
            if (c.destroyPending) return true;
            for (Transform t = c.transform; t != null; t = t.parentInternal)
                if (t.gameObject.destroyPending) return true;
            return false;
        }

        internal static void Broadcast(string message)
        {
            foreach (GameObject go in GameObject.AllList.ToArray())
            {
                if (go.destroyed) continue;
                foreach (Component c in go.ComponentList.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabledState && mb.started) Messages.Send(mb, message);
            }
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                List<GameObject> tree = go.SelfAndDescendants(true).ToList();
                foreach (GameObject g in tree)
                    foreach (Component c in g.ComponentList.ToArray()) Disable(c);
                foreach (GameObject g in tree)
                    foreach (Component c in g.ComponentList.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Send(mb, "OnDestroy");
                Transform tr = go.transform;
                if (tr?.parentInternal != null) { tr.parentInternal.children.Remove(tr); tr.parentInternal = null; }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.ComponentList) c.destroyed = true;
                    GameObject.AllList.Remove(g);
                }
            }
            else if (o is Component c)
            {
                Disable(c);
                if (c is MonoBehaviour mb && mb.awoken) Messages.Send(mb, "OnDestroy");
                c.destroyed = true;
                c.owner?.ComponentList.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Disable(Component c)
        {
            if (c is MonoBehaviour mb && mb.enabledState && !mb.destroyed)
            {
                mb.enabledState = false;
                mb.StopAllCoroutines();
                Messages.Send(mb, "OnDisable");
            }
        }
    }
}
