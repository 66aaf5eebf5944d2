// Stand-in for UnityEngine.SceneManagement (engine replacement; not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
        public string name { get; }
        public int handle { get; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static int nextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void RunPendingLoads()
        {
            var batch = pending.ToArray();
            pending.Clear();
            foreach (var (name, mode, op) in batch)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in GameObject.AllList.ToArray())
                        if (!go.destroyed && go.transform?.parentInternal == null && !go.dontDestroyOnLoad)
                            Lifecycle.DestroyNow(go);
                }
                // A name with no registered builder still raises sceneLoaded and completes the
                // operation here, whereas Unity refuses to load a scene it does not know.
                if (Engine.scenes.TryGetValue(name, out Action build))
                {
                    try { build(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                var scene = new Scene(name, ++nextHandle);
                if (sceneLoaded != null)
                    foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList().Cast<UnityAction<Scene, LoadSceneMode>>())
                    {
                        try { h(scene, mode); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                op.Complete();
            }
        }

        internal static void ResetState()
        {
            pending.Clear();
            sceneLoaded = null;
        }
    }
}
