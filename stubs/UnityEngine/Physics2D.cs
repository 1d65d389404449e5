// Stand-in for the Unity engine: 2D bodies, colliders, overlap queries and contact messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool freezeRotation;
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;

        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    /// <summary>
    /// Every shape is a box with rounded corners: a box has no rounding, a circle no box.
    /// </summary>
    public class Collider2D : Component
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;

        internal virtual Vector2 HalfSize() { return Vector2.zero; }
        internal virtual float Rounding() { return 0f; }
        internal Vector2 Center() { return transform.TransformPoint(offset); }

        // The body that moves this collider: one on its object or on a parent
        internal Rigidbody2D AttachedBody()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                if (body != null) return body;
            }
            return null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 HalfSize()
        {
            Vector3 scale = transform.lossyScale;
            return new Vector2(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y)) * 0.5f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Rounding()
        {
            Vector3 scale = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }

        internal Collision2D(GameObject gameObject) { this.gameObject = gameObject; }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public static class Physics2D
    {
        const float gravity = 9.81f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        // The first collider on a layer of layerMask that meets the circle
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Collider2D collider in OverlapCircleAll(point, radius))
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0) return collider;
            }
            return null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().FindAll(collider => Separation(point, Vector2.zero, radius, collider) != null).ToArray();
        }

        static List<Collider2D> Colliders()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject gameObject in Engine.objects)
            {
                if (!gameObject.activeInHierarchy) continue;
                foreach (Component component in gameObject.components)
                {
                    if (component is Collider2D collider) colliders.Add(collider);
                }
            }
            return colliders;
        }

        /// <summary>
        /// How far a shape must move to leave the collider, or null when the two do not meet. The
        /// two together make one rounded box around the collider's centre, tested against a point.
        /// </summary>
        static Vector2? Separation(Vector2 center, Vector2 halfSize, float rounding, Collider2D other)
        {
            Vector2 d = center - other.Center();
            Vector2 half = halfSize + other.HalfSize();
            float round = rounding + other.Rounding();
            float outX = Mathf.Abs(d.x) - half.x;
            float outY = Mathf.Abs(d.y) - half.y;
            if (outX > 0 && outY > 0)
            {
                // Beyond a corner, only the rounding reaches
                float distance = MathF.Sqrt(outX * outX + outY * outY);
                if (distance >= round) return null;
                return new Vector2(outX * Mathf.Sign(d.x), outY * Mathf.Sign(d.y)) * ((round - distance) / distance);
            }
            float depthX = round - outX;
            float depthY = round - outY;
            if (depthX <= 0 || depthY <= 0) return null;
            return depthX < depthY ? new Vector2(depthX * Mathf.Sign(d.x), 0) : new Vector2(0, depthY * Mathf.Sign(d.y));
        }

        static Vector2? Separation(Collider2D collider, Collider2D other)
        {
            return Separation(collider.Center(), collider.HalfSize(), collider.Rounding(), other);
        }

        /// <summary>
        /// Moves the bodies by their velocity under gravity, pushes them out of colliders that have
        /// no body, then sends the messages of contacts that began or, for triggers, ended.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> colliders = Colliders();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject gameObject in Engine.objects)
            {
                Rigidbody2D body = gameObject.activeInHierarchy ? gameObject.GetComponent<Rigidbody2D>() : null;
                if (body == null) continue;
                bodies.Add(body);
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.linearVelocity = body.linearVelocity + new Vector2(0, -gravity * body.gravityScale * Time.deltaTime);
                }
                body.transform.position = body.transform.position + (Vector3)(body.linearVelocity * Time.deltaTime);
            }

            // Overlaps are taken before the push-out, so a body resting on the floor stays in contact
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Colliders of one body, or of none, never meet
                    if (colliders[i].AttachedBody() != colliders[j].AttachedBody() && Separation(colliders[i], colliders[j]) != null)
                    {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }

            foreach (Rigidbody2D body in bodies)
            {
                if (body.bodyType == RigidbodyType2D.Dynamic) PushOut(body, colliders);
            }

            HashSet<(Collider2D, Collider2D)> previous = contacts;
            contacts = touching;
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                if (previous.Contains((a, b))) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Engine.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
            foreach ((Collider2D a, Collider2D b) in previous)
            {
                if (!touching.Contains((a, b)) && (a.isTrigger || b.isTrigger) && a != null && b != null)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerExit2D", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerExit2D", a);
                }
            }
        }

        // Pushes the body's solid colliders out of solid colliders that have no body, and stops it going into them
        static void PushOut(Rigidbody2D body, List<Collider2D> colliders)
        {
            foreach (Collider2D collider in colliders)
            {
                if (collider.isTrigger || collider.AttachedBody() != body) continue;
                foreach (Collider2D other in colliders)
                {
                    Vector2? separation = other.isTrigger || other.AttachedBody() != null ? null : Separation(collider, other);
                    if (separation == null) continue;
                    body.transform.position = body.transform.position + (Vector3)separation.Value;
                    Vector2 normal = separation.Value.normalized;
                    float into = body.linearVelocity.x * normal.x + body.linearVelocity.y * normal.y;
                    if (into < 0) body.linearVelocity = body.linearVelocity - normal * into;
                }
            }
        }
    }
}
