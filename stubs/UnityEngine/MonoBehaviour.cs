// Stand-in for the Unity engine's MonoBehaviour: the base of the game's scripts, with coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartByName(methodName, null, false);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartByName(methodName, value, true);
        }

        private Coroutine StartByName(string methodName, object value, bool hasArg)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
                    if (m.GetParameters().Length != (hasArg ? 1 : 0)) continue;
                    IEnumerator routine = Engine.Call(this, m, value) as IEnumerator;
                    return routine == null ? null : Begin(routine, methodName);
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        private Coroutine Begin(IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine(this, routine, methodName);
            Engine.coroutines.Add(co);
            co.Resume();
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Engine.coroutines)
            {
                if (co._owner == this && co._methodName == methodName) co._done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines)
            {
                if (co._owner == this) co._done = true;
            }
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time._time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            foreach (Engine.Invocation inv in Engine.invokes)
            {
                if (inv.owner == this) inv.cancelled = true;
            }
        }
    }
}
