// Stand-in for Unity's player loop: the frame (Start, FixedUpdate and physics, Update, coroutines, Invoke, LateUpdate, visibility, deferred Destroy), activation events and messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's own PlayerLoop, in UnityEngine.LowLevel, only exposes the structure of the engine's
    /// loop; this class runs frames itself, so no frame advances until Step or Run is called.
    /// </summary>
    public static class PlayerLoop
    {
        internal struct PendingInvoke
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
        }

        private struct PendingDestroy
        {
            public Object Target;
            public double Time;
        }

        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> _destroyQueue = new List<PendingDestroy>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();
        internal static Action _endOfFrame;

        public static void Step()
        {
            Time.BeginFrame();
            RunStarts();
            while (Time._fixedTime + Time.fixedDeltaTime <= Time._time)
            {
                Time._fixedTime += Time.fixedDeltaTime;
                Time._inFixedStep = true;
                try
                {
                    CallAll("FixedUpdate");
                    Physics2D.Simulate(Time.fixedDeltaTime);
                }
                finally
                {
                    Time._inFixedStep = false;
                }
                RunStarts();
            }
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(Coroutine.Wait.Frame);
            CallAll("LateUpdate");
            Renderer.UpdateVisibility();
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            // Deferred destroys run only here, after the visibility pass and end-of-frame
            // coroutines, while Unity finishes them before rendering; an object destroyed during
            // Update still takes part in this frame's visibility check.
            ProcessDestroys();
            _coroutines.RemoveAll(c => c._done);
            if (_endOfFrame != null)
            {
                var action = _endOfFrame;
                _endOfFrame = null;
                action();
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            // Run has no counterpart in Unity. With a FrameTime of 0.02, Run(1f) gives 50 frames;
            // subtracting 1e-4 keeps a float quotient such as 50.000002 from rounding up to 51.
            int frames = (int)Math.Ceiling(seconds / Time.FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>
        /// Unity sends OnApplicationPause itself when the application pauses or resumes; here it is
        /// sent only when Pause is called, and only to behaviours that are enabled and not
        /// destroyed.
        /// </summary>
        public static void Pause(bool paused)
        {
            foreach (var mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && mb._onEnabled)
                {
                    Messages.Send(mb, "OnApplicationPause", new object[] { paused });
                }
            }
        }

        internal static IEnumerable<GameObject> GameObjects()
        {
            foreach (var go in _gameObjects.ToArray())
            {
                if (!go._destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static void Register(GameObject go)
        {
            _gameObjects.Add(go);
        }

        internal static void Register(MonoBehaviour mb)
        {
            _behaviours.Add(mb);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Messages.Send(mb, "Awake", null);
            }
            if (mb.enabled && !mb._onEnabled && !mb._destroyed && mb._gameObject.activeInHierarchy)
            {
                Enable(mb);
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            mb._onEnabled = true;
            if (!mb._started && !_pendingStart.Contains(mb))
            {
                _pendingStart.Add(mb);
            }
            Messages.Send(mb, "OnEnable", null);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb._onEnabled)
            {
                mb._onEnabled = false;
                Messages.Send(mb, "OnDisable", null);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb._destroyed && go.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
            foreach (var child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf && go.activeInHierarchy)
                {
                    Activate(child._gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            }
            foreach (var child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                {
                    Deactivate(child._gameObject);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _destroyQueue.Add(new PendingDestroy { Target = obj, Time = t > 0f ? Time._time + t : double.MinValue });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (var g in all)
                {
                    foreach (var c in g._components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && mb._awoken)
                        {
                            Messages.Send(mb, "OnDestroy", null);
                        }
                    }
                }
                var parent = go._transform._parent;
                if (parent != null)
                {
                    parent._children.Remove(go._transform);
                }
                foreach (var g in all)
                {
                    foreach (var c in g._components)
                    {
                        Forget(c);
                    }
                    g._destroyed = true;
                    _gameObjects.Remove(g);
                }
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                var mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    if (mb._awoken)
                    {
                        Messages.Send(mb, "OnDestroy", null);
                    }
                }
                comp._gameObject._components.Remove(comp);
                Forget(comp);
                return;
            }
            obj._destroyed = true;
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go._transform._children)
            {
                Collect(child._gameObject, all);
            }
        }

        private static void Forget(Component c)
        {
            c._destroyed = true;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                _behaviours.Remove(mb);
                _pendingStart.Remove(mb);
            }
        }

        private static void RunStarts()
        {
            while (true)
            {
                MonoBehaviour next = null;
                foreach (var mb in _pendingStart)
                {
                    if (mb._onEnabled && !mb._destroyed && !mb._started)
                    {
                        next = mb;
                        break;
                    }
                }
                if (next == null)
                {
                    _pendingStart.RemoveAll(mb => mb._destroyed || mb._started);
                    return;
                }
                _pendingStart.Remove(next);
                next._started = true;
                Messages.Send(next, "Start", null);
            }
        }

        private static void CallAll(string message)
        {
            foreach (var mb in _behaviours.ToArray())
            {
                if (mb._started && mb._onEnabled && !mb._destroyed && Messages.Find(mb.GetType(), message, 0) != null)
                {
                    Messages.Send(mb, message, null);
                }
            }
        }

        private static void RunInvokes()
        {
            var due = _invokes.FindAll(i => Time.time >= i.Time);
            _invokes.RemoveAll(i => Time.time >= i.Time);
            foreach (var invoke in due)
            {
                if (!invoke.Target._destroyed && !Messages.Send(invoke.Target, invoke.Method, null))
                {
                    Debug.LogError("Trying to Invoke method: " + invoke.Target.GetType().Name + "." + invoke.Method + " couldn't be called.");
                }
            }
        }

        private static void ResumeCoroutines(Coroutine.Wait phase)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c.Ready(phase))
                {
                    c.Advance();
                }
            }
        }

        private static void ProcessDestroys()
        {
            while (true)
            {
                var due = _destroyQueue.FindAll(d => d.Time <= Time._time);
                if (due.Count == 0)
                {
                    return;
                }
                _destroyQueue.RemoveAll(d => d.Time <= Time._time);
                foreach (var d in due)
                {
                    if (!d.Target._destroyed)
                    {
                        DestroyNow(d.Target);
                    }
                }
            }
        }
    }

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (_cache.TryGetValue(key, out found))
            {
                return found;
            }
            for (var t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            _cache[key] = found;
            return found;
        }

        internal static bool Send(object target, string name, object[] args)
        {
            var m = Find(target.GetType(), name, args == null ? 0 : args.Length);
            if (m == null && args != null && args.Length == 1)
            {
                m = Find(target.GetType(), name, 0);
                args = null;
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                var routine = m.Invoke(target, args) as IEnumerator;
                var mb = target as MonoBehaviour;
                if (routine != null && mb != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }
    }
}
