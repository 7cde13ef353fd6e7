// Stand-in for the Unity engine (not Unity's code): plain box physics with gravity, resting contacts,
// collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeRotation = 112,
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; } = new Mesh();
    }

    /// <summary>A box from the object's position, scale and mesh bounds.</summary>
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;

        /// <summary>
        /// The box ignores rotation and any BoxCollider size or centre, unlike Unity, whose bounds
        /// enclose the rotated collider shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.mesh.bounds ?? new Bounds(Vector3.zero, Vector3.one);
                var scale = transform.lossyScale;
                var size = Vector3.Scale(mesh.size, scale);
                return new Bounds(transform.position + Vector3.Scale(mesh.center, scale),
                    new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
            }
        }
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        internal HashSet<Collider> contacts = new HashSet<Collider>();

        public Vector3 velocity { get; set; }
        /// <summary>
        /// Nothing in this stub reads angularVelocity or centerOfMass, so bodies never rotate,
        /// unlike Unity, where angular velocity turns the body each step.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1;
        public Vector3 centerOfMass { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>A force acting over one physics step changes the velocity by force / mass * step.</summary>
        public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;

        internal override void OnCloned() => contacts = new HashSet<Collider>();
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        /// <summary>Boxes this close count as touching.</summary>
        const float Touch = 0.05f;

        internal static void Step()
        {
            var colliders = Engine.Active().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            foreach (var body in Engine.Active().SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (!body) continue;
                var own = body.GetComponent<Collider>();
                // Only FreezePositionY is honoured here; the X and Z and rotation flags have no
                // effect, unlike Unity, which holds each frozen axis.
                bool frozenY = (body.constraints & RigidbodyConstraints.FreezePositionY) != 0;
                var v = body.velocity;
                // Gravity and motion advance by Time.deltaTime once a frame, while Unity steps
                // physics by Time.fixedDeltaTime.
                if (body.useGravity && !frozenY) v += gravity * Time.deltaTime;
                if (frozenY) v.y = 0;
                body.velocity = v;
                body.transform.position += v * Time.deltaTime;
                if (own == null || !own.enabled) continue;
                var others = colliders.Where(c => c && !c.transform.IsChildOf(body.transform)).ToList();
                if (!own.isTrigger)
                    foreach (var other in others.Where(o => !o.isTrigger && Pushes(o, body)))
                        Resolve(body, own.bounds, other.bounds, frozenY);
                Contacts(body, own, others);
            }
        }

        /// <summary>Of two bodies only the upper one is pushed, so one can rest on the other.</summary>
        static bool Pushes(Collider other, Rigidbody body)
        {
            var otherBody = other.GetComponent<Rigidbody>();
            return otherBody == null || otherBody.transform.position.y < body.transform.position.y;
        }

        /// <summary>Pushes the body out along the axis of least overlap; a body just above a box rests on it.</summary>
        static void Resolve(Rigidbody body, Bounds b, Bounds o, bool frozenY)
        {
            var overlap = new Vector3(Overlap(b.min.x, b.max.x, o.min.x, o.max.x), Overlap(b.min.y, b.max.y, o.min.y, o.max.y), Overlap(b.min.z, b.max.z, o.min.z, o.max.z));
            if (overlap.x <= 0 || overlap.z <= 0 || overlap.y <= -Touch) return;
            var v = body.velocity;
            if (overlap.y <= 0)
            {
                if (frozenY || v.y > 0 || b.center.y < o.center.y) return;
                body.transform.position += new Vector3(0, overlap.y, 0);
                v.y = 0;
            }
            else if (overlap.y <= overlap.x && overlap.y <= overlap.z)
            {
                if (frozenY) return;
                float sign = b.center.y >= o.center.y ? 1 : -1;
                body.transform.position += new Vector3(0, overlap.y * sign, 0);
                if (v.y * sign < 0) v.y = 0;
            }
            else if (overlap.x <= overlap.z)
            {
                float sign = b.center.x >= o.center.x ? 1 : -1;
                body.transform.position += new Vector3(overlap.x * sign, 0, 0);
                if (v.x * sign < 0) v.x = 0;
            }
            else
            {
                float sign = b.center.z >= o.center.z ? 1 : -1;
                body.transform.position += new Vector3(0, 0, overlap.z * sign);
                if (v.z * sign < 0) v.z = 0;
            }
            body.velocity = v;
        }

        static float Overlap(float aMin, float aMax, float bMin, float bMax) => Mathf.Min(aMax, bMax) - Mathf.Max(aMin, bMin);

        static bool Touching(Bounds a, Bounds b) =>
            Overlap(a.min.x, a.max.x, b.min.x, b.max.x) >= -Touch && Overlap(a.min.y, a.max.y, b.min.y, b.max.y) >= -Touch
            && Overlap(a.min.z, a.max.z, b.min.z, b.max.z) >= -Touch;

        /// <summary>New contacts send OnCollisionEnter (to both objects when both have a body), or OnTriggerEnter and
        /// OnTriggerExit to both objects for a trigger.</summary>
        static void Contacts(Rigidbody body, Collider own, List<Collider> others)
        {
            var b = own.bounds;
            var now = new HashSet<Collider>(others.Where(o => Touching(b, o.bounds) && !HandledByOther(body, o)));
            // A contact that ends sends no OnCollisionExit, and a lasting one sends no Stay
            // message, unlike Unity, which sends both.
            foreach (var gone in body.contacts.Where(c => !now.Contains(c)).ToList())
            {
                body.contacts.Remove(gone);
                if (gone && (gone.isTrigger || own.isTrigger))
                {
                    body.gameObject.Send("OnTriggerExit", gone);
                    gone.gameObject.Send("OnTriggerExit", own);
                }
            }
            foreach (var other in now.Where(c => body.contacts.Add(c)))
            {
                if (other.isTrigger || own.isTrigger)
                {
                    body.gameObject.Send("OnTriggerEnter", other);
                    other.gameObject.Send("OnTriggerEnter", own);
                    continue;
                }
                var o = other.bounds;
                var point = new Vector3((Mathf.Max(b.min.x, o.min.x) + Mathf.Min(b.max.x, o.max.x)) / 2,
                    Mathf.Min(b.min.y, o.max.y), (Mathf.Max(b.min.z, o.min.z) + Mathf.Min(b.max.z, o.max.z)) / 2);
                var contact = new[] { new ContactPoint { point = point } };
                body.gameObject.Send("OnCollisionEnter", new Collision { collider = other, contacts = contact });
                if (other.GetComponent<Rigidbody>() != null)
                    other.gameObject.Send("OnCollisionEnter", new Collision { collider = own, contacts = contact });
            }
        }

        /// <summary>A pair of two bodies is followed by the one created first.</summary>
        static bool HandledByOther(Rigidbody body, Collider other)
        {
            var otherBody = other.GetComponent<Rigidbody>();
            return otherBody != null && Engine.objects.IndexOf(otherBody.gameObject) < Engine.objects.IndexOf(body.gameObject);
        }
    }
}
