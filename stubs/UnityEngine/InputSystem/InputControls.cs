// Stand-in for the Input System's controls, devices, ReadOnlyArray and Observable (engine replacement; not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        internal string m_Path = "";

        public string name { get; private set; }
        public string layout { get; private set; }
        public InputDevice device { get; private set; }
        public string path => device == this ? "/" + name : "/" + device.name + "/" + m_Path;

        internal void Init(InputDevice owner, string relativePath, string layoutName)
        {
            device = owner ?? (InputDevice)this;
            m_Path = relativePath ?? "";
            int slash = m_Path.LastIndexOf('/');
            name = owner == null ? layoutName : m_Path.Substring(slash + 1);
            layout = layoutName;
        }

        public override string ToString() => layout + ":" + path;
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public TValue ReadValue() => Read();
        internal abstract TValue Read();
    }

    public class InputDevice : InputControl
    {
        internal InputDevice(string layoutName) { Init(null, "", layoutName); }
    }

    public class Pointer : InputDevice
    {
        public Vector2Control position { get; }
        internal Pointer(string layoutName) : base(layoutName)
        {
            position = (Vector2Control)InputSystem.GetControl(this, "position");
        }
    }

    public class Mouse : Pointer
    {
        static Mouse s_Current;
        internal Mouse() : base("Mouse") { }
        /// <summary>
        /// The mouse is created on first use and is never null here, whereas the Input System's
        /// Mouse.current is null when no mouse is connected.
        /// </summary>
        public static Mouse current => s_Current ?? (s_Current = new Mouse());
    }

    /// <summary>
    /// The one gamepad, always connected; it keeps the motor speeds it was last given.
    /// </summary>
    public class Gamepad : InputDevice
    {
        static Gamepad s_Current;
        internal Gamepad() : base("Gamepad") { }
        public static Gamepad current => s_Current ?? (s_Current = new Gamepad());

        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            lowFrequencyMotorSpeed = lowFrequency;
            highFrequencyMotorSpeed = highFrequency;
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl<float>
    {
        internal override float Read() => InputSystem.ReadControl(device.name, m_Path).x;
    }

    public class ButtonControl : AxisControl { }

    public class Vector2Control : InputControl<Vector2>
    {
        internal override Vector2 Read() => InputSystem.ReadControl(device.name, m_Path);
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] m_Array;

        public ReadOnlyArray(TValue[] array) { m_Array = array; }

        public int Count => m_Array?.Length ?? 0;
        public TValue this[int index] => m_Array[index];

        public int IndexOf(Predicate<TValue> predicate)
        {
            for (int i = 0; i < Count; i++)
                if (predicate(m_Array[i])) return i;
            return -1;
        }

        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(m_Array ?? new TValue[0])).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Observable
    {
        public static IDisposable Call<TValue>(this IObservable<TValue> source, Action<TValue> action)
            => source.Subscribe(new CallObserver<TValue>(action));

        class CallObserver<TValue> : IObserver<TValue>
        {
            readonly Action<TValue> m_Action;
            public CallObserver(Action<TValue> action) { m_Action = action; }
            public void OnNext(TValue value) => m_Action(value);
            public void OnCompleted() { }
            public void OnError(Exception error) => Debug.LogException(error);
        }
    }
}
