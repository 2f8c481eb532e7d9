// Stand-in for Unity's scene loading. No scene files exist: the start registers each build index as code that creates
// the scene's root objects. Loading a scene destroys every object not marked DontDestroyOnLoad, at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
        public bool isLoaded { get { return buildIndex >= 0; } }
        public bool IsValid() { return buildIndex >= 0; }
    }

    public static class SceneManager
    {
        class Entry
        {
            public string Name;
            public Action CreateRoots;
        }

        static readonly Dictionary<int, Entry> _scenes = new Dictionary<int, Entry>();
        static Scene _active = new Scene { buildIndex = -1, name = "" };
        static int? _pending;
        static AsyncOperation _pendingOperation;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        static SceneManager()
        {
            Engine.FrameEnded += LoadPending;
        }

        internal static void Register(int buildIndex, string name, Action createRoots)
        {
            _scenes[buildIndex] = new Entry { Name = name, CreateRoots = createRoots };
        }

        public static int sceneCountInBuildSettings { get { return _scenes.Count == 0 ? 0 : _scenes.Keys.Max() + 1; } }

        public static Scene GetActiveScene() { return _active; }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (!_scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            _pending = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            foreach (KeyValuePair<int, Entry> scene in _scenes)
                if (scene.Value.Name == sceneName) { LoadScene(scene.Key); return; }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            _pendingOperation = new AsyncOperation();
            return _pendingOperation;
        }

        static void LoadPending()
        {
            if (!_pending.HasValue) return;
            int index = _pending.Value;
            _pending = null;
            LoadNow(index);
            if (_pendingOperation != null) _pendingOperation.isDone = true;
            _pendingOperation = null;
        }

        // Replaces the loaded scene at once.
        internal static void LoadNow(int buildIndex)
        {
            Entry entry = _scenes[buildIndex];
            foreach (GameObject go in Engine.GameObjects.Where(g => g.transform.parent == null && !g._dontDestroyOnLoad).ToArray())
                Engine.DestroyNow(go);
            if (_active.IsValid() && sceneUnloaded != null) sceneUnloaded(_active);
            _active = new Scene { buildIndex = buildIndex, name = entry.Name };
            Time._levelLoadTime = Time.time;
            entry.CreateRoots();
            foreach (MonoBehaviour mb in Engine.Behaviours.ToArray())
                if (!mb._destroyed && mb._awoken && mb.isActiveAndEnabled) Engine.InvokeMessage(mb, "OnLevelWasLoaded", buildIndex);
            if (sceneLoaded != null) sceneLoaded(_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _pending = null;
            _pendingOperation = null;
            _active = new Scene { buildIndex = -1, name = "" };
        }
    }
}
