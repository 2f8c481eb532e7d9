/*
 * Contract for a result built from a Unity WWW response, exposing a success flag and a message.
 */
using UnityEngine;

namespace LanleVan.Framework.JIRA
{
    public interface IJIRAResult
    {
        bool Success { get; }
        string Message { get; }

        void SetWebResult(WWW www);
    }
}
