/*
 * Adds damage and pool release to the projectile base for enemy shots. The Shoot overload that
 * takes damage stores the value and then starts movement. Collisions with a Character and triggers
 * on a ColliderContainer go to CauseDamage, which hurts only the main character unless hitEnemies
 * is set, and then raises DamageCaused. On removal the object goes back to its pool through its
 * PoolElement.
 */
using UnityEngine;

using peldador.Cydevex.Characters;
using peldador.Utils;

namespace peldador.Cydevex.Projectiles
{
	[RequireComponent(typeof(peldador.Utils.Pause.PausableBehaviour))]
	public abstract class BaseEnemyProjectile : BaseProjectile
	{
		public delegate void BaseEnemyProjectileDamageHandler(BaseEnemyProjectile baseEnemyProjectile, Character character);

		public event BaseEnemyProjectileDamageHandler DamageCaused;

		/// <summary>
		/// Passed to OnCharacterHit together with the transform and the damage on every hit.
		/// </summary>
		[SerializeField]
		private Collider _sceneCollider;

		private int mDamage;

		private PoolElement mPoolElement;

		public Collider SceneCollider
		{
			get
			{
				return this._sceneCollider;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			this.mPoolElement = base.GetComponent<PoolElement>();
		}

		protected void Shoot(float velocity, Vector3 direction, int damage)
		{
			mDamage = damage;
			// Calls the virtual two-argument Shoot, so any subclass override of it runs too.
			Shoot(velocity, direction);
		}

		protected override void RemoveInternally()
		{
			this.mPoolElement.OnPoolElementActionFinished();
		}

		protected override void OnCollisionEnterInternally(Collision collision)
		{
			Character character = collision.gameObject.GetComponent<Character>();
			if (character != null)
			{
				this.CauseDamage(character, false);
			}
		}

		protected override void OnTriggerEnterInColliderContainer(peldador.Cydevex.Characters.ColliderContainer colliderContainer)
		{
			this.CauseDamage(colliderContainer.Owner, false);
		}

		protected void CauseDamage(Character character, bool hitEnemies = false)
		{
			// Both hook paths pass false, so through them only a MainCharacter takes damage.
			if (character is MainCharacter || hitEnemies)
			{
				character.OnCharacterHit(base.transform, this._sceneCollider, this.mDamage, default(float?), hitEnemies, null);
				if (this.DamageCaused != null)
				{
					this.DamageCaused(this, character);
				}
			}
		}
	}
}
