// Stand-in for the Unity engine: 2D colliders and ray casts against them (no rotation, no physics simulation).
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        protected Vector2 Scale { get { Vector3 s = transform.localScale; return new Vector2(s.x, s.y); } }
        protected Vector2 Local(Vector2 p) { Vector2 s = Scale; return (Vector2)transform.position + new Vector2((offset.x + p.x) * s.x, (offset.y + p.y) * s.y); }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public virtual bool OverlapPoint(Vector2 point) => false;
        // Distance along the unit direction d at which the ray from o enters the collider, or -1 when it misses.
        internal virtual float RayEntry(Vector2 o, Vector2 d) => -1f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector2 c = Local(Vector2.zero), s = Scale;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
            }
        }

        public override bool OverlapPoint(Vector2 p)
        {
            Bounds b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }

        internal override float RayEntry(Vector2 o, Vector2 d)
        {
            Bounds b = bounds;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, mins = { b.min.x, b.min.y }, maxs = { b.max.x, b.max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (os[i] < mins[i] || os[i] > maxs[i]) return -1f; continue; }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmax >= tmin && tmax >= 0f ? Math.Max(tmin, 0f) : -1f;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        Vector2[] World() { var w = new Vector2[points.Length]; for (int i = 0; i < w.Length; i++) w[i] = Local(points[i]); return w; }

        public override Bounds bounds
        {
            get
            {
                Vector2[] w = World();
                if (w.Length == 0) return base.bounds;
                Vector2 min = w[0], max = w[0];
                foreach (Vector2 p in w) { min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y)); max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y)); }
                Vector2 c = (min + max) / 2f;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), max - min);
            }
        }

        public override bool OverlapPoint(Vector2 p)
        {
            Vector2[] w = World();
            bool inside = false;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
                if ((w[i].y > p.y) != (w[j].y > p.y) && p.x < (w[j].x - w[i].x) * (p.y - w[i].y) / (w[j].y - w[i].y) + w[i].x)
                    inside = !inside;
            return inside;
        }

        internal override float RayEntry(Vector2 o, Vector2 d)
        {
            Vector2[] w = World();
            float best = -1f;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
            {
                Vector2 a = w[j], e = w[i] - w[j], ao = a - o;
                float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-12f) continue;
                float t = (ao.x * e.y - ao.y * e.x) / den, s = (ao.x * d.y - ao.y * d.x) / den;
                if (t >= 0f && s >= 0f && s <= 1f && (best < 0f || t < best)) best = t;
            }
            return best;
        }
    }

    /// <summary>
    /// Only the collider and distance are carried, where Unity's RaycastHit2D also reports the hit
    /// point, normal and fraction.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        static bool Usable(Collider2D c, int mask) => c.enabled && c.gameObject.activeInHierarchy && (mask & (1 << c.gameObject.layer)) != 0;

        /// <summary>The nearest enabled collider on the mask's layers along the ray; one holding the origin is hit at distance 0,
        /// so a zero direction finds the collider under a point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            bool moving = d.sqrMagnitude > 0f;
            var hit = new RaycastHit2D();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!Usable(c, layerMask)) continue;
                float t = c.OverlapPoint(origin) ? 0f : moving ? c.RayEntry(origin, d) : -1f;
                if (t < 0f || t > distance || (hit.collider != null && t >= hit.distance)) continue;
                hit = new RaycastHit2D { collider = c, distance = t };
            }
            return hit;
        }
    }
}
