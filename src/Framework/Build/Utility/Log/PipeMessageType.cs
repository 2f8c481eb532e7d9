/*
 * Message kinds with a single member, LogMessage, at zero.
 */
using UnityEngine;

namespace LanleVan.Framework.Build.Utility.Log
{
    public enum PipeMessageType
    {
        LogMessage = 0
    }
}
