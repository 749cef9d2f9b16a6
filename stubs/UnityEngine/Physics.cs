// Stand-in for Unity's physics: colliders as axis-aligned boxes, Raycast, Linecast and
// OverlapSphere over them, and a Rigidbody that moves by its velocity (there is no ground, so no
// gravity and no solver). Triggers and collisions are delivered by the Player.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Size => Vector3.one;

        internal void Box(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            var half = Vector3.Scale(Size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))) / 2;
            var c = transform.TransformPoint(Center);
            min = c - half;
            max = c + half;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Size => size;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        internal override Vector3 Center => center;
        /// <summary>
        /// A capsule is treated as its bounding box here, with height at least the diameter; Unity
        /// tests the rounded capsule shape.
        /// </summary>
        internal override Vector3 Size => new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius);
    }

    /// <summary>
    /// Uses the base unit box around the object's origin in this stub, not the terrain's height
    /// shape as in Unity.
    /// </summary>
    public class TerrainCollider : Collider { }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Transform transform => collider ? collider.transform : null;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Collider collider;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders => Engine.SceneColliders.Where(c => c.enabled && !c.destroyed && c.go.activeInHierarchy);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var dir = direction.normalized;
            float best = maxDistance;
            foreach (var c in Colliders)
            {
                c.Box(out var min, out var max);
                if (Inside(origin, min, max) || min.x == max.x || min.y == max.y || min.z == max.z) continue;
                if (!Slab(origin, dir, min, max, out float t, out Vector3 normal) || t > best) continue;
                best = t;
                hitInfo = new RaycastHit { collider = c, point = origin + dir * t, normal = normal, distance = t };
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));

        /// <summary>
        /// The layer mask is ignored here, so every enabled collider can be hit, unlike Unity,
        /// which tests only layers in the mask.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) =>
            Linecast(start, end, out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders.Where(c =>
        {
            c.Box(out var min, out var max);
            var nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
            return Vector3.Distance(nearest, position) <= radius;
        }).ToArray();

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter, out Vector3 normal)
        {
            tEnter = 0;
            normal = Vector3.zero;
            float tExit = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tEnter)
                {
                    tEnter = near;
                    var n = new float[3];
                    n[i] = ds[i] > 0 ? -1 : 1;
                    normal = new Vector3(n[0], n[1], n[2]);
                }
                tExit = Math.Min(tExit, far);
                if (tEnter > tExit) return false;
            }
            return true;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePosition = 14,
        FreezeRotation = 112
    }

    public class Rigidbody : Component, IEnginePart
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public float maxAngularVelocity = 7;
        public RigidbodyConstraints constraints;

        static Vector3 Change(Vector3 amount, ForceMode mode, float mass) => mode switch
        {
            ForceMode.Force => amount * Time.deltaTime / mass,
            ForceMode.Acceleration => amount * Time.deltaTime,
            ForceMode.Impulse => amount / mass,
            _ => amount
        };

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode, mass);

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += Change(transform.rotation * torque, mode, mass);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        void IEnginePart.Tick(float dt)
        {
            // Only velocity moves the body here: useGravity, mass and angularVelocity have no
            // effect on the transform, and only a freeze of all three position axes stops it,
            // whereas Unity applies gravity, rotation and per-axis freezes.
            if (isKinematic || (constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition) return;
            transform.position += velocity * dt;
        }
    }
}
