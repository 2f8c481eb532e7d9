/*
 * Contract for writing a message tied to a Unity source object.
 */
using System;
using UnityEngine;

namespace LanleVan.Framework.Log
{
    public interface ILogHandler
    {
        void Log(UnityEngine.Object source, string msg);
    }
}
