/*
 * Immutable result of a collision probe. It covers world hits, which carry a collider and a
 * rigidbody, and hits on an area's bounds, which carry only a point and a distance.
 */
using UnityEngine;

namespace peldador.Cydevex.Collisions
{
    public struct CollisionTestResult
	{
		/// <summary>
		/// Used for area-bound hits, where no collider exists, so Collider and Rigidbody stay null.
		/// </summary>
		public CollisionTestResult(Vector3 point, float distance) : this(null, null, point, distance)
		{
		}

		public CollisionTestResult(Collider collider, Rigidbody rigidbody, Vector3 point, float distance)
		{
			Hit = true;
			Point = point;
			Distance = distance;
			Collider = collider;
			Rigidbody = rigidbody;
		}

		public static CollisionTestResult CreateWithFailure()
		{
			// Default struct values: Hit is false, Point is zero, Distance is zero and the
			// references are null.
			var result = new CollisionTestResult();
			result.Hit = false;
			return result;
		}

		public bool Hit {get; private set;}
        public Collider Collider {get; private set;}
		public Rigidbody Rigidbody {get; private set;}
		public Vector3 Point {get; private set;}
		public float Distance {get; private set;}
	}
}
