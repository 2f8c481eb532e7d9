using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanleVan.Framework.Managers
{
    /// <summary>
    /// Adds the managers to a shared object that survives scene loads, initializes them in the order they are
    /// registered, reports their combined status and shuts them all down.
    /// </summary>
    public static class GlobalManager
    {
        private static readonly List<IBaseManager> _managers = new List<IBaseManager>();
        private static IBaseManager[] _beforeLoad = new IBaseManager[0];

        // A manager hears only the loads that begin after it registers (a load begins as the old scene unloads):
        // one registered while a scene loads, as MainApplication's are, does not hear that load.
        static GlobalManager()
        {
            SceneManager.sceneUnloaded += scene => { _beforeLoad = _managers.ToArray(); ForEach(m => m.OnLevelUnloadComplete()); };
            SceneManager.sceneLoaded += (scene, mode) => ForEach(m => { if (Array.IndexOf(_beforeLoad, m) >= 0) m.OnLevelLoadComplete(); });
        }

        public static T Register<T>(GameObject go) where T : MonoBehaviour, IBaseManager
        {
            UnityEngine.Object.DontDestroyOnLoad(go);
            T manager = go.AddComponent<T>();
            ISingletonManager singleton = manager as ISingletonManager;
            if (singleton != null)
            {
                singleton.SetAsInstance();
            }
            _managers.Add(manager);
            try
            {
                manager.Initialize();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                if (singleton != null)
                {
                    singleton.SetError(typeof(T).Name + " failed to initialize: " + e.Message);
                }
            }
            return manager;
        }

        public static ManagerStatus CheckStatus()
        {
            ManagerStatus status = ManagerStatus.Ready;
            foreach (IBaseManager manager in _managers)
            {
                if (manager.ErrorDetected)
                {
                    return ManagerStatus.Failure;
                }
                if (!manager.IsReady)
                {
                    status = ManagerStatus.NotReady;
                }
            }
            return status;
        }

        public static void ShutdownAll()
        {
            List<GameObject> objects = new List<GameObject>();
            for (int i = _managers.Count - 1; i >= 0; i--)
            {
                MonoBehaviour manager = (MonoBehaviour)_managers[i];
                if (manager == null)
                {
                    continue;
                }
                _managers[i].Shutdown();
                if (!objects.Contains(manager.gameObject))
                {
                    objects.Add(manager.gameObject);
                }
            }
            _managers.Clear();
            foreach (GameObject go in objects)
            {
                UnityEngine.Object.Destroy(go);
            }
        }

        private static void ForEach(Action<IBaseManager> action)
        {
            foreach (IBaseManager manager in _managers.ToArray())
            {
                if ((MonoBehaviour)manager != null)
                {
                    action(manager);
                }
            }
        }
    }
}
