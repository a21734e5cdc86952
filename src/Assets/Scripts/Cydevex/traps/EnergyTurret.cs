/*
 * Runs a turret trap that, once the main character comes within horizontal range, opens its poles,
 * creates an energy orb, holds it briefly and then fires it at the character. InternalUpdate
 * drives a small pole state machine. Its Opening and Closing phases end only when the pole
 * animation calls back through OnPoleFinishedOpening and OnPoleFinishedClosing. The turret tracks
 * one held orb plus a list of launched ones, and it subscribes to each orb's slash, arrival and
 * removal events. Slashing a launched orb reflects it toward the launch point, and an orb reaching
 * that point breaks the turret and clears every orb it owns.
 */
using System;
using System.Collections.Generic;
using peldador.Cydevex.Characters.Bosses;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Effects;
using static peldador.Cydevex.Objects.Switch;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Projectiles;
using peldador.Cydevex.Snapshots;
using peldador.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace peldador.Cydevex.Traps
{
    public class EnergyTurret : TrapWithLifetime
    {
        /// <summary>
        /// Horizontal reach in world units. It is compared in squared form through SQR_RANGE
        /// (490000), so the per-frame check needs no square root.
        /// </summary>
        public const float RANGE = 700f;
        public const float SQR_RANGE = RANGE * RANGE;
        private const float ORB_SPAWNING_INTERVAL = 2.5f;
        /// <summary>
        /// Equal to ORB_SPAWNING_INTERVAL, so when the poles finish opening the spawn timer is
        /// already full. The first orb then appears on the next update instead of after a wait.
        /// </summary>
        private const float FIRST_ORB_SPAWN_INITIAL_PROGRESS = 2.5f;
        private const float ORB_SCALING_TIME = 2f;
        /// <summary>
        /// Seconds an orb is held after creation before it is launched. The 2.5 s spawn interval
        /// restarts at launch, so a character who stays in range sees a new orb every 5.2 s.
        /// </summary>
        private const float ORB_LAUNCHING_TIME_POST_CREATION = 2.7f;
        private const string BRIGHT_CREATE_ORB_ANIM_NAME = "CreateOrb";
        private const string BRIGHT_LAUNCH_ORB_ANIM_NAME = "LaunchOrb";
        private const string BRIGHT_IDLE_ANIM_NAME = "LaunchOrb";
        private const string POLES_OPEN_ANIM_NAME = "OpenPoles";
        private const string POLES_CLOSE_ANIM_NAME = "ClosePoles";
        private const string POLES_BREAK_ANIM_NAME = "BreakPoles";
        private const string POLES_CLOSED_FRAME_ANIM_NAME = "ClosedFrame";

        /// <summary>
        /// Opening and Closing are transitional states. InternalUpdate starts them, but only the
        /// pole animation callbacks move them on to Opened or Closed.
        /// </summary>
        private enum ePolesStates
        {
            Closed,
            Opening,
            Opened,
            Closing,
        }

        [SerializeField]
        private Animator _brightAnimator;
        
        [SerializeField]
        private Animator _polesAnimator;
        /// <summary>
        /// Launched orbs that are still alive. Entries leave this list through HandleOrbRemoved.
        /// </summary>
        private List<CydevexBossPingPongProjectile> mCurrentlyFlyingOrbs = new List<CydevexBossPingPongProjectile>();
        /// <summary>
        /// The orb that has been created but not yet launched, or null. At most one exists, because
        /// creation only happens while not waiting to launch.
        /// </summary>
        private CydevexBossPingPongProjectile mCurrentlyStoppedOrb;

        [SerializeField]
        private bool _activateTutorialFish;

        /// <summary>
        /// Boss ping-pong attack settings, reused for the turret's orbs. The launch reads their
        /// velocity and damage.
        /// </summary>
        private CydevexBossConfiguration.PingPongAttack mOrbConfigs;
        private SpriteRenderer mPolesRenderer;
        private float mElapsed;
        /// <summary>
        /// Set once an orb returns to the launch point. From then on InternalUpdate does nothing,
        /// and OnSleep leaves the broken pole pose in place.
        /// </summary>
        private bool mDestroyed;
        /// <summary>
        /// True between CreateOrb and the launch. While it is set, InternalUpdate only counts
        /// toward the launch and skips pole transitions and spawning.
        /// </summary>
        private bool mWaitingToLaunch;
        private HitTintApply mHitTintApplier;

        private ePolesStates mPolesState;

        protected override Snapshot InternalAwake()
        {
            mPolesRenderer = GetComponentInChildren<EnergyTurretPoles>().GetComponent<SpriteRenderer>();
            mHitTintApplier = GetComponent<HitTintApply>();

            _polesAnimator.Play(POLES_CLOSED_FRAME_ANIM_NAME);

            mOrbConfigs = CharactersConfigurations
                .GetBossConfiguration<CydevexBossConfiguration>(typeof(CydevexBoss))
                .GetAttackConfiguration<CydevexBossConfiguration.PingPongAttack>(CydevexBossAttackType.PingPong);

            return base.InternalAwake();
        }

        private void CreateOrb()
        {
            // The orb is created at the launch point with the turret as its owner, and it stays
            // put until LaunchCurrentlyStoppedOrb.
            mCurrentlyStoppedOrb = CydevexBossPingPongProjectile.Create(
                GetOrbLaunchPosition(),
                AreaManagement.AreaManager.Instance.CurrentArea,
                gameObject,
                0f, 0f);
            
            if(_activateTutorialFish){
                mCurrentlyStoppedOrb.gameObject.AddComponent<TinyFishHighlightable_PingPongOrb>();
            }
            
            mCurrentlyStoppedOrb.PlayScaleAnimation(ORB_SCALING_TIME);
            // These subscriptions are undone in HandleOrbRemoved or, for orbs still alive, in
            // OnDestroy.
            mCurrentlyStoppedOrb.SlashReceived += HandleOrbSlashReceived;
            mCurrentlyStoppedOrb.ArrivedOnLaunchPosition += HandleOrbArrivedOnLaunchPosition;
            mCurrentlyStoppedOrb.Removed += HandleOrbRemoved;

            mWaitingToLaunch = true;

            Characters.MainCharacter.Instance.OnEnergyTurretSummonedOrb(mCurrentlyStoppedOrb);
            SoundManager.PlayEnergyTurretOrbSpawn(transform.position);
        }
        
        private void LaunchCurrentlyStoppedOrb()
        {
            // The aim is flattened to the horizontal plane, so a height difference between orb and
            // character does not tilt the shot.
            var desiredVelocity = (Characters.MainCharacter.Instance.Position - mCurrentlyStoppedOrb.transform.position).NormalizedIgnoringY();

            // Launch speed is 65% of the boss attack's projectile velocity; damage is used
            // unchanged.
            mCurrentlyStoppedOrb.Launch(
                mOrbConfigs.ProjectileVelocity * 0.65f,
                desiredVelocity,
                mOrbConfigs.Damage,
                GetOrbLaunchPosition(),
                GetParticlesSpawnPosition());

            // The orb moves from the held slot to the flying list, so slash reflection applies to
            // it from now on.
            mCurrentlyFlyingOrbs.Add(mCurrentlyStoppedOrb);
            mCurrentlyStoppedOrb = null;

            mWaitingToLaunch = false;

            _brightAnimator.Play(BRIGHT_LAUNCH_ORB_ANIM_NAME);
            SoundManager.PlayEnergyTurretOrbCast(transform.position);
        }
        
        private Vector3 GetOrbLaunchPosition()
        {
            return transform.position + Vector3.forward * 50f + Vector3.up * 75f;
        }

        private Vector3 GetParticlesSpawnPosition()
        {
            return transform.position + Vector3.up * 50f;
        }
        
        private void HandleOrbSlashReceived(CydevexBossPingPongProjectile projectile, Collider collider)
        {
            // The held orb ignores slashes. Only launched orbs are sent back, aimed horizontally
            // at the launch point, where their arrival breaks the turret.
            if(projectile != mCurrentlyStoppedOrb)
            {
                var reflectionDirection = (GetOrbLaunchPosition() - projectile.transform.position).NormalizedIgnoringY();
                projectile.Reflect(reflectionDirection, collider);
            }
        }

        /// <summary>
        /// The arrival of any returned orb defeats the turret: all orbs are cleared, the turret is
        /// marked destroyed and the hit feedback plays.
        /// </summary>
        private void HandleOrbArrivedOnLaunchPosition(CydevexBossPingPongProjectile projectile)
        {
            // Iterates over a copy. Removing an orb can raise Removed, and HandleOrbRemoved would
            // then take the orb out of mCurrentlyFlyingOrbs while the loop was still walking that
            // list.
            var flyingOrbs = new List<CydevexBossPingPongProjectile>(mCurrentlyFlyingOrbs);
            flyingOrbs.ForEach(orb => orb.Remove());

            if(mCurrentlyStoppedOrb != null)
            {
                mCurrentlyStoppedOrb.Remove();
            }

            mDestroyed = true;
            mWaitingToLaunch = false;

            _brightAnimator.gameObject.SetActive(false);
            _polesAnimator.Play(POLES_BREAK_ANIM_NAME);

            CombatHitMaker.Create(GetParticlesSpawnPosition());
            mHitTintApplier.Apply();
            // The hit tint applied above is restored by the callback passed to the slowdown.
            SlowDownManager.Apply(
                () =>
                {
                    mHitTintApplier.Restore();
                });

            CameraManagement.GameCamera.Instance.CameraShaker.Shake(7f, 15f, .4f, 12);

            GetComponent<Warner>().OnClearStateChanged(true);

            SoundManager.PlayEnergyTurretDestroyed(transform.position);
        }

        private void HandleOrbRemoved(BaseProjectile projectile)
        {
            // A flying orb is simply dropped from the list. Losing the held orb before launch also
            // cancels the pending launch and restarts the spawn timer from zero, so the next orb
            // comes 2.5 s later.
            var pingPongOrb = projectile as CydevexBossPingPongProjectile;

            if(mCurrentlyFlyingOrbs.Contains(pingPongOrb))
            {
                mCurrentlyFlyingOrbs.Remove(pingPongOrb);
            }
            else if(mCurrentlyStoppedOrb == pingPongOrb)
            {
                mCurrentlyStoppedOrb = null;
                mWaitingToLaunch = false;
                mElapsed = 0f;

                _brightAnimator.Play(BRIGHT_LAUNCH_ORB_ANIM_NAME);
            }

            // The handlers are detached in every case, so the orb no longer calls into this
            // turret.
            pingPongOrb.SlashReceived -= HandleOrbSlashReceived;
            pingPongOrb.ArrivedOnLaunchPosition -= HandleOrbArrivedOnLaunchPosition;
            pingPongOrb.Removed -= HandleOrbRemoved;

            if(_activateTutorialFish){
                Destroy(pingPongOrb.GetComponent<TinyFishHighlightable_PingPongOrb>());
            }
        }

        protected override void OnActivate()
        {
        }

        /// <summary>
        /// Resets to the closed state. The broken pose is kept if the turret was destroyed.
        /// </summary>
        protected override void OnSleep()
        {
            _brightAnimator.Play(BRIGHT_LAUNCH_ORB_ANIM_NAME);

            if(!mDestroyed)
            {
                _polesAnimator.Play(POLES_CLOSED_FRAME_ANIM_NAME);
            }

            mWaitingToLaunch = false;
            mPolesState = ePolesStates.Closed;
        }

        protected override void InternalUpdate()
        {
            if(!mDestroyed)
            {
                // One timer serves both phases: it counts time since the last spawn while not
                // waiting, and time since creation while waiting.
                mElapsed += Time.deltaTime;

                var sqrDistanceToChar = GetSqrDistanceToChar();

                if(mWaitingToLaunch)
                {
                    if(mElapsed >= ORB_LAUNCHING_TIME_POST_CREATION)
                    {
                        mElapsed = 0f;
                        LaunchCurrentlyStoppedOrb();
                    }
                }
                else
                {
                    // Opening starts only from Closed and closing only from Opened. A character
                    // who crosses the range edge during a pole animation therefore does not
                    // restart that animation.
                    if(sqrDistanceToChar <= SQR_RANGE && mPolesState == ePolesStates.Closed)
                    {
                        mPolesState = ePolesStates.Opening;
                        _polesAnimator.Play(POLES_OPEN_ANIM_NAME);
                        SoundManager.PlayEnergyTurretActivate(transform.position);
                    }
                    else if(sqrDistanceToChar > SQR_RANGE && mPolesState == ePolesStates.Opened)
                    {
                        mPolesState = ePolesStates.Closing;
                        _polesAnimator.Play(POLES_CLOSE_ANIM_NAME);
                        SoundManager.PlayEnergyTurretDeactivate(transform.position);
                    }

                    // Example: when the poles have just opened, mElapsed is 2.5. This frame adds
                    // deltaTime, the 2.5 s interval is met and an orb is created at once.
                    if(mPolesState == ePolesStates.Opened && mElapsed >= ORB_SPAWNING_INTERVAL && sqrDistanceToChar <= SQR_RANGE)
                    {
                        mElapsed = 0f;
                        CreateOrb();
                        _brightAnimator.Play(BRIGHT_CREATE_ORB_ANIM_NAME);
                    }
                }
            }
        }

        /// <summary>
        /// Called by EnergyTurretPoles when the pole opening animation ends.
        /// </summary>
        public void OnPoleFinishedOpening()
        {
            mPolesState = ePolesStates.Opened;
            mElapsed = FIRST_ORB_SPAWN_INITIAL_PROGRESS;
        }
        
        /// <summary>
        /// Called by EnergyTurretPoles when the closing animation ends, which allows opening again.
        /// </summary>
        public void OnPoleFinishedClosing()
        {
            mPolesState = ePolesStates.Closed;
        }

        /// <summary>
        /// Returns the squared distance on the horizontal plane. Example: offsets of 600 on x and
        /// 400 on z give 520000, which is above 490000, so the character is out of range even
        /// though neither axis alone exceeds 700.
        /// </summary>
        private float GetSqrDistanceToChar()
        {
            Vector3 displacement = Characters.MainCharacter.Instance.Position - transform.position;
            displacement.y = 0;

            return displacement.sqrMagnitude;
        }

        public override Vector3 AnchorPoint
        {
            get
            {
                return transform.position;
            }
        }

        /// <summary>
        /// Detaches from orbs that outlive the turret, so their events do not call into a destroyed
        /// object.
        /// </summary>
        private void OnDestroy()
        {
            mCurrentlyFlyingOrbs.ForEach(
                orb =>
                {
                    orb.SlashReceived -= HandleOrbSlashReceived;
                    orb.ArrivedOnLaunchPosition -= HandleOrbArrivedOnLaunchPosition;
                    orb.Removed -= HandleOrbRemoved;
                });

            if(mCurrentlyStoppedOrb != null)
            {
                mCurrentlyStoppedOrb.SlashReceived -= HandleOrbSlashReceived;
                mCurrentlyStoppedOrb.ArrivedOnLaunchPosition -= HandleOrbArrivedOnLaunchPosition;
                mCurrentlyStoppedOrb.Removed -= HandleOrbRemoved;
            }
        }
    }
}
