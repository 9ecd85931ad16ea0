// Stand-in host of the engine (not Unity API): what the Unity player does for the scripts — scene
// builders, prefab assets, the frame loop — for the host program and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<MonoBehaviour> deferred; // while Build runs: scripts waiting for Awake/OnEnable
        internal static bool assetMode;

        // Stub-only: exceptions thrown by scripts' messages and coroutines (also logged), for tests.
        public static readonly List<Exception> errors = new List<Exception>();

        internal static IEnumerable<GameObject> Live => objects.Where(g => !g.destroyed);

        // Live objects, active or not (not prefab assets).
        public static IEnumerable<GameObject> Objects => Live.ToList();

        internal static void Fail(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e);
        }

        // Everything goes (OnDestroy runs), and every static state of the stand-in starts afresh.
        public static void Reset()
        {
            deferred = null;
            assetMode = false;
            foreach (var go in Live.Where(g => g.transform.p is null).ToList()) go.DestroyNow();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            errors.Clear();
            SceneManager.Reset();
            Physics.Reset();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            GUI.BeginFrame();
            Debug.history.Clear();
            Application.openedUrls.Clear();
            Application.quitRequested = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Random.InitState(0);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // Runs build as a scene file loads: Awake/OnEnable of what it makes wait until it returns
        // (so the host can set fields first), then run in creation order.
        public static void Build(Action build)
        {
            if (deferred != null) { build(); return; }
            deferred = new List<MonoBehaviour>();
            build();
            var waiting = deferred;
            deferred = null;
            foreach (var m in waiting) m.Wake();
        }

        // Every GameObject made inside make is a prefab asset: never live, only Instantiate-able.
        public static T Asset<T>(Func<T> make)
        {
            bool was = assetMode;
            assetMode = true;
            try { return make(); }
            finally { assetMode = was; }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Step();
        }

        // One frame. input, if given, runs before Update, where Unity's event system handles clicks.
        public static void Step(Action input = null)
        {
            Time.BeginFrame();
            SceneManager.Prepare();
            foreach (var m in Scripts()) m.TryStart();
            if (Time.deltaTime > 0) Physics.Step();
            var frame = Scripts(); // made during input or Update: from the next frame
            input?.Invoke();
            foreach (var m in frame)
                if (!m.destroyed && m.isActiveAndEnabled) { m.TryStart(); m.Send("Update"); }
            foreach (var c in coroutines.ToList()) if (!c.done && c.Due) c.Advance();
            coroutines.RemoveAll(c => c.done);
            foreach (var m in frame) if (m.started && !m.destroyed && m.isActiveAndEnabled) m.Send("LateUpdate");
            SceneManager.Update();
            GUI.BeginFrame();
            foreach (var m in Scripts()) if (m.started && m.isActiveAndEnabled) m.Send("OnGUI");
            var due = destroyQueue.FindAll(d => d.time <= Time.time);
            destroyQueue.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) Object.DestroyImmediate(d.target);
            Input.EndFrame();
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(m => m.destroyed);
            Time.EndFrame();
        }

        static List<MonoBehaviour> Scripts() => behaviours.Where(m => !m.destroyed).ToList();
    }
}
