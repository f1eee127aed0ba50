// Engine stand-in for Unity: a plain physics step (gravity, landing on colliders, triggers) and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>World box = position + center, size times scale; rotation is ignored.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 WorldCenter { get { return transform.position + Vector3.Scale(center, transform.lossyScale); } }
        internal Vector3 HalfSize { get { Vector3 s = Vector3.Scale(size, transform.lossyScale); return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2; } }
        internal Vector3 Min { get { return WorldCenter - HalfSize; } }
        internal Vector3 Max { get { return WorldCenter + HalfSize; } }

        internal bool Overlaps(BoxCollider o)
        {
            Vector3 a = Min, b = Max, c = o.Min, d = o.Max;
            return a.x < d.x && b.x > c.x && a.y < d.y && b.y > c.y && a.z < d.z && b.z > c.z;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        internal HashSet<Collider> contacts = new HashSet<Collider>();
        internal HashSet<Collider> triggers = new HashSet<Collider>();

        internal void ResetContacts() { contacts = new HashSet<Collider>(); triggers = new HashSet<Collider>(); }
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }

        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only the built-in names listed here resolve and any other name gives -1, whereas Unity
        /// also resolves layer names set in the project.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(builtIn, layerName); }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static List<BoxCollider> Colliders() { return new List<BoxCollider>(Engine.Find<BoxCollider>()); }

        /// <summary>The nearest active collider on the mask's layers that the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (BoxCollider box in Colliders())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float t = Enter(ray, box.Min, box.Max);
                if (t >= 0 && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = box };
                }
            }
            return hitInfo.collider != null;
        }

        static float Enter(Ray ray, Vector3 min, Vector3 max)
        {
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return -1;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near > 0 ? near : -1;
        }

        /// <summary>Non-kinematic bodies fall and stop on the first solid collider they meet; then
        /// every body's collider is checked against the triggers.</summary>
        internal static void Step()
        {
            List<BoxCollider> all = Colliders();
            foreach (Rigidbody body in Engine.Find<Rigidbody>())
            {
                BoxCollider own = body.GetComponent<BoxCollider>();
                if (body.isKinematic || !body.gameObject.activeInHierarchy) continue;
                List<BoxCollider> before = new List<BoxCollider>();
                if (own != null) foreach (BoxCollider c in all) if (!c.isTrigger && c.gameObject != body.gameObject && own.Overlaps(c)) before.Add(c);
                body.velocity += gravity * Engine.FrameTime;
                body.transform.position += body.velocity * Engine.FrameTime;
                if (own == null) continue;
                BoxCollider hit = null;
                foreach (BoxCollider c in all)
                    if (!c.isTrigger && c.gameObject != body.gameObject && !before.Contains(c) && c.gameObject.activeInHierarchy && own.Overlaps(c) && (hit == null || c.Max.y > hit.Max.y))
                        hit = c;
                HashSet<Collider> contacts = new HashSet<Collider>();
                if (hit != null)
                {
                    Vector3 impact = body.velocity;
                    // The body is lifted onto the top face of the highest overlapping collider
                    // even when it struck that collider from the side, whereas Unity resolves
                    // contacts in any direction.
                    body.transform.position += new Vector3(0, hit.Max.y - own.Min.y, 0);
                    body.velocity = Vector3.zero;
                    contacts.Add(hit);
                    // Only OnCollisionEnter is sent, once when a contact begins, whereas Unity
                    // also sends OnCollisionStay and OnCollisionExit.
                    if (!body.contacts.Contains(hit))
                    {
                        Engine.SendToObject(body.gameObject, "OnCollisionEnter", new Collision { relativeVelocity = impact });
                        Engine.SendToObject(hit.gameObject, "OnCollisionEnter", new Collision { relativeVelocity = impact });
                    }
                }
                body.contacts = contacts;
            }

            foreach (Rigidbody body in Engine.Find<Rigidbody>())
            {
                BoxCollider own = body.GetComponent<BoxCollider>();
                if (own == null) continue;
                // Only enter and exit messages follow from this set, and OnTriggerStay, which
                // Unity sends each step, is never sent.
                HashSet<Collider> inside = new HashSet<Collider>();
                foreach (BoxCollider c in all)
                    if (c.isTrigger && c.gameObject != body.gameObject && c.gameObject.activeInHierarchy && !c.destroyed && body.gameObject.activeInHierarchy && own.Overlaps(c))
                        inside.Add(c);
                foreach (Collider c in inside)
                    if (!body.triggers.Contains(c)) { Engine.SendToObject(body.gameObject, "OnTriggerEnter", c); Engine.SendToObject(c.gameObject, "OnTriggerEnter", own); }
                foreach (Collider c in body.triggers)
                    if (!inside.Contains(c)) { Engine.SendToObject(body.gameObject, "OnTriggerExit", c); Engine.SendToObject(c.gameObject, "OnTriggerExit", own); }
                body.triggers = body.gameObject.activeInHierarchy ? inside : new HashSet<Collider>();
            }
        }
    }
}
