// Stand-in for Unity's SceneManager, Scene and LoadSceneMode (UnityEngine.SceneManagement): a scene
// is a builder registered by the host (Engine.RegisterScene); loads happen at step 6 of a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Before the first Single load this is a default Scene with no name; in Unity some scene
        /// is always active.
        /// </summary>
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneName, mode, 0.9f);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneName, mode, 0);

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode, float progress)
        {
            if (!Engine.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { sceneName = sceneName, mode = mode, frame = Time.frameCount, progress = progress };
            loads.Add(op);
            return op;
        }

        // Start of a frame: an async load is ready (0.9) from the frame after the call.
        internal static void Prepare()
        {
            foreach (var op in loads) if (Time.frameCount > op.frame) op.progress = 0.9f;
        }

        // Step 6 of a frame: the ready loads that may activate.
        internal static void Update()
        {
            foreach (var op in loads.Where(op => op.progress >= 0.9f && op.allowSceneActivation).ToList())
            {
                loads.Remove(op);
                if (op.mode == LoadSceneMode.Single)
                    foreach (var go in Engine.Live.Where(g => g.transform.p is null && !g.keep).ToList()) go.DestroyNow();
                Engine.Build(Engine.scenes[op.sceneName]);
                var scene = new Scene { name = op.sceneName };
                if (op.mode == LoadSceneMode.Single) active = scene;
                op.progress = 1;
                op.isDone = true;
                if (sceneLoaded == null) continue;
                foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try { handler(scene, op.mode); }
                    catch (Exception e) { Engine.Fail(e); }
                }
            }
        }

        internal static void Reset()
        {
            loads.Clear();
            active = default;
            sceneLoaded = null;
        }
    }
}
