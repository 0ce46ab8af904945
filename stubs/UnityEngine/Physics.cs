// Plain stand-in for the Unity engine, written for this game's scripts: a small top-down 2D physics
// (no gravity, axis-aligned boxes), not a rebuilt engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag;
        Vector2 force;
        float torque;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Degrees around z; setting it turns the body at once.</summary>
        public float rotation
        {
            get => 2f * Mathf.Atan2(transform.rotation.z, transform.rotation.w) * Mathf.Rad2Deg;
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }

        /// <summary>Applied at the next physics step.</summary>
        public void AddForce(Vector2 f)
        {
            force += f;
        }

        public void AddTorque(float t)
        {
            torque += t;
        }

        public Vector2 GetRelativeVector(Vector2 relativeVector) => Quaternion.Euler(0, 0, rotation) * relativeVector;

        public Vector2 GetRelativePoint(Vector2 relativePoint) => position + GetRelativeVector(relativePoint);

        // Mass 1; the box's inertia turns torque into degrees per second.
        internal void Step(float dt)
        {
            BoxCollider2D box = GetComponent<BoxCollider2D>();
            float inertia = box == null ? 1f : (box.size.x * box.size.x + box.size.y * box.size.y) / 12f;
            velocity = (velocity + force * dt) * (1f / (1f + drag * dt));
            angularVelocity = (angularVelocity + torque / inertia * Mathf.Rad2Deg * dt) * (1f / (1f + angularDrag * dt));
            force = Vector2.zero;
            torque = 0f;
            position += velocity * dt;
            rotation += angularVelocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>Axis-aligned: the box does not turn with its object.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        Vector2 Min => (Vector2)transform.position + offset - size * 0.5f;

        Vector2 Max => (Vector2)transform.position + offset + size * 0.5f;

        internal bool Overlaps(BoxCollider2D other)
        {
            return Min.x < other.Max.x && other.Min.x < Max.x && Min.y < other.Max.y && other.Min.y < Max.y;
        }

        /// <summary>Distance along a unit ray to this box (0 from inside), or -1 when it misses.</summary>
        internal float Entry(Vector2 origin, Vector2 direction)
        {
            float near = 0f, far = float.PositiveInfinity;
            return Slab(origin.x, direction.x, Min.x, Max.x, ref near, ref far)
                && Slab(origin.y, direction.y, Min.y, Max.y, ref near, ref far) ? near : -1f;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (direction == 0f)
                return origin >= min && origin <= max;
            float a = (min - origin) / direction, b = (max - origin) / direction;
            near = Mathf.Max(near, Mathf.Min(a, b));
            far = Mathf.Min(far, Mathf.Max(a, b));
            return near <= far;
        }
    }

    public struct RaycastHit2D
    {
        public float distance;
        public Vector2 point;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>The nearest box on the mask's layers; with no hit, distance 0 and point (0, 0).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            if (direction.magnitude == 0f)
                return hit;
            Vector2 unit = direction.normalized;
            foreach (BoxCollider2D box in EngineLoop.Live<BoxCollider2D>())
            {
                float entry = (layerMask & (1 << box.gameObject.layer)) == 0 ? -1f : box.Entry(origin, unit);
                if (entry >= 0f && entry <= distance && (hit.collider == null || entry < hit.distance))
                {
                    hit.distance = entry;
                    hit.point = origin + unit * entry;
                    hit.collider = box;
                }
            }
            return hit;
        }

        /// <summary>Moves the bodies, then sends OnTriggerEnter2D / OnTriggerExit2D to every component
        /// of both objects where a body's box begins or ends to overlap a box, one of them a trigger.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in EngineLoop.Live<Rigidbody2D>())
                body.Step(dt);
            List<BoxCollider2D> boxes = EngineLoop.Live<BoxCollider2D>();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            foreach (BoxCollider2D a in boxes)
                if (a.GetComponent<Rigidbody2D>() != null)
                    foreach (BoxCollider2D b in boxes)
                        if (a != b && (a.isTrigger || b.isTrigger) && a.Overlaps(b))
                            now.Add(a.id < b.id ? (a, b) : (b, a));
            foreach (var (a, b) in now)
                if (!touching.Contains((a, b)))
                {
                    EngineLoop.Message(a.gameObject, "OnTriggerEnter2D", b);
                    EngineLoop.Message(b.gameObject, "OnTriggerEnter2D", a);
                }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && a != null && b != null)
                {
                    EngineLoop.Message(a.gameObject, "OnTriggerExit2D", b);
                    EngineLoop.Message(b.gameObject, "OnTriggerExit2D", a);
                }
            touching = now;
        }
    }

    /// <summary>Layer names are numbered in the order they are first asked for.</summary>
    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };

        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName))
                names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
                mask |= 1 << NameToLayer(layerName);
            return mask;
        }
    }
}
