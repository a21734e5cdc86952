/*
 * Raises Activated once, the first time any child ColliderBroadcaster reports a trigger entry, and
 * then deactivates its own GameObject so it cannot fire again.
 */
using UnityEngine;

using peldador.Utils;

namespace peldador.Cydevex.LevelManagement
{
	public class BossTrigger : MonoBehaviour
	{
		/// <summary>
		/// Blocks repeat firing when several child colliders report entries, or when one collider
		/// reports entries in the same frame.
		/// </summary>
		private bool mWasUsed;


		#region Events

		public event BossTriggerHandler Activated;
		public delegate void BossTriggerHandler(BossTrigger bossTrigger);

		#endregion


		#region Unity Messages

		void Awake()
		{
			GetComponentsInChildren<ColliderBroadcaster>().ForEach((colliderBroadcaster) =>
				{
					colliderBroadcaster.TriggerEnter += HandleTriggerEnter;
				}
			);
		}

		#endregion


		#region Methods

		private void HandleTriggerEnter(Collider collider)
		{
			if (!mWasUsed)
			{
				mWasUsed = true;

				if (Activated != null)
					Activated(this);

				// The event is raised before deactivation, so handlers run while the trigger is
				// still active.
				gameObject.SetActive (false);
			}
		}

		#endregion
	}
}
