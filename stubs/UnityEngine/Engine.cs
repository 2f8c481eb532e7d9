// The stand-in's player loop: Unity's message order (Awake, OnEnable, Start, FixedUpdate, Update, coroutines,
// LateUpdate, OnGUI, end of frame, OnDisable, OnDestroy), coroutines, Invoke, deferred Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        // Hooks for the parts of the stand-in that act around a frame (input, scene loads).
        internal static event Action FrameStarted;
        internal static event Action FrameEnded;

        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Rate;
        }

        #region Messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo method;
            if (_methods.TryGetValue(key, out method)) return method;
            for (Type t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            _methods[key] = method;
            return method;
        }

        internal static object CallMethod(object target, string name, object arg)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null) return null;
            return Call(target, method, arg);
        }

        internal static object Call(object target, MethodInfo method, object arg)
        {
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool InvokeMessage(MonoBehaviour target, string name, object arg)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null) return false;
            Call(target, method, arg);
            return true;
        }

        static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo method = FindMethod(mb.GetType(), name);
            if (method == null) return;
            object result = Call(mb, method, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !mb._destroyed) StartCoroutine(mb, routine, name);
        }

        #endregion

        #region Lifecycle

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Message(mb, "Awake");
            }
            if (!mb._destroyed && mb.enabled && !mb._onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb._onEnableCalled = true;
                Message(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb._onEnableCalled) return;
            mb._onEnableCalled = false;
            Message(mb, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (GameObject g in Subtree(go, active))
                foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb._destroyed) continue;
                    if (active) Wake(mb);
                    else
                    {
                        Disable(mb);
                        StopCoroutines(mb, c => true);
                    }
                }
        }

        // The objects whose activeInHierarchy follows go's: go itself and the descendants that are active themselves.
        static List<GameObject> Subtree(GameObject go, bool includeSelfAlways)
        {
            List<GameObject> list = new List<GameObject>();
            Stack<GameObject> stack = new Stack<GameObject>();
            stack.Push(go);
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                if (g != go && !g._activeSelf) continue;
                list.Add(g);
                for (int i = g.transform._children.Count - 1; i >= 0; i--) stack.Push(g.transform._children[i].gameObject);
            }
            return list;
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb._destroyed || !mb._awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else Disable(mb);
        }

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToArray())
                        DestroyBehaviour(mb);
                if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g._components) c._destroyed = true;
                    g._destroyed = true;
                    GameObjects.Remove(g);
                }
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                if (component is Transform) throw new InvalidOperationException("Destroying the Transform of " + component.name + " is not allowed");
                MonoBehaviour mb = component as MonoBehaviour;
                if (mb != null) DestroyBehaviour(mb);
                component._destroyed = true;
                component.gameObject._components.Remove(component);
                return;
            }
            if (obj is ScriptableObject)
            {
                CallMethod(obj, "OnDisable", null);
                CallMethod(obj, "OnDestroy", null);
            }
            obj._destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform._children) Collect(child.gameObject, all);
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (mb._destroyed) return;
            Disable(mb);
            StopCoroutines(mb, c => true);
            if (mb._awoken) Message(mb, "OnDestroy");
            mb._destroyed = true;
            Behaviours.Remove(mb);
            _invokes.RemoveAll(i => i.Owner == mb);
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { _routine = routine, _owner = owner, _methodName = methodName };
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c._owner == (object)owner && match(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c._done = true;
            _coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c._routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c._done) return;
            if (!more)
            {
                Finish(c);
                return;
            }
            object wait = c._routine.Current;
            c._frame = Time.frameCount;
            IEnumerator nested = wait as IEnumerator;
            if (nested != null && !(wait is CustomYieldInstruction))
                wait = c._owner._destroyed ? null : StartCoroutine(c._owner, nested, null);
            WaitForSeconds seconds = wait as WaitForSeconds;
            if (seconds != null) c._resumeAt = Time.time + seconds._seconds;
            c._wait = wait;
        }

        static bool Ready(Coroutine c, bool endOfFrame, bool fixedStep)
        {
            object wait = c._wait;
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (wait is WaitForFixedUpdate) return fixedStep;
            if (endOfFrame || fixedStep) return false;
            if (wait is Coroutine) return ((Coroutine)wait)._done;
            if (wait is CustomYieldInstruction) return !((CustomYieldInstruction)wait).keepWaiting;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            if (Time.frameCount <= c._frame) return false;
            if (wait is WaitForSeconds) return Time.time >= c._resumeAt;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame, bool fixedStep)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._done) continue;
                if (c._owner._destroyed) { Finish(c); continue; }
                if (Ready(c, endOfFrame, fixedStep)) Advance(c);
            }
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time, Rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _invokes.Any(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in _invokes.ToArray())
            {
                if (!_invokes.Contains(entry) || Time.time < entry.At) continue;
                if (entry.Rate > 0f) entry.At += entry.Rate;
                else _invokes.Remove(entry);
                if (!entry.Owner._destroyed && entry.Owner.gameObject.activeInHierarchy) CallMethod(entry.Owner, entry.Method, null);
            }
        }

        #endregion

        #region Frame

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
                if (Runnable(mb) && mb._started) Message(mb, message);
        }

        internal static void Frame()
        {
            Time.Advance();
            if (FrameStarted != null) FrameStarted();
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (!Runnable(mb) || mb._started) continue;
                mb._started = true;
                Message(mb, "Start");
            }
            if (Time.timeScale > 0f)
            {
                Broadcast("FixedUpdate");
                ResumeCoroutines(false, true);
            }
            Broadcast("Update");
            ResumeCoroutines(false, false);
            RunInvokes();
            Broadcast("LateUpdate");
            GUIRecorder.BeginPass();
            Broadcast("OnGUI");
            GUIRecorder.EndPass();
            ResumeCoroutines(true, false);
            foreach (KeyValuePair<Object, float> entry in _destroyQueue.ToArray())
            {
                if (entry.Value > Time.time) continue;
                _destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            if (FrameEnded != null) FrameEnded();
        }

        internal static void RunFor(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time._frameLength));
            for (int i = 0; i < frames && !Application._quitting; i++) Frame();
        }

        // Destroys every object, forgets every queued call and sets time back to zero.
        internal static void Reset()
        {
            foreach (GameObject go in GameObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            GameObjects.Clear();
            Behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            Time.Reset();
        }

        #endregion
    }
}
