using UnityEngine;

namespace LanleVan.Framework.Managers
{
    /// <summary>
    /// Base of every manager that GlobalManager registers: one instance per type, reachable through Instance
    /// from the moment it is registered, ready once its Initialize has set IsReady.
    /// </summary>
    public abstract class BaseSingletonManager<T> : MonoBehaviour, IBaseManager, ISingletonManager where T : BaseSingletonManager<T>
    {
        private static T _instance;

        public static T Instance
        {
            get { return _instance; }
        }

        public static bool InstanceExists
        {
            get { return _instance != null; }
        }

        public static bool InstanceReady
        {
            get { return _instance != null && _instance.IsReady; }
        }

        public bool IsReady { get; protected set; }
        public bool ErrorDetected { get; protected set; }
        public string ErrorDescription { get; protected set; }

        public virtual string ObjectName
        {
            get { return typeof(T).Name; }
        }

        void ISingletonManager.SetAsInstance()
        {
            _instance = (T)this;
        }

        void ISingletonManager.SetError(string description)
        {
            ErrorDetected = true;
            ErrorDescription = description;
        }

        public virtual void Initialize()
        {
            _instance = (T)this;
        }

        public virtual void Shutdown()
        {
            IsReady = false;
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public virtual void OnLevelLoadComplete()
        {
        }

        public virtual void OnLevelUnloadComplete()
        {
        }
    }

    /// <summary>
    /// Lets GlobalManager set a manager's static Instance before its Initialize runs, and mark it failed.
    /// </summary>
    internal interface ISingletonManager
    {
        void SetAsInstance();
        void SetError(string description);
    }
}
