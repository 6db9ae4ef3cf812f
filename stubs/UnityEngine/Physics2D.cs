// Stand-in for the Unity engine: 2D trigger colliders and rigidbodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
    }

    public class Collider2D : Behaviour
    {
        internal static List<(Collider2D, Collider2D)> s_contacts = new List<(Collider2D, Collider2D)>();

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal Vector3 center { get { return transform.TransformPoint(offset); } }

        private bool Live { get { return !m_destroyed && m_enabled && gameObject.inScene && gameObject.activeInHierarchy; } }

        internal static void UpdateContacts()
        {
            List<Collider2D> live = new List<Collider2D>();
            foreach (Component c in Engine.s_components)
            {
                if (c is Collider2D col && col.Live)
                {
                    live.Add(col);
                }
            }
            List<(Collider2D, Collider2D)> now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = 0; j < live.Count && live[i] is CircleCollider2D; j++)
                {
                    Collider2D a = live[Math.Min(i, j)], b = live[Math.Max(i, j)];
                    if ((j > i || !(live[j] is CircleCollider2D)) && a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            List<(Collider2D, Collider2D)> before = s_contacts;
            s_contacts = now;
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (!before.Contains((a, b)))
                {
                    Send(a, b, "OnTriggerEnter2D");
                }
            }
            foreach ((Collider2D a, Collider2D b) in before)
            {
                if (!now.Contains((a, b)))
                {
                    Send(a, b, "OnTriggerExit2D");
                }
            }
        }

        private static void Send(Collider2D a, Collider2D b, string message)
        {
            if (!a.m_destroyed && a.gameObject.activeInHierarchy)
            {
                Engine.SendToObject(a.gameObject, message, b);
            }
            if (!b.m_destroyed && b.gameObject.activeInHierarchy)
            {
                Engine.SendToObject(b.gameObject, message, a);
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            // Only pairs with at least one CircleCollider2D are tested, so two BoxCollider2D never
            // touch, and neither isTrigger nor a Rigidbody2D is checked before OnTriggerEnter2D or
            // OnTriggerExit2D is sent; Unity reports box-box overlaps and sends trigger messages
            // only when a trigger and a Rigidbody2D are involved.
            if (!(a is CircleCollider2D))
            {
                (a, b) = (b, a);
            }
            CircleCollider2D circle = (CircleCollider2D)a;
            Vector3 p = circle.center;
            float r = circle.worldRadius;
            if (b is CircleCollider2D other)
            {
                float rr = r + other.worldRadius;
                return ((Vector2)(p - other.center)).sqrMagnitude <= rr * rr;
            }
            BoxCollider2D box = (BoxCollider2D)b;
            Vector3 local = Quaternion.Inverse(box.transform.rotation) * (p - box.center);
            Vector3 scale = box.transform.lossyScale;
            float hx = Math.Abs(box.size.x * scale.x) * 0.5f, hy = Math.Abs(box.size.y * scale.y) * 0.5f;
            float dx = local.x - Mathf.Clamp(local.x, -hx, hx), dy = local.y - Mathf.Clamp(local.y, -hy, hy);
            return dx * dx + dy * dy <= r * r;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
        }

        /// <summary>
        /// Bodies only move by velocity and gravity, with no collision response, drag or fixed
        /// timestep, unlike Unity's physics step.
        /// </summary>
        internal static void Simulate()
        {
            float dt = Time.deltaTime;
            foreach (Component c in Engine.s_components.ToArray())
            {
                if (c is Rigidbody2D rb && !rb.m_destroyed && rb.bodyType != RigidbodyType2D.Static
                    && rb.gameObject.inScene && rb.gameObject.activeInHierarchy)
                {
                    if (rb.bodyType == RigidbodyType2D.Dynamic)
                    {
                        rb.velocity += Physics2D.gravity * rb.gravityScale * dt;
                    }
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                }
            }
        }
    }
}
