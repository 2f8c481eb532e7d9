/*
 * Three options, named throw, ignore or queue, for a request received during a transition.
 */
using UnityEngine;

namespace LanleVan.Framework.State
{
    public enum InTransitionHandler
    {
        ThrowError,
        IgnoreRequest,
        QueueRequest,
    }
}
