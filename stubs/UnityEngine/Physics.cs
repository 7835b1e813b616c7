// Plain stand-in for the Unity engine, which can't run here: vectors, layers, time, randomness and
// physics over sphere colliders, with only the members that the project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Angle(Vector3 from, Vector3 to) => MathF.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1, 1)) * 180 / MathF.PI;

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned, unlike Unity's float Range,
        /// which includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// This stub has no enabled flag, so a collider counts whenever its object is active, unlike
    /// Unity, which skips disabled colliders.
    /// </summary>
    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The sphere colliders whose GameObject and its parents are active and whose layer is in the mask.
        /// </summary>
        static IEnumerable<SphereCollider> Colliders(int layerMask) =>
            Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0).SelectMany(o => o.components).OfType<SphereCollider>();

        /// <summary>
        /// The nearest collider whose surface the ray enters within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            // Only SphereCollider parts are tested. The entry distance is -along -
            // sqrt(discriminant), so a ray starting inside a sphere gets a negative distance and
            // skips it, as in Unity.
            hitInfo = default;
            direction = direction.normalized;
            float nearest = maxDistance;
            foreach (SphereCollider collider in Colliders(layerMask))
            {
                Vector3 fromCenter = origin - collider.transform.position;
                float along = Vector3.Dot(fromCenter, direction);
                float discriminant = along * along - Vector3.Dot(fromCenter, fromCenter) + collider.radius * collider.radius;
                float distance = -along - MathF.Sqrt(discriminant);
                if (discriminant < 0 || distance < 0 || distance > nearest) continue;
                nearest = distance;
                hitInfo.point = origin + direction * distance;
                hitInfo.normal = (hitInfo.point - collider.transform.position).normalized;
                hitInfo.collider = collider;
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => (c.transform.position - position).magnitude <= radius + c.radius).ToArray<Collider>();
    }
}
