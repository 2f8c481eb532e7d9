/*
 * Contract for an asynchronous request, with paired add and remove methods for started, succeeded
 * and failed handlers.
 */
using UnityEngine;
using System;

namespace LanleVan.Framework.Web.Request
{
    public interface IRequest
    {
        void AddStartedHandler(EventHandler handler);
        void RemoveStartedHandler(EventHandler handler);

        void AddSucceededHandler(EventHandler handler);
        void RemoveSucceededHandler(EventHandler handler);

        void AddFailedHandler(EventHandler handler);
        void RemoveFailedHandler(EventHandler handler);

        bool IsDone { get; }
        bool IsSuccess { get; }
        string ErrorString { get; }

        /// <summary>
        /// Runs as a Unity coroutine on the given MonoBehaviour; IsDone, IsSuccess and ErrorString
        /// report its state afterwards.
        /// </summary>
        Coroutine Execute(MonoBehaviour behavior);
        void Abort();
    }
}
