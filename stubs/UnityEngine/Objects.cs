/*
 * Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Transform,
 * RectTransform, Behaviour, MonoBehaviour and the inspector attributes). The scenes are not
 * written, so Transform.Find makes any missing object along its path, and GetComponent adds a
 * concrete component class the object lacks. Awake runs when a component joins an active object or
 * its object is first activated; Destroy takes effect at the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;
        internal readonly int m_Id = ++s_NextId;
        internal bool m_Destroyed;
        private string m_Name = string.Empty;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
            // Marks the root of the given object's hierarchy, where Unity keeps only root objects
            // and, for an object with a parent, warns instead of climbing to its root.
            go.transform.root.gameObject.m_Kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // A component passed as original throws an InvalidCastException here, where Unity
            // clones the component's whole object and returns the copy's matching component.
            GameObject copy = Engine.Copy((GameObject)(Object)original, parent);
            Engine.Wake(copy);
            return (T)(Object)copy;
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate<Object>(original, null);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Asset;
        internal bool m_Kept;
        private bool m_ActiveSelf = true;
        private readonly Transform m_Transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_Asset = asset;
            m_Transform = new RectTransform();
            m_Transform.gameObject = this;
            m_Components.Add(m_Transform);
            if (!asset)
            {
                Engine.s_Roots.Add(this);
            }
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Asset || m_Destroyed)
                {
                    return false;
                }
                Transform parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            if (value)
            {
                Engine.Wake(this);
            }
            else
            {
                foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>())
                {
                    behaviour.StopAllCoroutines();
                }
            }
        }

        internal Component Find(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the component when the object has none and the type is a concrete component class.
        /// </summary>
        public T GetComponent<T>()
        {
            // Unity returns null for a missing component and never adds one from GetComponent.
            Component c = Find(typeof(T));
            if (c == null && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && typeof(T) != typeof(Transform))
            {
                c = AddComponent(typeof(T));
            }
            return (T)(object)c;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = (T)(object)Find(typeof(T));
            return component != null;
        }

        public T GetComponentInChildren<T>()
        {
            foreach (T c in GetComponentsInChildren<T>())
            {
                return c;
            }
            // Falls back to GetComponent, so a miss can add a component to this object, which
            // Unity's GetComponentInChildren never does.
            return GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Inactive children are searched as well, where Unity skips inactive objects unless
        /// includeInactive is passed.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>(GetComponents<T>());
            foreach (Transform child in m_Transform)
            {
                list.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            m_Components.Add(c);
            if (!m_Asset)
            {
                Engine.Register(c);
            }
            if (activeInHierarchy)
            {
                Engine.Awake(c);
            }
            return c;
        }

        /// <summary>
        /// Calls the named method on every behaviour of this object, private ones too.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                Engine.Send(behaviour, methodName, value == null ? new object[0] : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public enum Space
    {
        World,
        Self,
    }

    /// <summary>
    /// Position, scale and z rotation, composed through the parents.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Vector3 m_LocalScale = Vector3.one;
        private Vector3 m_LocalEuler;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }

        /// <summary>
        /// Keeps the world position, rotation and scale when worldPositionStays.
        /// </summary>
        public void SetParent(Transform value, bool worldPositionStays = true)
        {
            if (value == m_Parent)
            {
                return;
            }
            Vector3 position = this.position;
            Vector3 scale = lossyScale;
            float rotation = worldRotation;
            if (m_Parent == null)
            {
                Engine.s_Roots.Remove(gameObject);
            }
            else
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = value;
            if (value == null)
            {
                Engine.s_Roots.Add(gameObject);
            }
            else
            {
                value.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                this.position = position;
                m_LocalEuler.z = rotation - (value == null ? 0 : value.worldRotation);
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                for (int i = 0; i < 3; i++)
                {
                    if (parentScale[i] != 0)
                    {
                        m_LocalScale[i] = scale[i] / parentScale[i];
                    }
                }
            }
            Engine.Wake(gameObject);
        }

        internal float worldRotation { get { return m_LocalEuler.z + (m_Parent == null ? 0 : m_Parent.worldRotation); } }

        private static Vector3 Turn(float degrees, Vector3 v)
        {
            double rad = degrees * Math.PI / 180;
            float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_LocalPosition + Turn(m_LocalEuler.z, new Vector3(point.x * m_LocalScale.x, point.y * m_LocalScale.y, point.z * m_LocalScale.z));
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = Turn(-m_LocalEuler.z, (m_Parent == null ? position : m_Parent.InverseTransformPoint(position)) - m_LocalPosition);
            for (int i = 0; i < 3; i++)
            {
                p[i] = m_LocalScale[i] == 0 ? 0 : p[i] / m_LocalScale[i];
            }
            return p;
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 parentScale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                return new Vector3(m_LocalScale.x * parentScale.x, m_LocalScale.y * parentScale.y, m_LocalScale.z * parentScale.z);
            }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalEuler; }
            set { m_LocalEuler = value; }
        }

        public Vector3 right { get { return Turn(worldRotation, Vector3.right); } }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? Turn(worldRotation, translation) : translation;
        }

        public void Rotate(Vector3 eulers)
        {
            m_LocalEuler += eulers;
            m_LocalEuler.z %= 360;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        /// <summary>
        /// Makes any missing object along the path, as the scene would have held it.
        /// </summary>
        public Transform Find(string n)
        {
            // Unity returns null as soon as a name along the path has no matching child.
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = current.FindChild(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(current, false);
                }
                current = next;
            }
            return current;
        }

        internal Transform FindChild(string part)
        {
            // A part written as # and a number picks the child at that index here; Unity has no
            // such form and would look for a child with that literal name.
            if (part.StartsWith("#") && int.TryParse(part.Substring(1), out int index))
            {
                return index < m_Children.Count ? m_Children[index] : null;
            }
            return m_Children.Find(child => child.name == part);
        }
    }

    /// <summary>
    /// Every object's transform is one, so a UI object's RectTransform is its transform.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.s_Coroutines.Add(coroutine);
            Engine.Advance(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Engine.s_Coroutines.RemoveAll(c => c.m_Owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.s_Invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.s_Invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Both arguments are dropped here, while Unity's RangeAttribute keeps them as min and max
        /// for the inspector slider.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so adding a component never adds the required one, which Unity adds
        /// automatically.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }
}
