// Stand-in for the engine's 2D physics queries: box colliders around their transform, point and ray tests, and the camera.
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }

        // Distance along the ray to this box (0 when the origin is inside it), or -1 when it misses.
        internal float Hit(Vector2 origin, Vector2 direction)
        {
            // The box ignores the transform's scale and rotation and has no offset in this stub,
            // unlike Unity's BoxCollider2D, which scales and turns with its transform.
            Vector2 centre = transform.position;
            float near = 0, far = float.PositiveInfinity;
            float[] o = { origin.x - centre.x, origin.y - centre.y }, d = { direction.x, direction.y }, half = { size.x / 2, size.y / 2 };
            for (int i = 0; i < 2; i++)
            {
                if (d[i] == 0) { if (o[i] < -half[i] || o[i] > half[i]) return -1; continue; }
                float a = (-half[i] - o[i]) / d[i], b = (half[i] - o[i]) / d[i];
                near = System.Math.Max(near, System.Math.Min(a, b));
                far = System.Math.Min(far, System.Math.Max(a, b));
            }
            return near <= far ? near : -1;
        }
    }

    public class BoxCollider2D : Collider2D { }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        // Of several colliders at a spot, the one nearest the camera (lowest z), then the latest made.
        static System.Collections.Generic.IEnumerable<Collider2D> Colliders()
        {
            return Engine.Objects.Select(o => o.collider2D).Where(c => c != null && c.Live)
                .Reverse().OrderBy(c => c.transform.position.z);
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            return Colliders().FirstOrDefault(c => c.Hit(point, Vector2.up * 0) == 0);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => new { c, d = c.Hit(origin, direction) }).Where(h => h.d >= 0 && h.d <= distance)
                .OrderBy(h => h.d).FirstOrDefault();
            return new RaycastHit2D { collider = hit?.c };
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        /// <summary>
        /// Both conversions return the position unchanged in this stub, unlike Unity, which maps
        /// between screen pixels and world space through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }
}
