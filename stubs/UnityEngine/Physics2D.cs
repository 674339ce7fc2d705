// Stands in for Unity's 2D physics queries: axis-aligned boxes (BoxCollider2D) in world space, no simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // The world box holding the collider's four corners (offset and size through the transform).
        internal void GetWorldBox(out Vector2 min, out Vector2 max)
        {
            Vector3 position = transform.position, scale = transform.lossyScale;
            Quaternion rotation = transform.rotation;
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                Vector3 corner = new Vector3(offset.x + size.x * ((i & 1) == 0 ? -0.5f : 0.5f), offset.y + size.y * ((i & 2) == 0 ? -0.5f : 0.5f), 0f);
                Vector3 world = position + rotation * Vector3.Scale(corner, scale);
                min = new Vector2(Mathf.Min(min.x, world.x), Mathf.Min(min.y, world.y));
                max = new Vector2(Mathf.Max(max.x, world.x), Mathf.Max(max.y, world.y));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        // The project's Physics2D setting: a ray that starts inside a collider does not detect it.
        public static bool queriesStartInColliders = false;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return BoxCastAll(origin, Vector2.zero, 0f, direction, distance, layerMask).FirstOrDefault(h => queriesStartInColliders || h.distance > 0f);
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            return BoxCastAll(origin, size, angle, direction, distance, layerMask).FirstOrDefault();
        }

        // The box moves from origin along direction; angle is not used (boxes stay axis-aligned). A box that
        // overlaps a collider at the start hits it at distance 0. Hits are sorted by distance.
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            direction.Normalize();
            Vector2 half = size / 2f;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (BoxCollider2D box in Object.FindObjectsOfType(typeof(BoxCollider2D)))
            {
                if (!box.enabled || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0)
                    continue;
                Vector2 min, max;
                box.GetWorldBox(out min, out max);
                float t;
                if (!Sweep(origin, direction, distance, min - half, max + half, out t))
                    continue;
                Vector2 at = origin + direction * t;
                Vector2 point = size == Vector2.zero ? at : new Vector2(
                    (Mathf.Max(min.x, at.x - half.x) + Mathf.Min(max.x, at.x + half.x)) / 2f,
                    (Mathf.Max(min.y, at.y - half.y) + Mathf.Min(max.y, at.y + half.y)) / 2f);
                hits.Add(new RaycastHit2D { collider = box, point = point, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // Where the ray from origin first meets the box within distance (0 when it starts inside).
        static bool Sweep(Vector2 origin, Vector2 direction, float distance, Vector2 min, Vector2 max, out float t)
        {
            float enter = 0f, exit = distance;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (d == 0f)
                {
                    if (o < lo || o > hi)
                    {
                        t = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            t = enter;
            return enter <= exit;
        }
    }
}
