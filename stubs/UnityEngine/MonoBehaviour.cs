// Stand-in for Unity's UnityEngine.MonoBehaviour: Invoke, coroutines and their yield instructions (run by PlayerLoop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _started;
        [NonSerialized] internal bool _onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            if (_destroyed || !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                // Unity logs this error and returns null. Here the caller gets a coroutine already
                // marked done, so a coroutine that yields it resumes at once.
                c._done = true;
                return c;
            }
            PlayerLoop._coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this)
            {
                routine._done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in PlayerLoop._coroutines)
            {
                if (c._owner == this && c._stack.Count > 0 && c._stack[0] == routine)
                {
                    c._done = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var c in PlayerLoop._coroutines)
            {
                if (c._owner == this)
                {
                    c._done = true;
                }
            }
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop._invokes.Add(new PlayerLoop.PendingInvoke { Target = this, Method = methodName, Time = Time.time + time });
        }

        public void CancelInvoke()
        {
            PlayerLoop._invokes.RemoveAll(i => i.Target == this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Time, EndOfFrame, Other }

        internal readonly MonoBehaviour _owner;
        internal readonly List<IEnumerator> _stack = new List<IEnumerator>();
        internal bool _done;
        internal Wait _wait;
        internal float _until;
        internal object _other;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Add(routine);
        }

        internal bool Ready(Wait phase)
        {
            if (_done)
            {
                return false;
            }
            switch (_wait)
            {
                case Wait.Frame:
                    return phase == Wait.Frame;
                case Wait.Time:
                    return phase == Wait.Frame && Time.time >= _until;
                case Wait.Other:
                    var co = _other as Coroutine;
                    var op = _other as AsyncOperation;
                    return phase == Wait.Frame && ((co != null && co._done) || (op != null && op.isDone));
                default:
                    return phase == _wait;
            }
        }

        internal void Advance()
        {
            while (!_done)
            {
                var top = _stack[_stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    _done = true;
                    return;
                }
                if (_done)
                {
                    return;
                }
                if (!more)
                {
                    _stack.RemoveAt(_stack.Count - 1);
                    if (_stack.Count == 0)
                    {
                        _done = true;
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator)
                {
                    _stack.Add((IEnumerator)y);
                    continue;
                }
                _wait = Wait.Frame;
                if (y is WaitForSeconds)
                {
                    _wait = Wait.Time;
                    _until = Time.time + ((WaitForSeconds)y)._seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    _wait = Wait.EndOfFrame;
                }
                else if (y is Coroutine || y is AsyncOperation)
                {
                    _wait = Wait.Other;
                    _other = y;
                    if (Ready(Wait.Frame))
                    {
                        continue;
                    }
                }
                return;
            }
        }
    }
}
