// Stand-in for the Unity player loop: the host API that runs frames, scenes and resources (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static Action InputUpdate;
        internal static Action TweenUpdate;
        internal static Action LateTick;
        internal static Action ResetHooks;

        public static bool QuitRequested { get; internal set; }

        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void AddScene(string name, Action build) { scenes[name] = build; }
        public static void AddResource(string path, Object asset) { Resources.assets.Add(new KeyValuePair<string, Object>(path.Trim('/'), asset)); }

        /// <summary>
        /// Only Update and LateUpdate are broadcast in a frame here; Unity's player loop also runs
        /// FixedUpdate steps before Update.
        /// </summary>
        public static void Frame(float seconds = 1f / 60f)
        {
            Time.Advance(seconds);
            SceneManager.RunPendingLoads();
            Lifecycle.RunStarts();
            Hook(InputUpdate);
            Lifecycle.Broadcast("Update");
            Coroutines.StepAll(false);
            Hook(TweenUpdate);
            Hook(LateTick);
            Lifecycle.Broadcast("LateUpdate");
            Coroutines.StepAll(true);
            Lifecycle.ProcessDestroys();
        }

        public static void Run(float seconds, float step = 1f / 60f)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / step - 1e-4));
            for (int i = 0; i < frames; i++) Frame(step);
        }

        public static void Reset()
        {
            Lifecycle.ProcessDestroys();
            foreach (GameObject go in GameObject.AllList.Where(g => g.transform?.parentInternal == null).ToArray())
                Lifecycle.DestroyNow(go);
            foreach (GameObject go in GameObject.AllList.ToArray()) Lifecycle.DestroyNow(go);
            Lifecycle.ProcessDestroys();
            Hook(ResetHooks);
            GameObject.AllList.Clear();
            Lifecycle.pendingStart.Clear();
            Coroutines.running.Clear();
            scenes.Clear();
            Resources.assets.Clear();
            SceneManager.ResetState();
            Time.Reset();
            Screen.Reset();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            QuitRequested = false;
        }

        static void Hook(Action hook)
        {
            if (hook == null) return;
            foreach (Action a in hook.GetInvocationList().Cast<Action>())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
