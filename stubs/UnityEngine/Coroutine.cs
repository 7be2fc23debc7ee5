// Stand-in for the Unity engine's Coroutine and yield instructions: a routine stepped once a frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly string _methodName;
        internal bool _done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private double _resumeAt;
        private Coroutine _waitFor;
        private int _lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            _methodName = methodName;
            _stack.Push(routine);
        }

        // Runs the routine up to its next yield, when what it waits for is over; at most once a frame.
        internal void Resume()
        {
            if (_owner._destroyed || !_owner.gameObject.activeInHierarchy) _done = true;
            if (_done || _lastFrame == Time.frameCount) return;
            if (_waitFor != null && !_waitFor._done) return;
            if (_resumeAt > Time._time + 1e-6) return;
            _lastFrame = Time.frameCount;
            _waitFor = null;
            _resumeAt = 0;
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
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
                if (_done) return;
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    _stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is Coroutine && ((Coroutine)current)._done) continue;
                if (current is WaitForSeconds) _resumeAt = Time._time + ((WaitForSeconds)current)._seconds;
                _waitFor = current as Coroutine;
                return;
            }
            _done = true;
        }
    }
}
