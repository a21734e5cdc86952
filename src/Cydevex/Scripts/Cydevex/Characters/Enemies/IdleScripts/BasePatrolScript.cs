/*
 * Patrol base built on the idle script. Activation runs SetupPatrol and then starts the patrol,
 * sleep stops it, and BaseEnemy stops or restarts it through the public methods. mIsPatrolStarted
 * guards every transition, so repeated calls reach the subclass hooks only once per change.
 * GetOffset shortens the patrol offset where a collision test along it hits something.
 */
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Collisions;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies.IdleScripts
{
	public abstract class BasePatrolScript : BaseIdleScript
	{
		#region Variables

		/// <summary>
		/// Shared by start, stop and restart. Both StartPatrol and RestartPatrol set it, so only
		/// one of their hooks runs until the next stop.
		/// </summary>
		private bool mIsPatrolStarted;

		#endregion

		#region Properties

		protected Vector3 OriginalPosition { get; private set; }
		protected Vector3 Offset { get; private set; }

		protected float MovementSpeed { get { return this.Enemy.PatrolMovementSpeed; } }

		#endregion

		#region Main Methods

		protected override void Awake ()
		{
			base.Awake ();

			// Registers the Patrolling state on the owning enemy's state machine, so subclasses
			// can switch to it.
			Enemy.StateMachine.AddState ("Patrolling");

			// Taken once at Awake. Clone copies it across, so a clone patrols around the source's
			// original position.
			OriginalPosition = transform.position;
		}

		private void StartPatrol()
		{
			if (!this.mIsPatrolStarted)
			{
				this.mIsPatrolStarted = true;
				this.InternalStartPatrol ();
			}
		}

		public void StopPatrol()
		{
			if (this.mIsPatrolStarted)
			{
				this.mIsPatrolStarted = false;
				this.InternalStopPatrol ();
			}
		}

		/// <summary>
		/// Differs from StartPatrol only in calling InternalRestartPatrol. BaseEnemy uses it to
		/// resume after aggression ends.
		/// </summary>
		public void RestartPatrol()
		{
			if (!this.mIsPatrolStarted)
			{
				this.mIsPatrolStarted = true;
				this.InternalRestartPatrol ();
			}
		}

		public BasePatrolScript Clone(GameObject owner, Vector3 offset)
		{
			// The subclass makes the new component. The original position and the given offset are
			// then set on it.
			BasePatrolScript script = this.Clone (owner);
			script.OriginalPosition = this.OriginalPosition;
			script.Offset = offset;

			return script;
		}

		protected Vector3 GetOffset(Vector3 referencePosition)
		{
			Vector3 offset = Offset;

			// An empty offset is returned unchanged with no collision test.
			if (!Offset.IsEmpty())
			{
				// Step 1. Some enemies have huge bounds, thus you wont see them until it is too close. To avoid this, we are
				//         preventing this by not allowing the patrol offset to get into the camera range.
				CollisionTestResult testResult = CollisionTester.TestParallelCollisionWithLayer (referencePosition,
					                                                                             Offset,
					                                                                             Offset.magnitude, 
					                                                                             Enemy.SceneColliderContainer.gameObject.layer,
					                                                                             Enemy.SceneColliderContainer.Collider.bounds,
					                                                                             peldador.Cydevex.AreaManagement.AreaManager.Instance.CurrentArea);

				if (testResult.Hit)
				{
					var direction = (testResult.Point - referencePosition).NormalizedIgnoringY ();
					// On a hit, the offset becomes the horizontal direction to the hit point times
					// the hit distance, with Y stripped.
					offset = direction * testResult.Distance;
					offset = offset.RemoveY ();
				}
			}

			return offset;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Sealed, so subclasses change behaviour only through SetupPatrol and the Internal hooks.
		/// Setup always runs before the start.
		/// </summary>
		protected sealed override void OnActivate()
		{
			this.SetupPatrol ();
			StartPatrol ();
		}

		protected sealed override void OnSleep()
		{
			this.StopPatrol ();
		}

		#endregion

		#region Abstract Methods

		protected abstract void SetupPatrol ();
		protected abstract BasePatrolScript Clone (GameObject owner);
		protected abstract void InternalStartPatrol ();
		protected abstract void InternalStopPatrol ();
		protected abstract void InternalRestartPatrol ();

		#endregion
	}
}
