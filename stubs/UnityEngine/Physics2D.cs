// Stand-in for the Unity engine's 2D physics: a moving circle goes by its velocity (and gravity
// times gravityScale), in steps no longer than half its radius, bounces without loss off the
// non-trigger colliders of objects without a Rigidbody2D, and OnCollisionEnter2D /
// OnTriggerEnter2D reach the behaviours of both objects once per touch. Moving bodies don't meet.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        internal HashSet<Collider2D> touching = new HashSet<Collider2D>();

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!isKinematic)
            {
                // There is no mass here, so a force acts as on a body of mass 1, whereas Unity
                // divides both Force and Impulse by the body's mass.
                velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
            }
        }

        internal override Component Clone()
        {
            var clone = (Rigidbody2D)base.Clone();
            clone.touching = new HashSet<Collider2D>();
            return clone;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal float Scale
        {
            get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        /// <summary>
        /// Each place where a circle at p with radius r overlaps this collider: the way out and
        /// how deep it is.
        /// </summary>
        internal virtual void Contacts(Vector2 p, float r, List<KeyValuePair<Vector2, float>> found)
        {
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void Contacts(Vector2 p, float r, List<KeyValuePair<Vector2, float>> found)
        {
            Vector2 center = transform.TransformPoint(offset);
            Vector2 d = p - center;
            float reach = r + radius * Scale;
            if (d.magnitude < reach)
            {
                found.Add(new KeyValuePair<Vector2, float>(d.magnitude > 1e-6f ? d.normalized : Vector2.up, reach - d.magnitude));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void Contacts(Vector2 p, float r, List<KeyValuePair<Vector2, float>> found)
        {
            Vector2 center = transform.TransformPoint(offset);
            Vector3 scale = transform.lossyScale;
            float hx = Math.Abs(size.x * scale.x) / 2, hy = Math.Abs(size.y * scale.y) / 2;
            float dx = p.x - center.x, dy = p.y - center.y;
            if (Math.Abs(dx) <= hx && Math.Abs(dy) <= hy)
            {
                float px = hx - Math.Abs(dx), py = hy - Math.Abs(dy);
                found.Add(px < py
                    ? new KeyValuePair<Vector2, float>(new Vector2(Mathf.Sign(dx), 0), px + r)
                    : new KeyValuePair<Vector2, float>(new Vector2(0, Mathf.Sign(dy)), py + r));
                return;
            }
            Vector2 outside = new Vector2(dx - Mathf.Clamp(dx, -hx, hx), dy - Mathf.Clamp(dy, -hy, hy));
            if (outside.magnitude < r)
            {
                found.Add(new KeyValuePair<Vector2, float>(outside.normalized, r - outside.magnitude));
            }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        /// <summary>
        /// The line's corners in the object's own space.
        /// </summary>
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override void Contacts(Vector2 p, float r, List<KeyValuePair<Vector2, float>> found)
        {
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 a = transform.TransformPoint(points[i] + offset);
                Vector2 b = transform.TransformPoint(points[i + 1] + offset);
                Vector2 ab = b - a;
                float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / Math.Max(Vector2.Dot(ab, ab), 1e-9f));
                Vector2 d = p - (a + ab * t);
                if (d.magnitude < r)
                {
                    Vector2 normal = d.magnitude > 1e-6f ? d.normalized : new Vector2(-ab.y, ab.x).normalized;
                    found.Add(new KeyValuePair<Vector2, float>(normal, r - d.magnitude));
                }
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static void Simulate(float dt)
        {
            if (dt <= 0)
            {
                return;
            }
            var statics = new List<Collider2D>();
            foreach (Collider2D collider in Engine.FindAll<Collider2D>())
            {
                if (collider.GetComponent<Rigidbody2D>() == null)
                {
                    statics.Add(collider);
                }
            }
            var contacts = new List<KeyValuePair<Vector2, float>>();
            foreach (Rigidbody2D body in Engine.FindAll<Rigidbody2D>())
            {
                if (body.isKinematic || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                body.velocity += gravity * body.gravityScale * dt;
                CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
                // Only a CircleCollider2D on the body takes part in contacts here, and a body with
                // a box, an edge or no collider moves through everything. Unity collides bodies of
                // any collider shape.
                if (circle == null)
                {
                    body.transform.position += (Vector3)(body.velocity * dt);
                    continue;
                }
                // The body's own circle is used whether or not it is enabled, whereas in Unity a
                // disabled collider has no contacts.
                float r = circle.radius * circle.Scale;
                int steps = Math.Max(1, (int)Math.Ceiling(body.velocity.magnitude * dt / (r * 0.5f)));
                for (int step = 0; step < steps && Moving(body); step++)
                {
                    body.transform.position += (Vector3)(body.velocity * (dt / steps));
                    foreach (Collider2D other in statics)
                    {
                        if (!Moving(body))
                        {
                            break;
                        }
                        contacts.Clear();
                        if (other.enabled && other.gameObject.activeInHierarchy)
                        {
                            other.Contacts(body.transform.position, r, contacts);
                        }
                        if (contacts.Count == 0)
                        {
                            body.touching.Remove(other);
                            continue;
                        }
                        bool trigger = other.isTrigger || circle.isTrigger;
                        if (!trigger)
                        {
                            foreach (var contact in contacts)
                            {
                                body.transform.position += (Vector3)(contact.Key * contact.Value);
                                float along = Vector2.Dot(body.velocity, contact.Key);
                                if (along < 0)
                                {
                                    body.velocity -= contact.Key * (2 * along);
                                }
                            }
                        }
                        // Only the enter message is sent, once until the contact ends. Unity also
                        // sends Stay and Exit messages, which never come here.
                        if (body.touching.Add(other))
                        {
                            Touch(circle, other, trigger);
                        }
                    }
                }
            }
        }

        private static bool Moving(Rigidbody2D body)
        {
            return !body.isKinematic && body.gameObject.activeInHierarchy;
        }

        private static void Touch(Collider2D mover, Collider2D other, bool trigger)
        {
            foreach (Component component in mover.gameObject.components.ToArray())
            {
                Engine.Send(component, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D",
                    trigger ? (object)other : new Collision2D { collider = other, otherCollider = mover });
            }
            foreach (Component component in other.gameObject.components.ToArray())
            {
                Engine.Send(component, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D",
                    trigger ? (object)mover : new Collision2D { collider = mover, otherCollider = other });
            }
        }
    }
}
