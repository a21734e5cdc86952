/*
 * Ranged enemy base. Its attack step pauses the attack chain until the subclass calls
 * FinishAttack, and FireProjectile spawns a projectile aimed at the main character. Projectiles
 * are tracked until they report removal, and all live ones are removed when the enemy is hit,
 * trapped or hooked.
 */
using System;
using System.Collections.Generic;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.Traps;
using peldador.Cydevex.Weapons;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public abstract class BaseRangedEnemy : BaseEnemy
	{
		#region Variables

		/// <summary>
		/// Live projectiles fired by this enemy. Entries leave only through OnProjectileRemoved.
		/// </summary>
		private List<BaseProjectile> mProjectiles = new List<BaseProjectile> ();
		/// <summary>
		/// Continuation stored by OnAttack. FinishAttack calls it and clears it, so FinishAttack
		/// needs a pending attack.
		/// </summary>
		private Action mHangUpAttackAction;

		#endregion

		#region Main Methods

		protected abstract Vector3 ProjectileExitPosition { get; }

		/// <summary>
		/// Hides the base Configuration to return the ranged subtype for this runtime type.
		/// </summary>
		protected new RangedEnemyConfiguration Configuration
		{
			get
			{
				return CharactersConfigurations.GetCharacterConfiguration<RangedEnemyConfiguration> (this.GetType ());
			}
		}

		private void ClearProjectiles()
		{
			// Works on a copy, so OnProjectileRemoved can take entries out of mProjectiles while
			// this loop runs.
			var cloneList = this.mProjectiles.ToArray ();

			cloneList.ForEach
			(
				(projectile) =>
				{
					projectile.Remove ();
				}
			);
		}

		private void OnProjectileRemoved (BaseProjectile projectile)
		{
			projectile.Removed -= OnProjectileRemoved;
			this.mProjectiles.Remove (projectile);
		}

		protected void FireProjectile ()
		{
			var offset = MainCharacter.Instance.Position - Position;
			this.CurrentLookingDirection = offset.GetDirectionFromOffset ();

			// The exit point is adjusted with the height of the main character collider's centre.
			// The aim is then taken from that point with Y removed.
			var maskedExitPosition = this.ProjectileExitPosition.GetMaskedZPosition (MainCharacter.Instance.SceneColliderContainer.Collider.bounds.center.y);
			offset = (MainCharacter.Instance.Position - maskedExitPosition).RemoveY ();

			var projectile = this.CreateProjectile 
			(
				maskedExitPosition, 
				this.Configuration.ShotVelocity, 
				this.Configuration.Damage, 
				offset.NormalizedIgnoringY (),
				AreaManager.Instance.CurrentArea,
				this.gameObject
			);

			// Keeps the new projectile from hitting the enemy that fired it.
			Physics.IgnoreCollision (projectile.SceneCollider, SceneColliderContainer.Collider);
			mProjectiles.Add (projectile);
			projectile.Removed += OnProjectileRemoved;
		}

		protected void FinishAttack ()
		{
			this.mHangUpAttackAction ();
			this.mHangUpAttackAction = null;
		}

		protected override bool OnAttack (Action hangUpAction)
		{
			this.mHangUpAttackAction = hangUpAction;

			var distance = MainCharacter.Instance.Position - Position;
			this.CurrentLookingDirection = distance.GetDirectionFromOffset ();

			// Returning true pauses the base attack chain until FinishAttack runs the stored
			// continuation.
			return true;
		}
		#endregion

		#region Abstract Methods

		protected abstract BaseEnemyProjectile CreateProjectile (Vector3 exitPosition, float velocity, int damage, Vector3 normalizedDirection, Area area, GameObject creator);

		#endregion

		#region Public Methods

		public override bool OnHookAttach (Hook hook)
		{
			this.ClearProjectiles ();

			return base.OnHookAttach (hook);
		}

		public override bool OnCharacterHit (Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
		{
			this.ClearProjectiles ();

			return base.OnCharacterHit (referenceTransform, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
		}

		public override bool OnTrapHit (Trap trap, Collider referenceCollider)
		{
			this.ClearProjectiles ();

			return base.OnTrapHit (trap, referenceCollider);
		}

		#endregion
	}
}
