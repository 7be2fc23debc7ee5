// Stand-in for the Unity engine's player loop: the running level's objects, messages by reflection, the frame and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly Dictionary<Tuple<Type, string, Type>, MethodInfo> _methods = new Dictionary<Tuple<Type, string, Type>, MethodInfo>();

        internal static List<Component> pendingWake;   // not null while a level build runs
        internal static bool makingAssets;
        internal static bool inFrame;
        internal static int pendingLevel = -1;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate;
            public bool cancelled;
        }

        internal static void Reset()
        {
            // As the engine quitting: live behaviours get OnDisable first, so scripts leave static registries.
            foreach (MonoBehaviour b in behaviours.ToArray()) if (Live(b)) Send(b, "OnDisable");
            // Objects and assets are only marked destroyed here, and OnDestroy is never sent to
            // them, unlike Unity, which also sends OnDestroy to live scripts when it quits.
            foreach (GameObject go in objects) MarkDestroyed(go);
            foreach (Object asset in assets.Values) MarkDestroyed(asset);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            levels.Clear();
            assets.Clear();
            Physics.Reset();
            pendingWake = null;
            makingAssets = false;
            inFrame = false;
            pendingLevel = -1;
        }

        private static void MarkDestroyed(Object obj)
        {
            obj._destroyed = true;
            GameObject go = obj as GameObject;
            if (go is null) return;
            foreach (Component c in go._components) c._destroyed = true;
            foreach (Transform child in go.transform._children) MarkDestroyed(child.gameObject);
        }

        // A component just added: Awake/OnEnable now, at the end of a level build, or on first activation.
        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject._isAsset) return;
            if (pendingWake != null) pendingWake.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void Wake(Component c)
        {
            c._awake = true;
            Send(c, "Awake");
            c.OnWake();
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !c._destroyed && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        // A component leaving: OnDisable (if enabled and active) and OnDestroy, its coroutines and invokes end.
        internal static void Remove(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb._awake)
            {
                if (mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                behaviours.Remove(mb);
            }
            c.gameObject._components.Remove(c);
            c._destroyed = true;
        }

        // Runs a message on a MonoBehaviour if it has one; a returned IEnumerator runs as a coroutine.
        internal static bool Send(Component c, string message, object arg = null, bool hasArg = false)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return false;
            MethodInfo m = FindMethod(c.GetType(), message, hasArg ? (arg == null ? typeof(object) : arg.GetType()) : null);
            if (m == null) return false;
            IEnumerator routine = Call(c, m, arg) as IEnumerator;
            if (routine != null) mb.StartCoroutine(routine);
            return true;
        }

        internal static object Call(object target, MethodInfo m, object arg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) return m.Invoke(target, null);
                Type p = ps[0].ParameterType;
                return m.Invoke(target, new object[] { arg == null && p.IsValueType ? Activator.CreateInstance(p) : arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // The method of that name, private too, in the class or its bases. With an argument the overload
        // taking one parameter that fits it, else one without; without an argument the other way round.
        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            var key = Tuple.Create(type, name, argType);
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none = m;
                    else if (ps.Length == 1 && (argType == null || argType == typeof(object) || ps[0].ParameterType.IsAssignableFrom(argType))) one = m;
                }
                found = argType != null ? one ?? none : none ?? one;
            }
            _methods[key] = found;
            return found;
        }

        internal static bool Live(MonoBehaviour b)
        {
            return !b._destroyed && b._awake && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Frame(float deltaTime)
        {
            inFrame = true;
            Time.Advance(deltaTime);
            Pass(null);
            // FixedUpdate and the physics step run exactly once per frame here, whatever deltaTime
            // is, unlike Unity, which runs them zero or more times a frame on a fixed timestep.
            Pass("FixedUpdate");
            Physics.Step();
            Pass("Update");
            foreach (Coroutine co in coroutines.ToArray()) co.Resume();
            coroutines.RemoveAll(co => co._done);
            RunInvokes();
            Pass("LateUpdate");
            // OnGUI is sent once a frame here, unlike Unity, which calls it several times a frame,
            // once for each GUI event such as layout and repaint.
            Pass("OnGUI");
            GUI.Clear();
            inFrame = false;
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                Load(level);
            }
            Input.NextFrame();
        }

        // Start once before anything else, then the message, for every live behaviour.
        private static void Pass(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!Live(b)) continue;
                if (!b._started)
                {
                    b._started = true;
                    Send(b, "Start");
                    if (!Live(b)) continue;
                }
                if (message != null) Send(b, message);
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.cancelled || inv.at > Time._time + 1e-6) continue;
                if (inv.rate > 0f) inv.at += inv.rate;
                else inv.cancelled = true;
                Send(inv.owner, inv.method);
            }
            invokes.RemoveAll(inv => inv.cancelled);
        }

        internal static void Load(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform._parent == null && !go._keep) Object.DestroyNow(go);
            }
            Application.loadedLevel = index;
            Application.loadedLevelName = levels[index].Key;
            Time._timeSinceLevelLoad = 0;
            Build(levels[index].Value);
        }

        // Objects made by the build wake, in creation order, once it is done.
        internal static void Build(Action build)
        {
            pendingWake = new List<Component>();
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            List<Component> made = pendingWake;
            pendingWake = null;
            foreach (Component c in made)
            {
                if (!c._destroyed && !c._awake && c.gameObject.activeInHierarchy) Wake(c);
            }
        }
    }
}
