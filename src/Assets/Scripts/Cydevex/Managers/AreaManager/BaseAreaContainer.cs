/*
 * Abstract source of the level's overall bounds and of the ground type at a world position.
 */
using UnityEngine;

namespace peldador.Cydevex.AreaManagement {
	public abstract class BaseAreaContainer : MonoBehaviour {
		public abstract Bounds CalculateBounds();

		public abstract GroundType GetGroundType(Vector3 position);
	}
}
