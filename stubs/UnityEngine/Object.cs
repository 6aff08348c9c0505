// Stand-in for Unity's UnityEngine.Object, GameObject, Component and Behaviour: names, instance
// ids, destruction with Unity's "destroyed equals null" rule, hierarchy, components and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int instanceId = ++lastId;
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return instanceId; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return instanceId; }

        /// <summary>
        /// Gives the short type name, as in "Cube (GameObject)", whereas Unity's ToString uses the
        /// full name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { PlayerLoop.QueueDestroy(obj); }

        public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static Object Instantiate(Object original) { return PlayerLoop.Clone(original); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && c) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        /// <summary>
        /// An internal field in this stub, whereas Unity exposes activeSelf as a public read-only
        /// property that SetActive changes.
        /// </summary>
        internal bool activeSelf = true;
        internal bool isAsset;
        internal bool keptOnLoad;
        internal int m_layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            components.Add(m_transform);
            isAsset = !inScene;
            PlayerLoop.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get { return m_layer; } set { m_layer = value; } }

        /// <summary>Unity 4's obsolete active: whether the object is active in the hierarchy.</summary>
        public bool active { get { return activeInHierarchy; } }

        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.activeSelf) return false;
                return true;
            }
        }

        internal bool inScene { get { return !destroyed && !m_transform.root.gameObject.isAsset; } }

        public void SetActiveRecursively(bool state)
        {
            List<GameObject> subtree = new List<GameObject>();
            m_transform.Collect(subtree);
            List<bool> before = subtree.ConvertAll(g => g.activeInHierarchy);
            foreach (GameObject g in subtree) g.activeSelf = state;
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (now != before[i]) subtree[i].ActivationChanged(now);
            }
        }

        internal void ActivationChanged(bool nowActive)
        {
            if (!inScene) return;
            foreach (Component c in components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (nowActive)
                {
                    PlayerLoop.AwakeAndEnable(c);
                }
                else if (b != null && b.awoken)
                {
                    if (b.m_enabled) PlayerLoop.SendTo(b, "OnDisable");
                    (b as MonoBehaviour)?.StopAllCoroutines();
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            components.Add(c);
            if (activeInHierarchy && inScene) PlayerLoop.AwakeAndEnable(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && c) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return m_transform.GetComponentsInChildren<T>(); }

        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        /// <summary>Calls every method of that name on this object's scripts, private ones too.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && c) PlayerLoop.SendTo(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.m_transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.m_parent;
                    if (t == null || t.name != parts[i]) break;
                }
                if (i < 0 && (!rooted || t.m_parent == null)) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.m_transform; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<GameObject> subtree = new List<GameObject>();
            transform.Collect(subtree);
            List<T> found = new List<T>();
            foreach (GameObject g in subtree)
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                    if (c is T t && c) found.Add(t);
            }
            return found.ToArray();
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (!awoken || !gameObject.activeInHierarchy || !gameObject.inScene) return;
                PlayerLoop.SendTo(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}
