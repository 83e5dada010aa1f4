// Stand-in of the engine's physics and camera: the engine can't be had here, so this is a plain model of them.
// Rigidbodies fall and take forces; colliders are boxes along the axes (their bounds); a ray hits the nearest box;
// OnTriggerEnter / OnCollisionEnter are sent when two boxes start to overlap, one of them with a rigidbody; a body
// that runs into a static solid box is pushed back out and slowed by friction. Cameras map the screen orthographically.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag;
        public bool useGravity = true, isKinematic;
        Vector3 force, torque;

        /// <summary>A force, applied over the next physics step.</summary>
        public void AddForce(Vector3 f) { force += f; }
        public void AddTorque(Vector3 t) { torque += t; }
        public void AddForceAtPosition(Vector3 f, Vector3 position) { AddForce(f); }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                if (useGravity) velocity += Physics.gravity * dt;
                velocity += force / mass * dt;
                velocity *= 1f / (1f + drag * dt);
                angularVelocity += torque / mass * dt;
                transform.position += velocity * dt;
                if (angularVelocity.magnitude > 1e-4f) transform.rotation = Quaternion.Euler(angularVelocity * (dt * Mathf.Rad2Deg)) * transform.rotation;
            }
            force = torque = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        protected static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        public virtual Bounds bounds => new Bounds(transform.position, Abs(transform.lossyScale));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(transform.lossyScale, size)));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get { Vector3 s = Abs(transform.lossyScale); return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius * Math.Max(s.x, Math.Max(s.y, s.z)))); }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public override Bounds bounds
        {
            get
            {
                Bounds b = sharedMesh == null ? new Bounds(Vector3.zero, Vector3.zero) : sharedMesh.bounds;
                return new Bounds(transform.TransformPoint(b.center), Abs(Vector3.Scale(transform.lossyScale, b.size)));
            }
        }
    }

    public class Collider2D : Behaviour { }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        /// <summary>For a MeshCollider: where the ray hit its bounds, across (x) and up (y), from 0 to 1.</summary>
        public Vector2 textureCoord { get; internal set; }
        public int triangleIndex { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        static Collider[] Colliders() => EngineHost.Live().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                if (!b.IntersectRay(ray, out float d) || d > best) continue;
                best = d;
                found = true;
                Vector3 p = ray.GetPoint(d);
                Vector3 size = b.size;
                hitInfo = new RaycastHit
                {
                    point = p, distance = d, collider = c, triangleIndex = c is MeshCollider ? 0 : -1,
                    textureCoord = c is MeshCollider && size.x > 0 && size.y > 0
                        ? new Vector2((p.x - b.min.x) / size.x, (p.y - b.min.y) / size.y) : Vector2.zero,
                };
            }
            return found;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToArray())
                rb.Integrate(dt);

            Collider[] all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || rb == null)) PushOut(ra ?? rb, ra == null ? a : b, ra == null ? b : a);
                    if (touching.Contains((a, b))) continue;
                    if (trigger)
                    {
                        EngineHost.SendToObject(a.gameObject, "OnTriggerEnter", b, true);
                        EngineHost.SendToObject(b.gameObject, "OnTriggerEnter", a, true);
                    }
                    else
                    {
                        EngineHost.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { collider = b }, true);
                        EngineHost.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { collider = a }, true);
                    }
                }
            touching = now;
        }

        /// <summary>Moves the body out of the solid box along the axis of least overlap, stops it on that axis and slows its sliding.</summary>
        static void PushOut(Rigidbody body, Collider solid, Collider own)
        {
            if (body.isKinematic) return;
            Bounds s = solid.bounds, o = own.bounds;
            int axis = 0;
            float best = float.MaxValue, move = 0;
            for (int i = 0; i < 3; i++)
            {
                float up = s.max[i] - o.min[i], down = o.max[i] - s.min[i];
                float m = up < down ? up : -down;
                if (Math.Abs(m) < best) { best = Math.Abs(m); axis = i; move = m; }
            }
            Vector3 shift = Vector3.zero;
            shift[axis] = move;
            body.transform.position += shift;
            Vector3 v = body.velocity;
            if (v[axis] * move >= 0) return;
            // The contact's friction (the engine's default, 0.6) takes off sliding speed in proportion to the stopped speed.
            float normal = Math.Abs(v[axis]);
            v[axis] = 0;
            float slide = v.magnitude;
            if (slide > 0) v *= 1 - Math.Min(slide, 0.6f * normal) / slide;
            body.velocity = v;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>Orthographic: the screen's centre is the camera's position, its height 2 × orthographicSize;
        /// z is the depth from the camera. A negative depth lies behind the camera, where the screen's axes come
        /// out mirrored, as through a perspective camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize * 2, w = h * Screen.width / Screen.height, side = p.z < 0 ? -1 : 1;
            Vector3 c = transform.position;
            return new Vector3(c.x + side * (p.x / Screen.width - 0.5f) * w, c.y + side * (p.y / Screen.height - 0.5f) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize * 2, w = h * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / w + 0.5f) * Screen.width, ((p.y - c.y) / h + 0.5f) * Screen.height, p.z - c.z);
        }

        /// <summary>A ray from the camera's plane straight ahead (+z) through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
            return new Ray(o, Vector3.forward);
        }
    }
}
