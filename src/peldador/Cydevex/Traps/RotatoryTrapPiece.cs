/*
 * Adds a solid, non-trigger copy of this piece's box collider on a child object in the
 * RotatoryTrapCollider layer, with a kinematic rigidbody and no gravity.
 */
using UnityEngine;

using peldador.Cydevex.Characters;
using peldador.Utils.Pause;

namespace peldador.Cydevex.Traps {
	public class RotatoryTrapPiece : MonoBehaviour {

		/// <summary>
		/// A BoxCollider on this object is required. The child copies its size and center, and with
		/// zero local offset, unit scale and no rotation it lines up with it exactly.
		/// </summary>
		public void CreatePhysicalCollider() {
			var wallContainer = new GameObject("SceneColliderObj");
			wallContainer.transform.parent = this.transform;
			wallContainer.transform.localPosition = Vector3.zero;
			wallContainer.transform.localScale = Vector3.one;
			wallContainer.transform.localRotation = Quaternion.Euler(Vector3.zero);
			wallContainer.layer = (int)CollisionLayer.RotatoryTrapCollider;

			var boundingArea = this.GetComponent<BoxCollider>();

			var colliderContainer = wallContainer.AddComponent<BoxCollider>();
			colliderContainer.size = boundingArea.size;
			colliderContainer.center = boundingArea.center;

			var rigidbody = wallContainer.AddComponent<Rigidbody>();
			rigidbody.isKinematic = true;
			rigidbody.useGravity = false;
		}
	}
}
