// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) (engine replacement; not Unity's code).
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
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

    /// <summary>
    /// This two-argument UnityEvent has no AddListener or Invoke, unlike Unity's.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase { }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        UnityAction<T0, T1, T2, T3> calls;
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { calls += call; }
        public void Invoke(T0 a0, T1 a1, T2 a2, T3 a3) { if (calls != null) foreach (UnityAction<T0, T1, T2, T3> a in calls.GetInvocationList()) Safe(() => a(a0, a1, a2, a3)); }
    }
}
