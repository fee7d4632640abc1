// Stand-in for the game engine's scene management: a scene is a builder the host registers under its name; only what the game's scripts and the host call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active = "", pending;
        static AsyncOperation pendingOperation;

        // Host API: the builder creates the scene's objects; Awake runs after it returns.
        public static void Register(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene { name = active };

        // Both load at the end of the current frame.
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
            pending = sceneName;
            return pendingOperation = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            AsyncOperation operation = pendingOperation;
            pending = null;
            pendingOperation = null;
            EngineLoop.Build(() =>
            {
                active = name;
                builders[name]();
            });
            operation.isDone = true;
        }

        internal static void Clear()
        {
            active = "";
            pending = null;
            pendingOperation = null;
        }
    }
}
