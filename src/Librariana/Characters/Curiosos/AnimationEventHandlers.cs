/*
 * Callback signatures for animation events that also receive their owner object; one of them
 * returns a Guid.
 */
using UnityEngine;
using System; 

namespace LanleVan.Librariana.Characters.Curiosos
{
    public delegate void AnimationEventHandlerWithOwner(UnityEngine.Object owner, AnimationEvent ae);
    public delegate Guid AnimationEventHandlerReturnGuid(UnityEngine.Object owner, AnimationEvent ae);
}
