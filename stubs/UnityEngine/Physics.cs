// Stand-in for the Unity engine, not Unity: physics on axis-aligned boxes. A box is centred on
// its transform and sized by its size times the transform's scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = transform.position - half;
            max = transform.position + half;
        }

        internal bool Overlaps(BoxCollider other)
        {
            Bounds(out Vector3 min, out Vector3 max);
            other.Bounds(out Vector3 othermin, out Vector3 othermax);
            for (int axis = 0; axis < 3; axis++)
            {
                if (min[axis] >= othermax[axis] || othermin[axis] >= max[axis])
                {
                    return false;
                }
            }
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(origin, direction, out hit, Mathf.Infinity);
        /// <summary>
        /// With no mask given, this uses -1, every layer; Unity's default mask leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) => Raycast(origin, direction, out hit, maxDistance, -1);

        // The nearest non-trigger box that the ray enters within maxDistance; a box holding the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            foreach (BoxCollider box in Engine.Components<BoxCollider>())
            {
                // Triggers are always skipped here, while Unity's queries hit triggers by default.
                if (box.isTrigger || (layerMask & (1 << box.gameObject.layer)) == 0 || d.magnitude == 0)
                {
                    continue;
                }
                box.Bounds(out Vector3 min, out Vector3 max);
                float enter = 0, leave = float.PositiveInfinity;
                bool inside = true;
                Vector3 normal = Vector3.zero;
                for (int axis = 0; axis < 3; axis++)
                {
                    bool outside = origin[axis] < min[axis] || origin[axis] > max[axis];
                    inside &= !outside;
                    if (Math.Abs(d[axis]) < 1e-9f)
                    {
                        leave = outside ? -1 : leave;
                        continue;
                    }
                    float t1 = (min[axis] - origin[axis]) / d[axis], t2 = (max[axis] - origin[axis]) / d[axis];
                    if (Math.Min(t1, t2) > enter)
                    {
                        enter = Math.Min(t1, t2);
                        normal = Vector3.zero;
                        normal[axis] = d[axis] > 0 ? -1 : 1;
                    }
                    leave = Math.Min(leave, Math.Max(t1, t2));
                }
                if (!inside && enter <= leave && enter <= nearest)
                {
                    nearest = enter;
                    hit = new RaycastHit { collider = box, point = origin + d * enter, normal = normal, distance = enter };
                }
            }
            return hit.collider != null;
        }

        // Non-trigger boxes that come within radius of position.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (BoxCollider box in Engine.Components<BoxCollider>())
            {
                box.Bounds(out Vector3 min, out Vector3 max);
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                // Triggers are left out here; Unity's OverlapSphere includes them by default.
                if (!box.isTrigger && Vector3.Distance(closest, position) <= radius)
                {
                    found.Add(box);
                }
            }
            return found.ToArray();
        }
    }
}
