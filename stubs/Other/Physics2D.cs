// Stand-in for Unity's 2D physics module (Physics2D, Collider2D, BoxCollider2D, RaycastHit2D); Unity is not rebuilt here.
// No simulation: only point and box queries over the enabled colliders of active objects, by their bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();

        protected Collider2D() { all.Add(this); }

        // World-space bounds (z size 0).
        public abstract Bounds bounds { get; }

        internal virtual bool ContainsPoint(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        public bool OverlapPoint(Vector2 point) { return Live && ContainsPoint(point); }

        internal bool Live { get { return this != null && enabled && gameObject != null && gameObject.activeInHierarchy; } }
        internal float Area { get { var s = bounds.size; return s.x * s.y; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var p = transform.position;
                var center = new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z);
                return new Bounds(center, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        static List<Collider2D> Live()
        {
            Collider2D.all.RemoveAll(c => c == null);  // destroyed ones
            return Collider2D.all.FindAll(c => c.Live);
        }

        // Only the collider at the origin is found (the game casts with a zero direction to pick at a point);
        // where several contain it, the smallest wins.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null;
            foreach (var c in Live())
                if (c.ContainsPoint(origin) && (best == null || c.Area < best.Area)) best = c;
            return new RaycastHit2D { collider = best };
        }

        // The colliders whose bounds meet the box (angle ignored), smallest first.
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle)
        {
            var res = new List<Collider2D>();
            float x0 = point.x - Mathf.Abs(size.x) / 2, x1 = point.x + Mathf.Abs(size.x) / 2;
            float y0 = point.y - Mathf.Abs(size.y) / 2, y1 = point.y + Mathf.Abs(size.y) / 2;
            foreach (var c in Live())
            {
                var b = c.bounds;
                if (b.max.x >= x0 && b.min.x <= x1 && b.max.y >= y0 && b.min.y <= y1) res.Add(c);
            }
            res.Sort((a, b) => a.Area.CompareTo(b.Area));
            return res.ToArray();
        }
    }
}
