/*
 * Drives a boss attack in which a ring of explosive orbs is conjured around this object and fired
 * one at a time at the main character. Configure must supply the owner and attack settings before
 * StartConjuration creates the orbs, parents them here and enters the positioning phase.
 * FixedUpdate moves the orbs outward along a curve, then the GameTimeScheduler calls Shoot after a
 * delay. Each shot fires the orb at the shooting angle, and the remaining ring rotates one slice
 * so the next orb takes that angle. Pausing freezes both the FixedUpdate motion and the pending
 * scheduled shots.
 */
namespace peldador.Cydevex.Characters.Bosses
{
    using peldador.Cydevex.AreaManagement;
    using peldador.Cydevex.Configurations;
    using peldador.Cydevex.Projectiles;
    using peldador.Utils;
    using peldador.Utils.Pause;
    using System.Collections.Generic;
    using UnityEngine;

    [DisallowMultipleComponent]
    [RequireComponent(typeof(PausableBehaviour))]
    public class CydevexBarrel : MonoBehaviour
    {
        /// <summary>
        /// Stopped is the default value before any conjuration. Waiting has no FixedUpdate work,
        /// because the scheduled Shoot call ends it.
        /// </summary>
        private enum Phases
        {
            Stopped,
            OrbsPositioning,
            Waiting,
            Rotation
        }

        /// <summary>
        /// Start and end angles of one orb's rotation step, fixed when the rotation begins.
        /// </summary>
        private class AngleTravelPayload
        {
            private float _mStartingAngleInRadians;
            private float _mDestinationAngleInRadians;

            public AngleTravelPayload(float startingAngleInRadians, float destinationAngleInRadians)
            {
                _mStartingAngleInRadians = startingAngleInRadians;
                _mDestinationAngleInRadians = destinationAngleInRadians;
            }

            public float StartingAngleInRadians { get { return _mStartingAngleInRadians; } }
            public float DestinationAngleInRadians { get { return _mDestinationAngleInRadians;  } }
        }

        /// <summary>
        /// Every shot is fired from this angle: the first orb is placed here, and each rotation
        /// brings the next orb here.
        /// </summary>
        private const float SHOOT_POSITION_IN_RADIANS = Mathf.PI * 1.5f; // This is the 270 degrees angle in radians

        public delegate void CydevexBarrelHandler(CydevexBarrel barrel);
        public event CydevexBarrelHandler FinishedShooting;

        public delegate void ProjectileCreatedHandler(CydevexBossExplosiveProjectile projectile);
        public event ProjectileCreatedHandler ProjectileCreated;

        [SerializeField]
        private CustomCurve _travelCurve;

        [SerializeField]
        private CustomCurve _rotationCurve;

        private PausableBehaviour mPausableBehaviour;
        private CydevexBossConfiguration.ExplosiveOrbAttack mExplosiveOrbAttackConfiguration;
        private GameObject mOwner;
        /// <summary>
        /// Order matters: index 0 is always the orb at the shooting angle, and Shoot removes orbs
        /// from the front.
        /// </summary>
        private List<CydevexBossExplosiveProjectile> mProjectiles = new List<CydevexBossExplosiveProjectile>();
        /// <summary>
        /// Outward unit direction of each orb, used only during positioning and cleared once that
        /// phase ends.
        /// </summary>
        private Dictionary<CydevexBossExplosiveProjectile, Vector3> mDirections = new Dictionary<CydevexBossExplosiveProjectile, Vector3>();
        /// <summary>
        /// Each orb's resting angle on the ring; it is updated only when a rotation completes.
        /// </summary>
        private Dictionary<CydevexBossExplosiveProjectile, float> mCurrentAnglesInRadians = new Dictionary<CydevexBossExplosiveProjectile, float>();
        private Dictionary<CydevexBossExplosiveProjectile, AngleTravelPayload> mAngleTravelPayloads = new Dictionary<CydevexBossExplosiveProjectile, AngleTravelPayload>();
        private SchedulePayload mStartShootingPayload;
        private SchedulePayload mDoAnotherShootPayload;
        /// <summary>
        /// Parent that CydevexBossExplosiveProjectile.Create gave the first orb; fired orbs are
        /// handed back to it. It is captured once and kept across later conjurations.
        /// </summary>
        private Transform mOriginalProjectilesParent;
        /// <summary>
        /// Seconds spent in the current phase, reset by SetPhase.
        /// </summary>
        private float mCurrentTime;
        /// <summary>
        /// Angle between neighbouring orbs, equal to 2π divided by the orb count.
        /// </summary>
        private float mAngleSliceInRadians;
        private Phases mCurrentPhase;

        private void Awake()
        {
            mPausableBehaviour = GetComponent<PausableBehaviour>();
            mPausableBehaviour.PauseStateChanged += OnPauseStateChanged;
            _travelCurve.Initialize();
            _rotationCurve.Initialize();
        }

        /// <summary>
        /// Keeps the scheduler timers in step with this component's pause state, so a pause also
        /// holds back a pending shot.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mStartShootingPayload != null)
            {
                mStartShootingPayload.Paused = pausableBehaviour.IsPaused;
            }
            if (mDoAnotherShootPayload != null)
            {
                mDoAnotherShootPayload.Paused = pausableBehaviour.IsPaused;
            }
        }

        private void FixedUpdate()
        {
            if (!mPausableBehaviour.IsPaused)
            {
                if (mCurrentPhase == Phases.OrbsPositioning)
                {
                    // Elapsed time is clamped to 0..1, so on the step that reaches the duration
                    // the orbs are placed at the curve's end value.
                    float normalizedTime = Mathf.Clamp01(mCurrentTime / mExplosiveOrbAttackConfiguration.TimeToGoToClockPosition);
                    float space = _travelCurve.GetSpace(normalizedTime); // I don't want to use Ease because I can custom the curve in the inspector
                    foreach (CydevexBossExplosiveProjectile projectile in mProjectiles)
                    {
                        Vector3 direction = mDirections[projectile];
                        // Distance from the barrel is the radius scaled by the curve value, so
                        // orbs travel out from the centre along their own direction.
                        projectile.transform.localPosition = direction * mExplosiveOrbAttackConfiguration.BarrelRadius * space;
                    }
                    // Positions are written before this check, so the last curve sample is applied
                    // before the phase changes.
                    if (mCurrentTime >= mExplosiveOrbAttackConfiguration.TimeToGoToClockPosition)
                    {
                        mDirections.Clear();
                        SetPhase(Phases.Waiting);
                        mStartShootingPayload = WaitToShoot(mExplosiveOrbAttackConfiguration.TimeToShootAfterFormation);
                    }
                    // This runs after SetPhase has reset the time, but DoRotation resets it again
                    // before the next timed phase.
                    mCurrentTime += Time.fixedDeltaTime;
                }
                else if (mCurrentPhase == Phases.Rotation)
                {
                    float normalizedTime = Mathf.Clamp01(mCurrentTime / mExplosiveOrbAttackConfiguration.TimeToRotateAQuadrant);
                    float space = _rotationCurve.GetSpace(normalizedTime); // I don't want to use Ease because I can custom the curve in the inspector

                    foreach (CydevexBossExplosiveProjectile projectile in mProjectiles)
                    {
                        AngleTravelPayload payload = mAngleTravelPayloads[projectile];
                        // Angles decrease by one slice over the curve. With 4 orbs the slice is
                        // π/2, so the orb at 0 moves toward -π/2, which is 3π/2 (the shooting
                        // angle). This interpolated value is not normalized.
                        float normalizedAngle = payload.StartingAngleInRadians - mAngleSliceInRadians * space;
                        Vector3 direction = peldador.Cydevex.VectorExtensions.Build3DDirection(normalizedAngle);
                        projectile.transform.localPosition = direction * mExplosiveOrbAttackConfiguration.BarrelRadius;
                    }
                    if (mCurrentTime >= mExplosiveOrbAttackConfiguration.TimeToRotateAQuadrant)
                    {
                        foreach (CydevexBossExplosiveProjectile projectile in mProjectiles)
                        {
                            AngleTravelPayload payload = mAngleTravelPayloads[projectile];
                            // The normalized destination becomes the resting angle that the next
                            // DoRotation starts from.
                            mCurrentAnglesInRadians[projectile] = payload.DestinationAngleInRadians;
                        }
                        mAngleTravelPayloads.Clear();
                        SetPhase(Phases.Waiting);
                        mDoAnotherShootPayload = WaitToShoot(mExplosiveOrbAttackConfiguration.TimeToShootAfterShot);
                    }
                    mCurrentTime += Time.fixedDeltaTime;
                }
            }
        }

        private void SetPhase(Phases phase)
        {
            mCurrentPhase = phase;
            mCurrentTime = 0;
        }

        private SchedulePayload WaitToShoot(float waitingTime)
        {
            // Shoot is scheduled to run once the waiting time has passed. The returned payload is
            // kept so it can be paused or stopped.
            var payload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, Shoot, 1, waitingTime);
            return payload;
        }

        /// <summary>
        /// FinishedShooting is raised only after the last orb has been fired.
        /// </summary>
        private void Finish()
        {
            mCurrentPhase = Phases.Stopped;
            if (FinishedShooting != null)
            {
                FinishedShooting(this);
            }
        }

        private void Shoot()
        {
            // The front orb is the one at the shooting angle, because orbs were added in
            // increasing angle order and each rotation moves the next one into that spot.
            CydevexBossExplosiveProjectile projectile = mProjectiles.First();
            mProjectiles.RemoveAt(0);
            mCurrentAnglesInRadians.Remove(projectile);

            MainCharacter character = MainCharacter.Instance;
            // The target is the character's position at the moment of firing, not a tracked
            // position.
            Vector3 destination = character.Position;
            // The orb is detached before firing, so the barrel's later motion and rotation no
            // longer move it.
            projectile.transform.parent = mOriginalProjectilesParent;
            // The world position is replaced by GetMaskedZPosition, using the vertical centre of
            // the character's scene collider.
            Vector3 maskedPosition = projectile.transform.position.GetMaskedZPosition(character.SceneColliderContainer.Collider.bounds.center.y);
            projectile.transform.position = maskedPosition;
            projectile.ShootToDestination(mExplosiveOrbAttackConfiguration.ProjectileVelocity, destination, mExplosiveOrbAttackConfiguration.Damage, mExplosiveOrbAttackConfiguration.ExplosionRadius);
            // Shoots alternate with rotations until the list is empty.
            if (mProjectiles.Count == 0)
            {
                Finish();
            }
            else
            {
                DoRotation();
            }
        }

        /// <summary>
        /// Builds one rotation step per remaining orb, from its resting angle to the resting angle
        /// one slice lower, and then starts the timed Rotation phase.
        /// </summary>
        private void DoRotation()
        {
            mAngleTravelPayloads.Clear();

            foreach(CydevexBossExplosiveProjectile projectile in mProjectiles)
            {
                float currentAngle = mCurrentAnglesInRadians[projectile];
                float targetAngle = (currentAngle - mAngleSliceInRadians).NormalizeAngleInRadians();
                var payload = new AngleTravelPayload(currentAngle, targetAngle);
                mAngleTravelPayloads[projectile] = payload;
            }

            SetPhase(Phases.Rotation);
        }

        /// <summary>
        /// Stops pending scheduled shots so Shoot is not called on a destroyed barrel.
        /// </summary>
        private void OnDestroy()
        {
            if (mStartShootingPayload != null)
            {
                mStartShootingPayload.Stop();
            }
            if (mDoAnotherShootPayload != null)
            {
                mDoAnotherShootPayload.Stop();
            }
        }

        public void Configure(GameObject owner, CydevexBossConfiguration.ExplosiveOrbAttack explosiveOrbAttackConfiguration)
        {
            mOwner = owner;
            mExplosiveOrbAttackConfiguration = explosiveOrbAttackConfiguration;
        }

        /// <summary>
        /// Clears the state of any earlier conjuration and then creates the orbs. Configure must
        /// have been called first, because the settings are read here.
        /// </summary>
        public void StartConjuration()
        {
            mProjectiles.Clear();
            mDirections.Clear();
            mCurrentAnglesInRadians.Clear();

            AreaManager manager = AreaManager.Instance;
            int numberOfOrbs = mExplosiveOrbAttackConfiguration.NumberOfOrbs;
            // Example: 6 orbs give a slice of π/3, so the orbs rest at 3π/2, then 11π/6, π/6
            // (after wrapping), and so on.
            mAngleSliceInRadians = (Mathf.PI * 2) / numberOfOrbs;
            float currentAngleInRadians = SHOOT_POSITION_IN_RADIANS.NormalizeAngleInRadians();
            
            for (int i = 0; i < numberOfOrbs; ++i)
            {
                // Each orb is created at the barrel's world position, in the current area, owned
                // by the configured owner.
                CydevexBossExplosiveProjectile projectile = CydevexBossExplosiveProjectile.Create(transform.position, manager.CurrentArea, mOwner);

                if (mOriginalProjectilesParent == null)
                {
                    mOriginalProjectilesParent = projectile.transform.parent;
                }
                projectile.transform.parent = transform;
                // Orbs start stacked at the barrel's centre, and the positioning phase spreads
                // them out.
                projectile.transform.localPosition = Vector3.zero;
                // ProjectileCreated is raised before the orb joins the list and before its
                // direction is recorded.
                if (ProjectileCreated != null)
                {
                    ProjectileCreated(projectile);
                }
                mProjectiles.Add(projectile);
                Vector3 direction = peldador.Cydevex.VectorExtensions.Build3DDirection(currentAngleInRadians);
                mDirections[projectile] = direction;
                mCurrentAnglesInRadians[projectile] = currentAngleInRadians;
                currentAngleInRadians += mAngleSliceInRadians;
                currentAngleInRadians = currentAngleInRadians.NormalizeAngleInRadians();
            }

            SetPhase(Phases.OrbsPositioning);
        }
    }
}
