/*
 * Stand-in for the Unity player loop (with UnityEngine.Time, Input, Screen, Debug, Coroutine,
 * WaitForSeconds and SceneManagement). Engine is not a Unity type: it is the host's handle on the
 * stand-in. Step advances one frame: Start, FixedUpdate and physics every 0.02 s of game time,
 * Update, coroutines and Invoke, then the frame's Destroy calls. Unity's messages are found by name,
 * private ones too, and an exception in one is logged, as Unity does, without stopping the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> s_SceneLoads = new List<AsyncOperation>();
        internal static readonly List<Action> s_NextFrame = new List<Action>();
        private static readonly List<Object> s_Destroyed = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static float s_FixedTime;
        internal static Camera s_MainCamera;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
        }

        /// <summary>
        /// Where Debug writes; the console's error stream unless set.
        /// </summary>
        public static TextWriter Log = Console.Error;

        /// <summary>
        /// Destroys the scene and starts the clock, the input and the caches anew, with a main camera.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in s_Roots)
            {
                DestroyTree(root);
            }
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Colliders.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_SceneLoads.Clear();
            s_NextFrame.Clear();
            s_Destroyed.Clear();
            Resources.s_Cache.Clear();
            Input.Reset();
            Physics2D.s_Contacts.Clear();
            UnityPlayerActivity.Reset();
            Time.time = Time.realtimeSinceStartup = s_FixedTime = 0;
            Time.timeScale = 1;
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.m_Kept = true;
            camera.transform.position = new Vector3(0, 0, -10);
            s_MainCamera = camera.AddComponent<Camera>();
        }

        /// <summary>
        /// The scene's root objects.
        /// </summary>
        public static GameObject[] Roots { get { return s_Roots.ToArray(); } }

        /// <summary>
        /// The object at a path from the scene root, or null; "#2" names a parent's third child.
        /// Unlike Transform.Find it makes nothing.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject root = s_Roots.Find(go => go.name == parts[0]);
            Transform current = root == null ? null : root.transform;
            for (int i = 1; i < parts.Length && current != null; i++)
            {
                current = current.FindChild(parts[i]);
            }
            return current == null ? null : current.gameObject;
        }

        /// <summary>
        /// Advances one frame by the given time in seconds.
        /// </summary>
        public static void Step(float seconds)
        {
            Input.NextFrame();
            Action[] calls = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (Action call in calls)
            {
                Guard(call);
            }
            // Real time advances by the frame length the host gives, not by wall-clock time as in
            // Unity. Realtime waits such as PETimer's therefore follow the host's frames:
            // Frames(1) passes one second even if it runs instantly.
            Time.realtimeSinceStartup += seconds;
            float scaled = seconds * Time.timeScale;
            RunStarts();
            s_FixedTime += scaled;
            // The fixed-step loop has no cap, so one long Step runs every FixedUpdate that fits.
            // For example, Step(1) at time scale 1 runs about 50 of them. Unity instead limits how
            // much game time one frame may catch up with Time.maximumDeltaTime.
            while (s_FixedTime >= Time.fixedDeltaTime)
            {
                s_FixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step();
            }
            Time.deltaTime = scaled;
            Time.time += scaled;
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            RunInvokes();
            RunSceneLoads();
            FlushDestroyed();
        }

        internal static void Guard(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static MethodInfo Method(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo found;
            if (!s_Methods.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            found = m;
                        }
                    }
                }
                s_Methods[key] = found;
            }
            return found;
        }

        /// <summary>
        /// Calls a message by name, private ones too, and logs what it throws.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo m = Method(behaviour.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(behaviour, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static bool Runs(MonoBehaviour b)
        {
            return !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started && b.m_Awoken && Runs(b))
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && Runs(b))
                {
                    Send(b, message);
                }
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour)
            {
                s_Behaviours.Add((MonoBehaviour)c);
            }
            if (c is Collider2D)
            {
                s_Colliders.Add((Collider2D)c);
            }
        }

        internal static void Awake(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
        }

        /// <summary>
        /// Wakes the behaviours of an object and its children that are now active in the hierarchy.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Awake(c);
            }
            foreach (Transform child in go.transform)
            {
                Wake(child.gameObject);
            }
        }

        /// <summary>
        /// Copies an object's hierarchy, name, tag, layer, active state and components with their
        /// public plain-value fields.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component c in original.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                CopyFields(c, made);
                copy.m_Components.Add(made);
                Register(made);
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        internal static void CopyFields(object from, object to)
        {
            // Unity's Instantiate copies every serialized field, including private
            // [SerializeField] ones and object references (remapped inside the copied hierarchy).
            // This copies only public fields of value types, strings and arrays of these. Fields
            // such as a GameObject or a List keep whatever the new component's constructor gave
            // them.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (t.IsValueType || t == typeof(string))
                {
                    f.SetValue(to, f.GetValue(from));
                }
                else if (t.IsArray && (t.GetElementType().IsValueType || t.GetElementType() == typeof(string)) && f.GetValue(from) != null)
                {
                    f.SetValue(to, ((Array)f.GetValue(from)).Clone());
                }
            }
            if (from is Behaviour)
            {
                ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !s_Destroyed.Contains(obj))
            {
                s_Destroyed.Add(obj);
            }
        }

        private static void FlushDestroyed()
        {
            Object[] list = s_Destroyed.ToArray();
            s_Destroyed.Clear();
            foreach (Object obj in list)
            {
                if (obj is GameObject)
                {
                    DestroyTree((GameObject)obj);
                    Transform parent = ((GameObject)obj).transform.parent;
                    if (parent == null)
                    {
                        s_Roots.Remove((GameObject)obj);
                    }
                    else
                    {
                        parent.m_Children.Remove(((GameObject)obj).transform);
                    }
                }
                else if (obj is Component)
                {
                    DestroyComponent((Component)obj);
                    ((Component)obj).gameObject.m_Components.Remove((Component)obj);
                }
            }
        }

        private static void DestroyTree(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                DestroyComponent(c);
            }
            foreach (Transform child in go.transform)
            {
                DestroyTree(child.gameObject);
            }
        }

        private static void DestroyComponent(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour)
            {
                s_Behaviours.Remove((MonoBehaviour)c);
                ((MonoBehaviour)c).StopAllCoroutines();
                s_Invokes.RemoveAll(i => i.owner == c);
            }
            if (c is Collider2D)
            {
                s_Colliders.Remove((Collider2D)c);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next wait: null, WaitForSeconds, AsyncOperation or another
        /// coroutine; a nested IEnumerator runs in its place until it ends.
        /// </summary>
        internal static void Advance(Coroutine co)
        {
            while (co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved = false;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Stack.Clear();
                    break;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    co.m_Stack.Push((IEnumerator)top.Current);
                    continue;
                }
                co.m_Wait = top.Current;
                if (co.m_Wait is WaitForSeconds)
                {
                    co.m_ResumeAt = Time.time + ((WaitForSeconds)co.m_Wait).m_Seconds;
                }
                return;
            }
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || !s_Coroutines.Contains(co))
                {
                    continue;
                }
                object wait = co.m_Wait;
                bool ready = wait is WaitForSeconds ? Time.time >= co.m_ResumeAt
                    : wait is AsyncOperation ? ((AsyncOperation)wait).isDone
                    : wait is Coroutine ? ((Coroutine)wait).m_Done
                    : true;
                if (ready)
                {
                    Advance(co);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (Time.time < i.due || !s_Invokes.Contains(i))
                {
                    continue;
                }
                if (i.rate >= 0)
                {
                    i.due += Mathf.Max(i.rate, 0.0001f);
                }
                else
                {
                    s_Invokes.Remove(i);
                }
                Send(i.owner, i.method);
            }
        }

        private static void RunSceneLoads()
        {
            foreach (AsyncOperation op in s_SceneLoads.ToArray())
            {
                op.progress = Mathf.Clamp01(op.progress + 0.5f);
                if (op.isDone)
                {
                    s_SceneLoads.Remove(op);
                    foreach (GameObject root in s_Roots.ToArray())
                    {
                        if (!root.m_Kept)
                        {
                            QueueDestroy(root);
                        }
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// This is fixed at 0.02 s with no setter. In Unity 0.02 is only the default, and scripts
        /// may set Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Screen
    {
        /// <summary>
        /// This is always 1920 by 1080, whatever the host. Unity reports the size of the actual
        /// screen or window.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    /// <summary>
    /// Only these keys exist, and their numbers differ from Unity's KeyCode, where Space is 32 and
    /// A is 97. A key saved or compared as a number will not match Unity's.
    /// </summary>
    public enum KeyCode
    {
        None,
        Space,
        Return,
        Escape,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    /// <summary>
    /// The host holds and releases keys; a key pressed or released between two frames is down or up
    /// during the next one.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Released = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        /// <summary>
        /// The host's hand on the keyboard: holds the key down or lets it go.
        /// </summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key))
            {
                s_Pressed.Add(key);
            }
            else if (!held && s_Held.Remove(key))
            {
                s_Released.Add(key);
            }
        }

        internal static void NextFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_Down.UnionWith(s_Pressed);
            s_Up.UnionWith(s_Released);
            s_Pressed.Clear();
            s_Released.Clear();
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Pressed.Clear();
            s_Released.Clear();
            NextFrame();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Engine.Log.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Log.WriteLine("Exception: " + exception);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_ResumeAt;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    /// <summary>
    /// Waits in scaled time.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get { return progress >= 1; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scenes are not written: loading one is done after a frame or two, and then the root
        /// objects not kept by DontDestroyOnLoad are destroyed.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The scene name is ignored and no scene content is loaded. In Unity the name chooses
            // the scene that replaces the current one.
            AsyncOperation op = new AsyncOperation();
            Engine.s_SceneLoads.Add(op);
            return op;
        }
    }
}
