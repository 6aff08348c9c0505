// Stand-in for the Unity player: the world of objects and the player loop, one frame at a time with a
// fixed simulated time step. Not a Unity API: the start (stubs/Player) and the tests drive the game
// through it, the way the Unity player drives a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Unscaled seconds that one frame lasts.</summary>
        public const float Step = 0.02f;

        internal static int frameCount;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static List<Action> nextFrame = new List<Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<MonoBehaviour> invokers = new HashSet<MonoBehaviour>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static bool inEndOfFrame;

        /// <summary>Every line the game logged, and the errors among them (exceptions included).</summary>
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> Errors = new List<string>();

        /// <summary>The name of the scene last loaded with Application.LoadLevel(Async).</summary>
        public static string LoadedScene { get; internal set; }

        /// <summary>True once Application.Quit ended the player.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>What the host app's isNetworkOk answers (true in a new world); a test may cut it.</summary>
        public static bool NetworkOk { get; set; }

        internal class Invocation
        {
            public string method;
            public float due;
            public float rate;
        }

        /// <summary>Drops every object without messages and starts a fresh world: time, input,
        /// registered assets, the log, and the prefs read again from persistentDataPath.</summary>
        public static void NewWorld()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            coroutines.Clear();
            invokers.Clear();
            assets.Clear();
            Log.Clear();
            Errors.Clear();
            frameCount = 0;
            LoadedScene = null;
            HasQuit = false;
            NetworkOk = true;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Registers an asset that Resources.Load finds at path; a GameObject leaves the
        /// scene and becomes a prefab: it gets no messages, and Instantiate makes live copies.</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null) go.transform.root.gameObject.isAsset = true;
            assets[path] = asset;
        }

        /// <summary>Runs frames for the given unscaled seconds, or until the player quits.</summary>
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds - Step * 0.5f;
            while (!HasQuit && Time.realtimeSinceStartup < end) Frame();
        }

        /// <summary>Pauses or resumes the app: OnApplicationPause(paused) to every script.</summary>
        public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

        /// <summary>Holds the key down during the next frame (Input.GetKeyDown answers it).</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>During the next frame touch 0 has the phase and position, and mouse button 0 is
        /// pressed (Began), held (Began, Moved, Stationary) or released (Ended) there.</summary>
        public static void Pointer(TouchPhase phase, Vector2 position) { Input.Point(phase, position); }

        internal static void Quit()
        {
            SendToAll("OnApplicationQuit", null);
            HasQuit = true;
        }

        internal static void NextFrame(Action action) { nextFrame.Add(action); }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, the
        /// end of the frame and the destruction of what was destroyed during it.</summary>
        public static void Frame()
        {
            frameCount++;
            // Every frame lasts exactly Step of unscaled time in this stub, while the length of a
            // Unity frame varies with the real frame rate.
            Time.Advance(Step);
            Input.NewFrame();
            List<Action> actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in actions) Guard(a);

            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started || !Alive(b)) continue;
                b.started = true;
                SendTo(b, "Start");
            }
            // FixedUpdate and WaitForFixedUpdate resume exactly once per frame here whenever
            // timeScale is above zero, whereas Unity runs the fixed step zero or more times a
            // frame according to fixedDeltaTime.
            if (Time.timeScale > 0f)
            {
                foreach (MonoBehaviour b in Behaviours())
                    if (b.started && Alive(b)) SendTo(b, "FixedUpdate");
                Resume(c => c.wait is WaitForFixedUpdate && frameCount >= c.resumeFrame);
            }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Alive(b)) SendTo(b, "Update");
            RunInvokes();
            Resume(Ready);
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Alive(b)) SendTo(b, "LateUpdate");
            inEndOfFrame = true;
            Resume(c => c.wait is WaitForEndOfFrame && frameCount >= c.resumeFrame);
            inEndOfFrame = false;
            // Queued destruction happens here only after LateUpdate and the end-of-frame
            // coroutines, whereas Unity destroys objects after the Update loop and before
            // rendering, so before WaitForEndOfFrame resumes.
            while (destroyQueue.Count > 0)
            {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queued) DestroyNow(o);
            }
        }

        static bool Alive(Behaviour b)
        {
            return !b.destroyed && b.m_enabled && b.gameObject.activeInHierarchy && b.gameObject.inScene;
        }

        internal static List<GameObject> LiveObjects()
        {
            return objects.FindAll(g => !g.destroyed && g.inScene);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour m && m.m_enabled) list.Add(m);
            }
            return list;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        static void SendToAll(string message, object value)
        {
            foreach (GameObject go in LiveObjects())
                if (go.activeInHierarchy) go.SendMessage(message, value);
        }

        internal static void AwakeAndEnable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                SendTo(b, "Awake");
            }
            if (b.m_enabled && !b.destroyed && b.gameObject.activeInHierarchy) SendTo(b, "OnEnable");
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message on one script, logging what it throws as Unity does; a message
        /// that returns IEnumerator runs as a coroutine.</summary>
        internal static void SendTo(Component target, string message, object value = null)
        {
            MethodInfo m = FindMethod(target.GetType(), message, 1);
            if (m == null || (value == null && FindMethod(target.GetType(), message, 0) != null))
            {
                m = FindMethod(target.GetType(), message, 0) ?? m;
            }
            if (m == null) return;
            object result = null;
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            Guard(() => result = m.Invoke(target, args));
            // Any message that returns IEnumerator starts as a coroutine here, Awake and Update
            // included, whereas Unity runs neither Awake nor Update as a coroutine.
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            owner.invocations.Add(new Invocation { method = method, due = Time.time + time, rate = rate });
            invokers.Add(owner);
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour owner in new List<MonoBehaviour>(invokers))
            {
                if (owner.destroyed)
                {
                    invokers.Remove(owner);
                    continue;
                }
                foreach (Invocation inv in owner.invocations.ToArray())
                {
                    int guard = 0;
                    while (inv.due <= Time.time + 1e-5f && owner.invocations.Contains(inv) && !owner.destroyed && guard++ < 100)
                    {
                        if (inv.rate < 0f) owner.invocations.Remove(inv);
                        else inv.due += Math.Max(inv.rate, Step);
                        SendTo(owner, inv.method);
                    }
                }
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy || routine == null)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            owner.coroutines.Add(c);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more || c.done)
            {
                Stop(c);
                return;
            }
            object y = c.routine.Current;
            c.wait = y;
            c.resumeFrame = frameCount + 1;
            if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
            else if (y is WaitForEndOfFrame && !inEndOfFrame) c.resumeFrame = frameCount;
            else if (y is IEnumerator nested) c.wait = Start(c.owner, nested, null);
        }

        static bool Ready(Coroutine c)
        {
            object w = c.wait;
            if (w is WaitForSeconds) return Time.time + 1e-5f >= c.resumeTime && frameCount >= c.resumeFrame;
            if (w is Coroutine child) return child.done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
            return frameCount >= c.resumeFrame;
        }

        static void Resume(Predicate<Coroutine> ready)
        {
            HashSet<Coroutine> ran = new HashSet<Coroutine>();
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.done || ran.Contains(c)) continue;
                    if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                    {
                        Stop(c);
                        continue;
                    }
                    if (!ready(c)) continue;
                    ran.Add(c);
                    progress = true;
                    Advance(c);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            // A Transform passed to Destroy takes its whole GameObject with it here, whereas Unity
            // refuses to destroy a Transform and logs an error instead.
            if (obj is Transform t) go = t.gameObject;
            if (go != null)
            {
                List<GameObject> subtree = new List<GameObject>();
                go.transform.Collect(subtree);
                foreach (GameObject g in subtree)
                    if (g.activeInHierarchy && g.inScene)
                        foreach (Component c in g.components.ToArray())
                            if (c is Behaviour b && b.awoken && b.m_enabled && !b.destroyed) SendTo(b, "OnDisable");
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.m_parent?.children.Remove(go.transform);
                return;
            }
            if (obj is Component comp)
            {
                if (comp is Behaviour b && b.awoken && b.m_enabled && comp.gameObject.activeInHierarchy) SendTo(b, "OnDisable");
                DestroyComponent(comp, true);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool detach)
        {
            if (c is Behaviour b && b.awoken && !b.destroyed) SendTo(b, "OnDestroy");
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                m.invocations.Clear();
            }
            c.destroyed = true;
            if (detach) c.gameObject.components.Remove(c);
        }

        /// <summary>Instantiate: copies the hierarchy and its components, fields included; references
        /// inside the copy point into the copy. The copy is named "name(Clone)" and is live.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything other than a GameObject or Component comes back as the same object rather
            // than a copy, whereas Unity's Instantiate also copies other objects such as materials
            // or ScriptableObjects.
            if (source == null) return original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            List<GameObject> subtree = new List<GameObject>();
            copy.transform.Collect(subtree);
            foreach (GameObject g in subtree)
                if (g.activeInHierarchy) g.ActivationChanged(true);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.activeSelf = source.activeSelf;
            copy.m_layer = source.m_layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform;
            t.m_parent = parent;
            parent?.children.Add(t);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, t, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).m_enabled = fb.m_enabled;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(flags))
                    if (!f.IsInitOnly || f.FieldType.IsValueType) f.SetValue(to, MapValue(f.GetValue(from), map));
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            // An array of primitives comes back as the same array, so the original and the copy
            // share it. Objects that are neither Unity objects, arrays nor generic lists are also
            // shared by reference. Unity's Instantiate gives the copy its own serialized arrays
            // and serializable class instances.
            if (value is Array array && !array.GetType().GetElementType().IsPrimitive)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
