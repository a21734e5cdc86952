/*
 * Casts a ray against physics colliders and against the limits of an area's bounds in XZ, and
 * returns whichever hit is nearer. The overloads narrow down to TestWithCustomLayerMask. The
 * parallel variant first fixes the ray height and removes Y from the direction; the layer variants
 * turn a layer into its colliding mask. The tested distance is first shortened by the mover's
 * larger XZ extent, so that the ray stops where the mover's edge, and not its center, would
 * arrive.
 */
using peldador.Cydevex.AreaManagement;
using UnityEngine;
using peldador.Utils.Collisions;

namespace peldador.Cydevex.Collisions
{
	public class CollisionTester
	{
        /// <summary>
        /// Fixed height from which the parallel probes are cast.
        /// </summary>
        private const float PARALLEL_Y_POSITION = 5f;

		public static CollisionTestResult TestParallelCollisionWithLayer(Vector3 origin, Vector3 direction, float distance, int layer, Bounds bounds, Area area)
		{
            origin.y = PARALLEL_Y_POSITION;
            // The Y part of the direction is removed through RemoveY, so the probe runs parallel
            // to the ground.
            direction.RemoveY();
            return TestCollisionWithLayer(origin, direction, distance, layer, QueryTriggerInteraction.Ignore, bounds, area);
		}

        public static CollisionTestResult TestCollisionWithLayer(Vector3 origin, Vector3 direction, float distance, int layer, Bounds bounds, Area area )
        {
        	return TestCollisionWithLayer(origin, direction, distance, layer, QueryTriggerInteraction.Ignore, bounds, area);
        }

		public static CollisionTestResult TestCollisionWithLayer(Vector3 origin, Vector3 direction, float distance, int layer, QueryTriggerInteraction queryTriggerInteraction, Bounds bounds, Area area)
		{
			// Turns the layer into the mask of the layers it collides with, which the raycast then
			// uses.
			int mask = CollisionMaskRetriever.GetCollidingMask(layer);
            return TestWithCustomLayerMask(origin, direction, distance, mask, queryTriggerInteraction, bounds, area);
        }

        public static CollisionTestResult TestWithCustomLayerMask(Vector3 origin, Vector3 direction, float distance, int layerMask, QueryTriggerInteraction queryTriggerInteraction, Bounds bounds, Area area)
        {
           	// Despite the name, this takes the larger extent: a distance of 10 with extents (1,
           	// 0.5, 2) is tested as 8.
           	float minXZ = Mathf.Max(bounds.extents.x, bounds.extents.z);
           	distance -= minXZ;

            Ray ray = new Ray(origin, direction);
            RaycastHit rayCastHit;
            bool hitWorld = Physics.Raycast(ray, out rayCastHit, distance, layerMask, queryTriggerInteraction);

            // The area check uses the same shortened distance as the raycast, so the two distances
            // can be compared.
            CollisionTestResult closeAreaTestResult = TestWithAreaBounds(origin, direction, distance, area);
            
            if (closeAreaTestResult.Hit)
            {
                // The area hit is returned if there is no world hit or if it is strictly closer;
                // when both distances are equal, the world hit is returned below.
                if (!hitWorld || closeAreaTestResult.Distance < rayCastHit.distance)
                {
                    return closeAreaTestResult;
                }
            }
            
            if (hitWorld)
            {
                return new CollisionTestResult(rayCastHit.collider, rayCastHit.rigidbody, rayCastHit.point, rayCastHit.distance);
            }

			return CollisionTestResult.CreateWithFailure();
		}

        /// <summary>
        /// Finds where the ray's end point would cross the area's XZ limits and returns the first
        /// crossing along the ray. It fails if the end point stays inside the area.
        /// </summary>
        public static CollisionTestResult TestWithAreaBounds(Vector3 origin, Vector3 direction, float distance, Area area)
        {
			Vector3 potentialColliderPosition = origin + direction * distance;
            bool hitX = false, hitZ = false;

            Bounds areaBounds = area.Bounds;
            // An axis is tested only against the side the ray is moving toward. A zero component
            // skips that axis, so the division below never divides by zero.
            if (direction.x > 0.0f)
            {
                if (potentialColliderPosition.x > areaBounds.max.x)
                {
                    hitX = true;
                    potentialColliderPosition.x = areaBounds.max.x;
                }
            }
            else if (direction.x < 0.0f)
            {
                if (potentialColliderPosition.x < areaBounds.min.x)
                {
                    hitX = true;
                    potentialColliderPosition.x = areaBounds.min.x;
                }
            }
            
            if (direction.z > 0.0f)
            {
                if (potentialColliderPosition.z > areaBounds.max.z)
                {
                    hitZ = true;
                    potentialColliderPosition.z = areaBounds.max.z;
                }
            }
            else if (direction.z < 0.0f)
            {
                if (potentialColliderPosition.z < areaBounds.min.z)
                {
                    hitZ = true;
                    potentialColliderPosition.z = areaBounds.min.z;
                }
            }

            // Each crossed axis was clamped on its own, so the point is rebuilt on the ray. The
            // parameter needed to reach each clamped plane is compared, the smaller one wins, and
            // the other coordinate is recomputed at that parameter. Example: an origin of (0,0,0),
            // a direction of (1,0,1), a distance of 10 and limits of max x 4 and max z 6 give
            // steps of 4 and 6. X wins, so the point becomes (4,0,4) at a distance of about 5.66.
            if(hitX || hitZ)
            {
                float deltaX = potentialColliderPosition.x - origin.x;
                float deltaZ = potentialColliderPosition.z - origin.z;
                float stepsToX = hitX ? deltaX / direction.x : float.MaxValue;
                float stepsToZ = hitZ ? deltaZ / direction.z : float.MaxValue;
                if (stepsToX <= stepsToZ)
                {
                    float offsetZ = stepsToX * direction.z;
                    potentialColliderPosition.z = origin.z + offsetZ;
                }
                else
                {
                    float offsetX = stepsToZ * direction.x;
                    potentialColliderPosition.x = origin.x + offsetX;
                }
                // Y is not clamped, so any Y part of the direction adds to this distance.
                float distanceToHitXZ = (potentialColliderPosition - origin).magnitude;
                return new CollisionTestResult(potentialColliderPosition,distanceToHitXZ);
            }
            return CollisionTestResult.CreateWithFailure();
        }
	}
}
