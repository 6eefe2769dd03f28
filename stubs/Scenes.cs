// Stand-in for UnityEngine.SceneManagement and UnityEngine.Events: written for this project, not
// Unity's code. Scenes are the builders that the host registers by name, in place of the build's
// scene files.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Scene loading runs the builder registered under the name and wakes every object before
    /// raising sceneLoaded.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>
        /// Unloads the active scene but what DontDestroyOnLoad keeps, builds the new one, wakes it.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // An unregistered name throws here, where Unity logs an error. The whole load also
            // completes inside this call rather than in a later frame.
            if (!scenes.TryGetValue(sceneName, out Action build))
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.parent == null && !go.prefab && !go.kept) Engine.DestroyNow(go);
            if (active.name != null) sceneUnloaded?.Invoke(active);
            active = new Scene { name = sceneName };
            Engine.building++;
            try { build(); }
            finally { Engine.building--; }
            foreach (GameObject go in Engine.objects.ToArray()) Engine.Wake(go);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        internal static void Reset()
        {
            scenes.Clear();
            active = default;
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
