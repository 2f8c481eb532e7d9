// Stand-in for Unity's persistent events (UnityEngine.Events.UnityEvent): listeners added in code, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    // A handler a scene wires to an event: a method of an object, called with the event's arguments. Instantiate
    // copies it pointing into the copy.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object argument;
        public bool usesBool;
        public bool boolArgument;
        public bool usesInt;
        public int intArgument;
        public string stringArgument;
    }

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _listeners = new List<Delegate>();

        [SerializeField]
        internal List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners() { _listeners.Clear(); }

        // The host's part of building a scene: wires a handler as the scene would hold it.
        public void AddPersistentListener(Object target, string methodName)
        {
            AddPersistentListener(target, methodName, (Object)null);
        }

        // A handler called with an object the scene names, in place of the event's arguments.
        public void AddPersistentListener(Object target, string methodName, Object argument)
        {
            _persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        // A handler called with a fixed true or false, as a scene wires GameObject.SetActive.
        public void AddPersistentListener(Object target, string methodName, bool argument)
        {
            _persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, usesBool = true, boolArgument = argument });
        }

        // A handler called with a fixed number, as a scene wires a step button.
        public void AddPersistentListener(Object target, string methodName, int argument)
        {
            _persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, usesInt = true, intArgument = argument });
        }

        // A handler called with a fixed string, as a scene wires a message name.
        public void AddPersistentListener(Object target, string methodName, string argument)
        {
            _persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, stringArgument = argument });
        }

        public int GetPersistentEventCount() { return _persistentCalls.Count; }

        internal Delegate[] Snapshot() { return _listeners.ToArray(); }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in _persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                System.Reflection.MethodInfo method = call.target.GetType().GetMethod(call.methodName,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                object[] values = method.GetParameters().Length == 0 ? null : call.usesBool ? new object[] { call.boolArgument }
                    : call.usesInt ? new object[] { call.intArgument } : call.stringArgument != null ? new object[] { call.stringArgument } : call.argument != null ? new object[] { call.argument } : args;
                method.Invoke(call.target, values);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { _listeners.Remove(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new object[] { arg0, arg1 });
            foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
