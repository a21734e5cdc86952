/*
 * Bounds helpers that return new boxes: Teletransport keeps the size at a new centre, and Multiply
 * scales centre and size per axis, e.g. centre (1,2,0) and size (2,2,2) scaled by (2,1,3) give
 * centre (2,2,0) and size (4,2,6).
 */
using UnityEngine;
namespace peldador.Utils
{
    public static class BoundsExtensions
    {
        public static Bounds Teletransport (this Bounds bounds, Vector3 position)
        {
            var size = bounds.size;
            var copyBounds = (new Bounds (position, size));
            return copyBounds;
        }

        public static Bounds Multiply (this Bounds bounds, Vector3 scale)
        {
            var newCenter = new Vector3 (bounds.center.x * scale.x, bounds.center.y * scale.y, bounds.center.z * scale.z);
            var newSize = new Vector3 (bounds.size.x * scale.x, bounds.size.y * scale.y, bounds.size.z * scale.z);
            var copyBounds = new Bounds (newCenter, newSize);
            return copyBounds;
        }
    }
}
