/*
 * Extends the pufferfish enemy so that, while inflating, it fires four spike projectiles along the
 * world axes from four exit points, and plays its own death particle. Spike speed and damage are
 * read from a configuration looked up by type on each shot.
 */
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Projectiles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
	public class SpikerPufferfishEnemy : PufferfishEnemy
	{
		[SerializeField]
		private Transform _northProjectileExit;

		[SerializeField]
		private Transform _southProjectileExit;

		[SerializeField]
		private Transform _westProjectileExit;

		[SerializeField]
		private Transform _eastProjectileExit;

		private static readonly Vector3 NORTH_DIRECTION = Vector3.forward;

		private static readonly Vector3 SOUTH_DIRECTION = Vector3.back;

		private static readonly Vector3 WEST_DIRECTION = Vector3.left;

		private static readonly Vector3 EAST_DIRECTION = Vector3.right;

		/// <summary>
		/// The lookup uses the runtime type on every access, so a subclass reads its own
		/// configuration entry rather than this class's.
		/// </summary>
		protected SpikerPufferfishEnemyConfiguration Configuration
		{
			get
			{
				return CharactersConfigurations.GetCharacterConfiguration<SpikerPufferfishEnemyConfiguration>(GetType());
			}
		}

		protected override int AchievementCampaignId
		{
			get
			{
				return 3;
			}
		}

		protected override void PlayDeathParticles()
		{
			ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathPowerBlowfish);
			particle.transform.position = base.transform.position;
			particle.Restart();
		}

		/// <summary>
		/// Fires only while the dimension change mode is Inflating; in any other mode the call does
		/// nothing.
		/// </summary>
		private void OnFireSpikes()
		{
			if (CurrentDimensionChangeMode.Equals(DimensionChangeMode.Inflating))
			{
				FireSpike(_northProjectileExit.position, NORTH_DIRECTION);
				FireSpike(_southProjectileExit.position, SOUTH_DIRECTION);
				FireSpike(_westProjectileExit.position, WEST_DIRECTION);
				FireSpike(_eastProjectileExit.position, EAST_DIRECTION);
			}
		}

		/// <summary>
		/// Creates one projectile in the current area with this enemy's game object passed in, then
		/// makes physics ignore collisions between the projectile and this enemy's scene collider.
		/// </summary>
		private void FireSpike(Vector3 exitPosition, Vector3 direction)
		{
			BaseEnemyProjectile baseEnemyProjectile = PowerBlowfishProjectile.Create(exitPosition, Configuration.SpikeVelocity, Configuration.SpikeDamage, direction, AreaManager.Instance.CurrentArea, base.gameObject);
			Physics.IgnoreCollision(SceneColliderContainer.Collider, baseEnemyProjectile.SceneCollider);
		}
	}
}
