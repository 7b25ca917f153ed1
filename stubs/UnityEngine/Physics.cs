// Stand-in for the Unity engine: rigidbodies, colliders, collisions and ray queries against box colliders (plain records, no simulation).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has VelocityChange (2), which this stub leaves out; AddForce sends
    /// any other value to its default branch, which adds the force to the velocity as it is.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    // Forces are kept as a change of velocity: Impulse at once, Force and Acceleration over one fixed step.
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / m); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        // The push goes to the body as a whole; no torque is kept.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
    }

    /// <summary>
    /// In Unity this component pushes its Rigidbody every physics step; this stub only stores force
    /// and applies nothing.
    /// </summary>
    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb) return rb; } return null; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;

        public Transform transform { get { return collider ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
    }

    // Built by a host and handed to OnCollisionEnter.
    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;

        public ContactPoint(Vector3 point, Vector3 normal)
        {
            this.point = point; this.normal = normal;
        }
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];

        public Collision(Collider collider, ContactPoint[] contacts = null)
        {
            this.collider = collider;
            this.contacts = contacts ?? new ContactPoint[0];
        }

        /// <summary>
        /// Unity's Collision.gameObject and transform come from the other body's Rigidbody when it
        /// has one, and from its collider otherwise; this stub always uses the collider, so a child
        /// collider gives the child rather than the body's object.
        /// </summary>
        public GameObject gameObject { get { return collider ? collider.gameObject : null; } }
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    // Queries see the enabled BoxColliders of objects active in the hierarchy whose layer is in the mask.
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~(1 << IgnoreRaycastLayer);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static void HostReset() { gravity = new Vector3(0f, -9.81f, 0f); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }
        // A sphere swept along the ray: the ray against each box grown by the radius.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, Math.Max(0f, radius), direction, out hitInfo, maxDistance, layerMask);
        }

        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude == 0f) return false;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box || !box.enabled || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float t; Vector3 normal;
                if (HitBox(box, origin, dir, radius, out t, out normal) && t <= best)
                {
                    best = t; found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t - normal * radius, normal = normal, collider = box };
                }
            }
            return found;
        }

        // The ray taken into the box's local space (an affine map keeps the ray parameter), then a slab test.
        static bool HitBox(BoxCollider box, Vector3 origin, Vector3 dir, float radius, out float hitT, out Vector3 normal)
        {
            hitT = 0f; normal = Vector3.zero;
            Transform tr = box.transform;
            Vector3 o = tr.InverseTransformPoint(origin);
            Vector3 d = tr.InverseTransformPoint(origin + dir) - o;
            Vector3 worldOrigin = tr.TransformPoint(Vector3.zero);
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axisEnter = -1; float signEnter = 0f;
            for (int i = 0; i < 3; i++)
            {
                Vector3 unit = Vector3.zero; unit[i] = 1f;
                float scale = (tr.TransformPoint(unit) - worldOrigin).magnitude;
                // Growing each slab by the radius makes a box with square edges and corners, where
                // a real swept sphere gives rounded ones. So a SphereCast passing close to an edge
                // or corner can hit here and miss in Unity.
                float half = Math.Abs(box.size[i]) * 0.5f + (scale > 0f ? radius / scale : 0f);
                float lo = -half, hi = half;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                float sign = -1f;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; sign = 1f; }
                if (t1 > tEnter) { tEnter = t1; axisEnter = i; signEnter = sign; }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return false;
            }
            // A ray that starts inside a box does not hit it, as in Unity.
            if (axisEnter < 0 || tEnter < 0f) return false;
            Vector3 local = Vector3.zero; local[axisEnter] = signEnter;
            hitT = tEnter;
            normal = tr.TransformDirection(local).normalized;
            return true;
        }
    }
}
