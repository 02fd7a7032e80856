/*
 * Stand-in for Unity's 2D physics (UnityEngine.Collider2D, CircleCollider2D, Collision2D and
 * Physics2D). Every enabled collider on an active object is a circle: its radius times the object's
 * largest world x/y scale. Each fixed step a pair that overlaps where either is a trigger gets
 * OnTriggerEnter2D once, OnTriggerStay2D each step it stays and OnTriggerExit2D when it parts or one
 * side is disabled or deactivated, on both objects; two non-triggers get OnCollisionEnter2D. Nothing
 * pushes anything apart.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual float WorldRadius { get { return 0; } }

        internal bool Live { get { return !m_Destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        internal struct Contact
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;
        }

        internal static readonly Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

        private static bool Overlaps(Collider2D c, Vector2 point, float radius)
        {
            float reach = c.WorldRadius + radius;
            // Circles sit on the transform's position: this stub has no offset, unlike Unity's
            // Collider2D.
            return ((Vector2)c.transform.position - point).sqrMagnitude < reach * reach;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Engine.s_Colliders.FindAll(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && Overlaps(c, point, radius)).ToArray();
        }

        private static void Tell(Collider2D to, Collider2D other, string message, bool trigger)
        {
            if (to.m_Destroyed)
            {
                return;
            }
            object arg = trigger ? (object)other : new Collision2D { collider = other };
            foreach (MonoBehaviour b in to.gameObject.GetComponents<MonoBehaviour>())
            {
                Engine.Send(b, message, arg);
            }
        }

        /// <summary>
        /// One fixed step: finds the overlapping pairs by sweeping along x, then sends the messages.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> live = Engine.s_Colliders.FindAll(c => c.Live);
            int n = live.Count;
            float[] x = new float[n], y = new float[n], r = new float[n];
            int[] order = new int[n];
            for (int i = 0; i < n; i++)
            {
                Vector3 p = live[i].transform.position;
                x[i] = p.x;
                y[i] = p.y;
                r[i] = live[i].WorldRadius;
                order[i] = i;
            }
            System.Array.Sort(order, (i, j) => (x[i] - r[i]).CompareTo(x[j] - r[j]));
            HashSet<long> touching = new HashSet<long>();
            List<Contact> entered = new List<Contact>();
            HashSet<long> enteredKeys = new HashSet<long>();
            for (int oi = 0; oi < n; oi++)
            {
                int i = order[oi];
                for (int oj = oi + 1; oj < n; oj++)
                {
                    int j = order[oj];
                    if (x[j] - r[j] >= x[i] + r[i])
                    {
                        break;
                    }
                    float dx = x[i] - x[j], dy = y[i] - y[j], reach = r[i] + r[j];
                    if (dx * dx + dy * dy >= reach * reach)
                    {
                        continue;
                    }
                    Collider2D a = live[i].m_Id < live[j].m_Id ? live[i] : live[j];
                    Collider2D b = a == live[i] ? live[j] : live[i];
                    long key = ((long)a.m_Id << 32) | (uint)b.m_Id;
                    touching.Add(key);
                    if (!s_Contacts.ContainsKey(key))
                    {
                        // Contacts form with no Rigidbody2D on either side, unlike Unity, which
                        // reports a pair only when at least one of the two has one.
                        Contact contact = new Contact { a = a, b = b, trigger = a.isTrigger || b.isTrigger };
                        s_Contacts[key] = contact;
                        entered.Add(contact);
                        enteredKeys.Add(key);
                    }
                }
            }
            foreach (KeyValuePair<long, Contact> pair in new List<KeyValuePair<long, Contact>>(s_Contacts))
            {
                Contact c = pair.Value;
                if (!touching.Contains(pair.Key))
                {
                    s_Contacts.Remove(pair.Key);
                    // A pair of non-triggers gets only OnCollisionEnter2D here: no
                    // OnCollisionStay2D and no OnCollisionExit2D, both of which Unity sends.
                    if (c.trigger)
                    {
                        Tell(c.a, c.b, "OnTriggerExit2D", true);
                        Tell(c.b, c.a, "OnTriggerExit2D", true);
                    }
                }
                else if (c.trigger && !enteredKeys.Contains(pair.Key))
                {
                    Tell(c.a, c.b, "OnTriggerStay2D", true);
                    Tell(c.b, c.a, "OnTriggerStay2D", true);
                }
            }
            foreach (Contact c in entered)
            {
                string message = c.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
                Tell(c.a, c.b, message, c.trigger);
                Tell(c.b, c.a, message, c.trigger);
            }
        }
    }
}
