// Stand-in for the Unity engine's GameObject: a named object with a Transform, components, active state, layer and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool _isAsset;
        [NonSerialized] internal bool _keep;
        private readonly Transform _transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            _isAsset = Engine.makingAssets;
            _transform = new Transform();
            AddRaw(_transform);
            if (!_isAsset) Engine.objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        internal void AddRaw(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            if (!_isAsset && c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // RequireComponent and DisallowMultipleComponent are not acted on here, unlike Unity,
            // which adds the required components and refuses a second copy of a component that
            // disallows it.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            FillSerializedFields(c);
            AddRaw(c);
            Engine.ComponentAdded(c);
            return c;
        }

        // As the engine's serializer leaves them: serialized fields that are null get an empty string, array
        // or list, a new AnimationCurve or a new instance of their [Serializable] class.
        private static void FillSerializedFields(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    Type type = f.FieldType;
                    if (f.GetValue(target) != null || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (type == typeof(string)) f.SetValue(target, "");
                    else if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
                    else if (type == typeof(AnimationCurve)) f.SetValue(target, new AnimationCurve());
                    else if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly)
                    {
                        object value = Activator.CreateInstance(type, true);
                        FillSerializedFields(value);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return _components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        }

        // Self first, then the children depth-first; active objects only.
        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go._transform._children) Collect(child.gameObject, includeInactive, found);
        }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!_isAsset && was != activeInHierarchy) Activated(this, value);
        }

        // The object and its children with activeSelf changed activeInHierarchy: components that never woke
        // wake on activation; the enabled ones get OnEnable/OnDisable; deactivation stops coroutines.
        private static void Activated(GameObject go, bool active)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c._destroyed) continue;
                if (!c._awake)
                {
                    if (active && Engine.pendingWake == null) Engine.Wake(c);
                    continue;
                }
                Behaviour b = c as Behaviour;
                if (b != null && b.enabled) Engine.Send(c, active ? "OnEnable" : "OnDisable");
                if (!active && c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child.gameObject._activeSelf) Activated(child.gameObject, active);
            }
        }

        public void SendMessage(string methodName)
        {
            Send(methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Send(methodName, value, true, options);
        }

        // Every script on the object that has the method gets it (private methods too).
        private void Send(string methodName, object value, bool hasArg, SendMessageOptions options)
        {
            bool received = false;
            // The object's active state is not checked here, so the scripts on an inactive object
            // still get the message, unlike Unity, which sends no messages to inactive objects.
            foreach (Component c in _components.ToArray())
            {
                if (!c._destroyed && Engine.Send(c, methodName, value, hasArg)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Active objects of the running level; a name with '/' is a path.
        public static GameObject Find(string name)
        {
            string[] parts = name.Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.objects)
            {
                if (go._destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
                if (parts.Length == 1) return go;
                Transform t = go._transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            // No MeshFilter is added here, unlike Unity, whose primitives also get a MeshFilter
            // holding the shape's mesh.
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder) go.AddComponent<CapsuleCollider>();
            return go;
        }
    }
}
