/*
 * Lifecycle contract for managers: Initialize and Shutdown, hooks for level load and unload
 * completion, ready and error status, and an object name.
 */
using UnityEngine;

namespace LanleVan.Framework.Managers
{
    public interface IBaseManager
    {
        void Initialize();
        void Shutdown();

        void OnLevelUnloadComplete();
        void OnLevelLoadComplete();

        bool IsReady { get; }
        bool ErrorDetected { get; }
        string ErrorDescription { get; }
        string ObjectName { get; }
    }
}
