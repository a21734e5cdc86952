/*
 * Drives a pooled boss ball that is launched, can be reflected, and reports when it comes back
 * near where it was launched. Create stores two distance thresholds. Launch records the launch
 * position and fires the ball. Reflect fires it again at its current speed in a new direction and
 * turns on arrival tracking. While tracking is on, FixedUpdateInternally measures the horizontal
 * distance to the launch position on every physics step and raises ArrivedOnLaunchPosition or
 * ArrivedOnFailPosition, each at most once per reflection. Slashes from the child SlashReceiver
 * are passed on through SlashReceived, and hits on characters spawn a particle at the contact
 * point.
 */
using System;
using peldador.Cydevex.CameraManagement;
using UnityEngine;
using peldador.Cydevex;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Weapons;
using peldador.Utils;
using peldador.Utils.Animations;
using Random = UnityEngine.Random;

namespace peldador.Cydevex.Projectiles
{
    [PoolElementDescriptor("Prefabs/Bosses/CydevexBossPingPongProjectile", 5)]
    public class CydevexBossPingPongProjectile : BaseEnemyProjectile
    {
        public delegate void CydevexBossPingPongProjectileHandler(CydevexBossPingPongProjectile projectile);

        public delegate void CydevexBossPingPongProjectileSlashReceived(CydevexBossPingPongProjectile projectile, Collider collider);

        /// <summary>
        /// Raised with the collider that entered the child SlashReceiver's trigger. The damage
        /// value from the receiver is not passed on.
        /// </summary>
        public event CydevexBossPingPongProjectileSlashReceived SlashReceived;

        public event CydevexBossPingPongProjectileHandler ArrivedOnLaunchPosition;

        public event CydevexBossPingPongProjectileHandler ArrivedOnFailPosition;

        [SerializeField]
        private ColliderProjector _colliderProjector;

        private bool mAlreadyLaunched;
        /// <summary>
        /// Turns arrival tracking in FixedUpdateInternally on or off. Configure sets it to false,
        /// so a launched ball raises no arrival events until Reflect turns tracking on.
        /// </summary>
        private bool mBroadcastArrivalEvents;
        /// <summary>
        /// These two flags make each arrival event fire at most once. Reflect clears both, so each
        /// reflection can raise them again.
        /// </summary>
        private bool mBroadcastedArrivalOnLaunchPosition;
        private bool mBroadcastedArrivalOnFailPosition;

        /// <summary>
        /// Horizontal radius around the launch position that counts as arriving. It is tested
        /// before the fail radius, so where both radii contain the ball the arrival event wins.
        /// </summary>
        private float mMaximumDistanceToArrive;
        private float mMaximumDistanceToFail;

        private SlashReceiver mSlashReceiver;
        private Vector3 mLaunchPosition;
        /// <summary>
        /// Distance from the previous tracked step, used to detect the ball moving away again.
        /// Reflect resets it to float.MaxValue so the first step after a reflection can never count
        /// as moving away.
        /// </summary>
        private float mPreviousDistanceToArriveAtLaunchPos;
        private GameobjectRelativeScaleAnimation mAppearAnim;
        
        /// <summary>
        /// The handlers are attached once, in Awake, not in Configure, so an instance that is
        /// reused from the pool keeps them.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            mSlashReceiver = GetComponentInChildren<SlashReceiver>();
            mSlashReceiver.ReceiveWithOnTriggerEnter += OnSlashReceivedWithOnTriggerEnter;
            DamageCaused += OnDamageCaused;
        }

        public static CydevexBossPingPongProjectile Create(Vector3 position, Area area, GameObject creator, float maximumDistanceToFail, float maximumDistanceToArrive)
        {
            CydevexBossPingPongProjectile projectile = PoolManager.Instance.PopWithoutPoolElement<CydevexBossPingPongProjectile>();
            projectile.Configure(position, area, creator, maximumDistanceToFail, maximumDistanceToArrive);
            return projectile;
        }

        /// <summary>
        /// Scales the object from zero to slightly above full size by time minus 0.025, then
        /// settles at full size at time. Example: a time of 0.5 gives keys 0, 0.475 and 0.5. The
        /// animation is stored so that removal can stop it.
        /// </summary>
        public void PlayScaleAnimation(float time)
        {
            mAppearAnim = new GameobjectRelativeScaleAnimation(new[] { 0, time - 0.025f, time },
                new ValueType[] { Vector3.zero, Vector3.one * 1.025f, Vector3.one }, Vector3.zero, false);

            CodeAnimationManager.Instance.ActivateAnimation(mAppearAnim, new object[] { gameObject }, false, 1f);
        }

        /// <summary>
        /// Fires through the three-argument Shoot, which carries damage. launchPosition becomes the
        /// point that all later arrival distances are measured from.
        /// </summary>
        public void Launch(float velocity, Vector3 direction, int damage, Vector3 launchPosition, Vector3 particlePosition)
        {
            mLaunchPosition = launchPosition;
            PlayParticle(particlePosition);
            Shoot(velocity, direction, damage);
        }

        /// <summary>
        /// Passing false for broadcastArrivalEvents still bounces the ball but turns off the
        /// arrival events for this flight.
        /// </summary>
        public void Reflect(Vector3 normalizedDirection, Collider reflectorCollider, bool broadcastArrivalEvents = true)
        {
            mBroadcastArrivalEvents = broadcastArrivalEvents;
            mBroadcastedArrivalOnFailPosition = false;
            mBroadcastedArrivalOnLaunchPosition = false;

            SoundManager.SkyPongBallHit();
            Vector3 position;

            // With no reflector collider, the particle appears at the far-z edge of the created
            // collider's bounds, centred on x and y.
            if (reflectorCollider == null)
            {
                Bounds bounds = _colliderProjector.CreatedCollider.bounds;
                position = new Vector3(bounds.center.x, bounds.center.y, bounds.max.z);
            }
            else
            {
                position = _colliderProjector.CreatedCollider.GetCollisionPoint(reflectorCollider);
            }
            PlayParticle(position);
            // Keeps the current Velocity and changes only the direction. This goes through the
            // two-argument override, which also sets mAlreadyLaunched.
            Shoot(Velocity, normalizedDirection);
            mPreviousDistanceToArriveAtLaunchPos = float.MaxValue;
            SlowDownManager.Apply(null);
        }

        private void PlayParticle(Vector3 position)
        {
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.CydevexBossPingPongReflect);
            particle.transform.position = position;
            particle.Restart();
        }

        /// <summary>
        /// Turns off arrival tracking, so a pooled instance cannot raise events from a previous use
        /// before its next Reflect.
        /// </summary>
        protected void Configure(Vector3 position, Area area, GameObject creator, float maximumDistanceToFail, float maximumDistanceToArrive)
        {
            mBroadcastArrivalEvents = false;
            mMaximumDistanceToFail = maximumDistanceToFail;
            mMaximumDistanceToArrive = maximumDistanceToArrive;
            Configure(position, area, creator);
        }

        protected override void Shoot(float velocity, Vector3 direction)
        {
            mAlreadyLaunched = true;
            base.Shoot(velocity, direction);
        }

        protected override void RemoveInternally()
        {
            mAlreadyLaunched = false;
            // Stops the appear animation so it cannot keep scaling the object after it goes back
            // to the pool.
            CodeAnimationManager.Instance.StopAndRemoveAnimation(mAppearAnim);
            base.RemoveInternally();
        }

        protected override void FixedUpdateInternally()
        {
            // Only the first matching branch runs on each step, tested in this order: arrival
            // radius, fail radius, then moving away from the launch point.
            if (mBroadcastArrivalEvents)
            {
                Vector3 vector = (mLaunchPosition - transform.position).RemoveY();
                float distance = vector.magnitude;

                if (distance <= mMaximumDistanceToArrive && !mBroadcastedArrivalOnLaunchPosition)
                {
                    mBroadcastedArrivalOnLaunchPosition = true;

                    if (ArrivedOnLaunchPosition != null)
                    {
                        ArrivedOnLaunchPosition(this);
                    }
                }
                else if (distance <= mMaximumDistanceToFail && !mBroadcastedArrivalOnFailPosition)
                {
                    // The two flags are separate, so a fail event can come before a later arrival.
                    // Example: with an arrival radius of 1 and a fail radius of 3, distances 2.5
                    // then 0.8 raise fail and then arrival.
                    mBroadcastedArrivalOnFailPosition = true;

                    if (ArrivedOnFailPosition != null)
                    {
                        ArrivedOnFailPosition(this);
                    }
                }
                else if (distance > mPreviousDistanceToArriveAtLaunchPos && !mBroadcastedArrivalOnLaunchPosition)
                {
                    //Since the calculated position doesn't always get the distance to exactly 0 (because it depends on framerate and the ball
                    //needs to stop exactly on the launch position
                    //We check if the distance is incremeanting every frame, and if it is we send the arrival event
                    mBroadcastedArrivalOnLaunchPosition = true;

                    if (ArrivedOnLaunchPosition != null)
                    {
                        ArrivedOnLaunchPosition(this);
                    }
                }

                // Recorded on every tracked step, including steps that raise an event, so the
                // moving-away check always compares consecutive steps.
                mPreviousDistanceToArriveAtLaunchPos = distance;
            }
        }

        private void OnSlashReceivedWithOnTriggerEnter(Collider other, int damage)
        {
            if (SlashReceived != null)
            {
                SlashReceived(this, other);
            }
        }

        private void OnDamageCaused(BaseEnemyProjectile projectile, Character character)
        {
            // The hit particle spawns at the collision point computed between the character's
            // collider and this projectile's SceneCollider.
            Vector3 spawnPoint = character.SceneColliderContainer.Collider.GetCollisionPoint(SceneCollider);
            ParticleSystem ping = ParticleRetriever.GetParticle(ParticleAlias.CydevexBossPingPongHit);
            ping.transform.position = spawnPoint;
            ping.Restart();
        }

        /// <summary>
        /// Anything whose collider carries a ColliderContainer takes damage through that
        /// container's Owner.
        /// </summary>
        protected override void OnCollisionEnterInternally(Collision collision)
        {
            ColliderContainer colliderContainer = collision.collider.GetComponent<ColliderContainer>();

            if (colliderContainer != null)
            {
                CauseDamage(colliderContainer.Owner, true);
            }
        }
    }
}
