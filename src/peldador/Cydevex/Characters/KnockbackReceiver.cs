/*
 * Moves a character along a knockback path over a configured travel time, stopping at the first
 * obstacle found by a parallel collision test. Internal updates are suspended during the move and
 * Received is raised before it starts. On arrival the character is either stunned, with the finish
 * running after the stun, or has updates resumed and finishes at once. Finishing clears IsTaking
 * and runs the caller's callback.
 */
using System;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Collisions;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.VelocityProviders;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Cydevex.Characters
{
	[RequireComponent(typeof(Character))]
	[DisallowMultipleComponent]
	public class KnockbackReceiver : MonoBehaviour
	{
		private Character mCharacter;

		private PausableBehaviour mPausableBehaviour;

		private KnockbackConfiguration mKnockbackConfiguration;

		public bool IsTaking { get; private set; }

		private void Awake()
		{
			mCharacter = GetComponent<Character>();
			Type characterType = mCharacter.GetType();
			// The knockback settings are cached from the character's runtime type when the
			// component wakes.
			mKnockbackConfiguration = CharactersConfigurations.GetCharacterConfiguration<CharacterConfiguration>(characterType).KnockbackConfiguration;
		}

		public event KnockbackReceiverReceivedHandler Received;

		public void MakeKnockback(Vector3 normalizedDirection, float? distanceOverride, bool applyStun, Area currentArea, Action onKnockbackEnd = null)
		{
			Bounds bounds = currentArea.Bounds;
			Bounds bounds2 = mCharacter.Bounds;
			// A null override falls back to the configured distance, e.g. null with a configured 3
			// gives 3, while an override of 1.5 gives 1.5.
			float num = ((!distanceOverride.HasValue) ? mKnockbackConfiguration.Distance : distanceOverride.Value);
			float timeToTravel = mKnockbackConfiguration.TimeToTravel;
			normalizedDirection *= normalizedDirection.GetDistortionScale();
			Vector3 position = mCharacter.transform.position;
			Vector3 vector = position + normalizedDirection * num;
			CollisionTestResult collisionTestResult = CollisionTester.TestParallelCollisionWithLayer(position, normalizedDirection, num, mCharacter.SceneColliderContainer.gameObject.layer, mCharacter.SceneColliderContainer.Collider.bounds, AreaManager.Instance.CurrentArea);
			// On a hit the target is clamped to the hit point, so the character stops at the
			// obstacle instead of passing it.
			if (collisionTestResult.Hit)
			{
				vector = collisionTestResult.Point;
			}
			float magnitude = (vector - base.transform.position).magnitude;
			// The velocity is derived from the actual, possibly shortened, distance and the
			// configured time.
			float velocity = SimulatedPhysicsHelper.CalculateUniformVelocity(magnitude, timeToTravel);
			mCharacter.CancelStun();
			mCharacter.CanUpdateInternally = false;
			IsTaking = true;
			if (this.Received != null)
			{
				this.Received(this, normalizedDirection, applyStun);
			}
			mCharacter.MoveToPosition(new FixedFollowerVelocityProvider(velocity, mCharacter.Position, vector), delegate
			{
				// Only the non-stun branch sets CanUpdateInternally back to true here; a zero
				// stunning time also takes that branch.
				if (applyStun && mKnockbackConfiguration.StunningTime > 0f)
				{
					mCharacter.Stun(mKnockbackConfiguration.StunningTime, delegate
					{
						OnKnockbackEnd(onKnockbackEnd);
					});
				}
				else
				{
					mCharacter.CanUpdateInternally = true;
					OnKnockbackEnd(onKnockbackEnd);
				}
			}, false);
		}

		private void OnKnockbackEnd(Action subAction)
		{
			IsTaking = false;
			if (subAction != null)
			{
				subAction();
			}
		}

		public delegate void KnockbackReceiverReceivedHandler(KnockbackReceiver knockbackReceiver, Vector3 normalizedDirection, bool applyStun);
	}
}
