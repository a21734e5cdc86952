/*
 * Bounds helpers for a layout where world X and Z form the ground plane; Y is ignored in the
 * tests.
 */
using System;
using UnityEngine;

namespace peldador.Cydevex {
	public static class BoundsExtensions {
		/// <summary>
		/// Copies the Y extent into Z, with the lower Z edge at bottomZPosition. A height of 4 with
		/// bottom 10 gives center Z 12 and Z size 4, while X, Y and the Y size are kept.
		/// </summary>
		public static Bounds ConvertYToZ(this Bounds bounds, float bottomZPosition) {
			var center = new Vector3(bounds.center.x, bounds.center.y, bottomZPosition + bounds.extents.y);
			var size = new Vector3(bounds.size.x, bounds.size.y, bounds.size.y);
			var newBound = new Bounds(center, size);
			return newBound;
		}

		/// <summary>
		/// Points on the edges count as inside.
		/// </summary>
		public static Boolean ContainsXAndZOnly(this Bounds bounds, Vector3 point) {
			var contains = point.x >= bounds.min.x && point.x <= bounds.max.x && point.z >= bounds.min.z && point.z <= bounds.max.z;
			return contains;
		}

		/// <summary>
		/// True when, on both X and Z, the far edge of other, measured from this center on the side
		/// where other lies, is strictly within this extent. Example: this centered at 0 with X
		/// extent 5 and other spanning 1 to 4 gives 4 &lt; 5.
		/// </summary>
		public static Boolean ContainsXAndZOnly(this Bounds bounds, Bounds other) {
			float lXExtent = bounds.extents.x;
			float lZExtent = bounds.extents.z;
			float vFirstComparison = 0;
			float vSecondComparison = 0;

			if (bounds.center.x > other.center.x) {
				vFirstComparison = bounds.center.x - other.min.x;
			} else {
				vFirstComparison = other.max.x - bounds.center.x;
			}

			if(bounds.center.z > other.center.z) {
				vSecondComparison = bounds.center.z - other.min.z;
			} else {
				vSecondComparison = other.max.z - bounds.center.z;
			}

			Boolean containsWidth = vFirstComparison < lXExtent;
			Boolean containsHeight = vSecondComparison < lZExtent;

			Boolean finalCalculation = containsWidth && containsHeight;
			return finalCalculation;
		}

		/// <summary>
		/// Per-axis overlap test: the centers must be closer than the summed extents. The test is
		/// strict, so boxes that only touch do not intersect; extents 640 and 10 with centers 650
		/// apart give false.
		/// </summary>
		public static Boolean IntersectsXAndZOnly(this Bounds bounds, Bounds other) {
			float sumOfWidth = bounds.extents.x + other.extents.x;
			float sumOfLength = bounds.extents.z + other.extents.z;
			float absoluteDiffOfCentersOnX = Mathf.Abs(bounds.center.x - other.center.x);
			float absoluteDiffOfCentersOnZ = Mathf.Abs(bounds.center.z - other.center.z);

			Boolean intersectsOnX = absoluteDiffOfCentersOnX < sumOfWidth;
			Boolean intersectsOnZ = absoluteDiffOfCentersOnZ < sumOfLength;

			return intersectsOnX && intersectsOnZ;
		}
	}
}
