/*
 * Pooled area attack that is placed over a character, follows it across the ground while unpaused,
 * and on Explode damages the character if it stands inside the attack's projected box. Create pops
 * an instance and configures it. Explode or Remove hand it back to the pool. HitCharacter and
 * Removed notify listeners of a hit and of that return.
 */
using UnityEngine;
using peldador.Cydevex.Particles;
using peldador.Utils;
using peldador.Utils.Pause;

namespace peldador.Cydevex.Characters.Bosses
{
    [RequireComponent(typeof(PausableBehaviour))]
    [DisallowMultipleComponent]
    [PoolElementDescriptor("Prefabs/Bosses/ShamanBossAreaAttack", 1, null)]
    public class ShamanBossAreaAttack : MonoBehaviour
    {
        #region fields
        /// <summary>
        /// The distance check uses the full 3D vector, including height, even though the movement
        /// ignores Y.
        /// </summary>
        private const float DISTANCE_TO_STAY_STOPPED = 10f;
        private const float Y_POSITION = 2f;

        public event ShamanBossAreaAttackHandler HitCharacter;
        public event ShamanBossAreaAttackHandler Removed;

        public delegate void ShamanBossAreaAttackHandler(ShamanBossAreaAttack shamanBossAreaAttack);

        private PausableBehaviour mPausableBehaviour;
        private PoolElement mPoolElement;
        private ColliderProjector mColliderProjector;
        private Character mCharacterToPursue;
        private float mPursueVelocity;
        private int mDamage;
        private bool mExploded;
        #endregion

        #region MonoBehaviour
        void Awake()
        {
            mPausableBehaviour = GetComponent<PausableBehaviour>();
            mPoolElement = GetComponent<PoolElement>();
            mColliderProjector = GetComponentInChildren<ColliderProjector>();
        }

        private void Configure(Character character, float pursueVelocity, int damage)
        {
            this.mCharacterToPursue = character;
            this.mPursueVelocity = pursueVelocity;
            this.mDamage = damage;
            this.mExploded = false;
            // Spawns directly over the target, so it starts inside the stop distance and stays put
            // until the target is 10 units away.
            transform.position = new Vector3(character.Position.x, Y_POSITION, character.Position.z);
        }

        void Update()
        {
            if (!this.mPausableBehaviour.IsPaused && !this.mExploded)
            {
                Vector3 objectivePosition = this.mCharacterToPursue.Position;
                Vector3 distanceVector = objectivePosition - transform.position;

                if (distanceVector.magnitude >= DISTANCE_TO_STAY_STOPPED)
                {
                    Vector3 normalizedDistanceVector = distanceVector.NormalizedIgnoringY();
                    // Scaling by deltaTime makes the velocity per second; at velocity 5 and 0.02 s
                    // frames the step is 5 × 0.02 = 0.1 times the direction vector.
                    Vector3 incrementVector = normalizedDistanceVector * this.mPursueVelocity * Time.deltaTime;
                    Vector3 newPosition = transform.position + incrementVector;
                    transform.position = newPosition;
                }
            }
        }
        #endregion

        #region Removal and Exploition methods
        public void Remove()
        {
            // The instance goes back to the pool before Removed fires, so listeners receive an
            // object that has already been released.
            this.mPoolElement.OnPoolElementActionFinished();

            if (Removed != null)
            {
                Removed(this);
            }
        }

        public void Explode()
        {
            // Stops Update from moving the attack. Only Configure clears it, so a pooled instance
            // stays still until it is reused.
            this.mExploded = true;
            BoxCollider areaAttackCollider = mColliderProjector.CreatedCollider;
            Collider characterCollider = mCharacterToPursue.SceneColliderContainer.Collider;

            Bounds areaBound = areaAttackCollider.bounds;

            // Only X and Z are tested against the box bounds. A disabled character collider skips
            // the hit.
            if (characterCollider.enabled && areaBound.ContainsXAndZOnly(mCharacterToPursue.Position))
            {
                // HitCharacter fires only if OnCharacterHit returns true. The explosion and
                // removal below happen either way.
                if (mCharacterToPursue.OnCharacterHit(transform, areaAttackCollider, mDamage) && HitCharacter != null)
                {
                    HitCharacter(this);
                }
            }

            ParticleSystem areaExplosion = ParticleRetriever.GetParticle(ParticleAlias.ShamanBossConjuringExplosion);
            areaExplosion.transform.position = transform.position;
            areaExplosion.Restart();
            Remove();
        }
        #endregion
        #region Get from pool methods
        public static ShamanBossAreaAttack Create(Character character, float pursueVelocity, int damage)
        {
            ShamanBossAreaAttack shamanBossAreaAttack = PoolManager.Instance.PopWithoutPoolElement<ShamanBossAreaAttack>();
            shamanBossAreaAttack.Configure(character, pursueVelocity, damage);

            return shamanBossAreaAttack;
        }
        #endregion
    }
}
