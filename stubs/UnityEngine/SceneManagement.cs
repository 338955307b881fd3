// Stand-in for UnityEngine.SceneManagement: scenes are built by builders the host registers (Unity is not rebuilt here).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        static readonly List<Action> pending = new List<Action>();

        static SceneManager() { Engine.onFrame += LoadPending; }

        public static void RegisterBuilder(string sceneName, Func<GameObject> build) { builders[sceneName] = build; }

        // As in Unity, the scene is loaded at the end of the frame, not during the call.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pending.Add(() => Load(sceneName, mode));
        }

        static void LoadPending()
        {
            var loads = pending.ToArray();
            pending.Clear();
            foreach (var load in loads) load();
        }

        // Builds the scene (its root comes back inactive) and activates it, so that Awake/OnEnable see a wired scene.
        static void Load(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no builder registered.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in loaded.Values) Object.Destroy(root);
                loaded.Clear();
            }
            var r = build();
            loaded[sceneName] = r;
            r.SetActive(true);
        }

        /// <summary>
        /// Unlike Unity, which unloads over later frames, this drops the scene from the loaded set
        /// during the call.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (loaded.TryGetValue(sceneName, out var root))
            {
                Object.Destroy(root);
                loaded.Remove(sceneName);
            }
            return new AsyncOperation();
        }
    }
}
