// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) (engine replacement; not Unity's code).
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected static void Safe(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) { calls += call; }
        public void RemoveListener(UnityAction call) { calls -= call; }
        public void RemoveAllListeners() { calls = null; }
        public void Invoke() { if (calls != null) foreach (UnityAction a in calls.GetInvocationList()) Safe(() => a()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void RemoveListener(UnityAction<T0> call) { calls -= call; }
        public void RemoveAllListeners() { calls = null; }
        public void Invoke(T0 a0) { if (calls != null) foreach (UnityAction<T0> a in calls.GetInvocationList()) Safe(() => a(a0)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        UnityAction<T0, T1> calls;
        public void AddListener(UnityAction<T0, T1> call) { calls += call; }
        public void RemoveListener(UnityAction<T0, T1> call) { calls -= call; }
        public void RemoveAllListeners() { calls = null; }
        public void Invoke(T0 a0, T1 a1) { if (calls != null) foreach (UnityAction<T0, T1> a in calls.GetInvocationList()) Safe(() => a(a0, a1)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        UnityAction<T0, T1, T2, T3> calls;
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { calls += call; }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { calls -= call; }
        public void RemoveAllListeners() { calls = null; }
        public void Invoke(T0 a0, T1 a1, T2 a2, T3 a3) { if (calls != null) foreach (UnityAction<T0, T1, T2, T3> a in calls.GetInvocationList()) Safe(() => a(a0, a1, a2, a3)); }
    }
}
