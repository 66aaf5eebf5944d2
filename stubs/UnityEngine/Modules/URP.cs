// Stand-in for UnityEngine.Rendering volumes and the URP post-processing and camera-stack types; they hold values only (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum CompareFunction { NotEqual = 6 }

    public class Volume : MonoBehaviour
    {
        VolumeProfile _profile;
        public VolumeProfile sharedProfile;

        // Like Unity: the first read makes this volume's own copy of the shared profile.
        public VolumeProfile profile
        {
            get => _profile ?? (_profile = sharedProfile != null ? sharedProfile.Copy() : ScriptableObject.CreateInstance<VolumeProfile>());
            set => _profile = value;
        }
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// Unity's VolumeProfile.Add throws when the profile already holds a component of that
        /// type, but this stub adds a second one, and TryGet then finds only the first.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent, new()
        {
            var c = new T { name = typeof(T).Name };
            if (overrides) foreach (VolumeParameter p in c.parameters) p.overrideState = true;
            components.Add(c);
            return c;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
                if (c is T t) { component = t; return true; }
            component = null;
            return false;
        }

        internal VolumeProfile Copy()
        {
            var copy = CreateInstance<VolumeProfile>();
            copy.name = name;
            foreach (VolumeComponent c in components) copy.components.Add(Instantiate(c));
            return copy;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        // The VolumeParameter fields of this component, in declaration order.
        public IEnumerable<VolumeParameter> parameters
        {
            get
            {
                foreach (var f in GetType().GetFields())
                    if (f.GetValue(this) is VolumeParameter p) yield return p;
            }
        }
    }

    [Serializable]
    public abstract class VolumeParameter
    {
        public bool overrideState;
    }

    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;
        public VolumeParameter(T value = default, bool overrideState = false) { m_Value = value; this.overrideState = overrideState; }
        public virtual T value { get => m_Value; set => m_Value = value; }
        public void Override(T x) { overrideState = true; value = x; }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class ClampedFloatParameter : VolumeParameter<float>
    {
        public float min, max;
        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }
        public override float value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
    }

    [Serializable]
    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState) { }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class ColorAdjustments : VolumeComponent
    {
        public FloatParameter postExposure = new FloatParameter(0f);
        public ClampedFloatParameter contrast = new ClampedFloatParameter(0f, -100f, 100f);
        public ColorParameter colorFilter = new ColorParameter(Color.white);
        public ClampedFloatParameter hueShift = new ClampedFloatParameter(0f, -180f, 180f);
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }

    public sealed class Vignette : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public List<Camera> cameraStack = new List<Camera>();
    }

    public static class CameraExtensions
    {
        // One data component per camera, added on first request.
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera) =>
            camera.GetComponent<UniversalAdditionalCameraData>() ?? camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
    }
}
