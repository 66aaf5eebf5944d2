// Stand-in for the FMOD Studio sound device and its Unity glue (FMOD, FMOD.Studio, FMODUnity); not FMOD's code.
// Nothing is heard: everything that plays is recorded so a test can read it.
// Record API (all on FMODUnity.RuntimeManager, cleared on Engine.Reset):
//   List<string> Started                 event paths started, in order (emitters, instances)
//   List<EventInstance> Playing          instances started and not yet stopped/ended; an event plays
//                                        until stopped, except a released one, which ends on the
//                                        next frame
//   Dictionary<string,float> BusVolumes  volume set on each mixer bus, by its path
// A StudioEventEmitter also keeps its own Parameters dictionary.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
    public enum PLAYBACK_STATE { PLAYING, STOPPED }

    public struct System
    {
        /// <summary>
        /// Global parameters are accepted and dropped: nothing is stored and OK is always returned,
        /// while FMOD sets the parameter on the live studio system.
        /// </summary>
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            return RESULT.OK;
        }
    }

    public struct Bus
    {
        internal string path;

        public RESULT setVolume(float volume)
        {
            FMODUnity.RuntimeManager.BusVolumes[path] = volume;
            return RESULT.OK;
        }
    }

    internal class EventState
    {
        public string Path;
        public bool Playing, Released;
        public Dictionary<string, float> Parameters = new Dictionary<string, float>();
    }

    public struct EventInstance
    {
        internal EventState state;

        public string Path => state?.Path;
        public bool isValid() => state != null && !state.Released;

        public RESULT start()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            if (state.Playing) FMODUnity.RuntimeManager.Playing.Remove(this);
            state.Playing = true;
            FMODUnity.RuntimeManager.Started.Add(state.Path);
            FMODUnity.RuntimeManager.Playing.Add(this);
            return RESULT.OK;
        }

        /// <summary>
        /// The stop mode is ignored: ALLOWFADEOUT stops at once and then reports STOPPED, while
        /// FMOD keeps such an event in its STOPPING state until the fade ends.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            if (state.Playing)
            {
                state.Playing = false;
                FMODUnity.RuntimeManager.Playing.Remove(this);
            }
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.Released = true;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE s)
        {
            s = state != null && state.Playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.Parameters[name] = value;
            return RESULT.OK;
        }

        public override bool Equals(object o) => o is EventInstance e && e.state == state;
        public override int GetHashCode() => state == null ? 0 : state.GetHashCode();
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    public static class RuntimeManager
    {
        public static List<string> Started = new List<string>();
        public static List<EventInstance> Playing = new List<EventInstance>();
        public static Dictionary<string, float> BusVolumes = new Dictionary<string, float>();

        public static FMOD.Studio.System StudioSystem => default;

        static RuntimeManager()
        {
            Engine.LateTick += Tick;
            Engine.ResetHooks += () =>
            {
                Started.Clear(); Playing.Clear(); BusVolumes.Clear();
            };
        }

        /// <summary>
        /// Any path gives a valid instance here, while FMODUnity's RuntimeManager throws
        /// EventNotFoundException for a path the loaded banks do not contain.
        /// </summary>
        public static EventInstance CreateInstance(string eventPath)
        {
            return new EventInstance { state = new EventState { Path = eventPath } };
        }

        public static Bus GetBus(string path)
        {
            return new Bus { path = path };
        }

        static void Tick()
        {
            foreach (var e in Playing.ToArray())
            {
                if (e.state.Released)
                {
                    // Ended on its own: no longer playing.
                    e.state.Playing = false;
                    Playing.Remove(e);
                }
            }
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public string EventPath;
        public bool AllowFadeout = true;
        public Dictionary<string, float> Parameters = new Dictionary<string, float>();
        public EventInstance EventInstance;

        public void Play()
        {
            if (string.IsNullOrEmpty(EventPath)) return;
            if (EventInstance.isValid()) { EventInstance.stop(STOP_MODE.IMMEDIATE); EventInstance.release(); }
            EventInstance = RuntimeManager.CreateInstance(EventPath);
            foreach (var p in Parameters) EventInstance.setParameterByName(p.Key, p.Value);
            EventInstance.start();
        }

        public void Stop()
        {
            if (!EventInstance.isValid()) return;
            EventInstance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
            EventInstance.release();
            EventInstance = default;
        }

        public bool IsPlaying()
        {
            EventInstance.getPlaybackState(out PLAYBACK_STATE s);
            return s == PLAYBACK_STATE.PLAYING;
        }

        public void SetParameter(string name, float value, bool ignoreseekspeed = false)
        {
            Parameters[name] = value;
            if (EventInstance.isValid()) EventInstance.setParameterByName(name, value, ignoreseekspeed);
        }

        void OnDestroy()
        {
            Stop();
        }
    }
}
