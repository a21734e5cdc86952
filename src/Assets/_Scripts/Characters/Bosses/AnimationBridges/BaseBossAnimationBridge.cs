/*
 * Relays animation events from a boss's animated object to the boss component on it or a parent,
 * by calling SendMessage with a method name on that component's GameObject.
 * BaseBossAnimationBridge caches a BaseBoss in Awake and forwards the two presentation events. The
 * Blowfish, Shaman and Cydevex bridges call base.Awake first, then cache their own boss type and
 * forward that boss's events. Most methods send their own name, but several Cydevex methods and
 * all of the sound bridge's send a different one, so the receiver must match the sent string.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters.Bosses.AnimationBridges
{
    public abstract class BaseBossAnimationBridge : Enemies.BaseCharacterAnimationBridge
    {
        #region Fields
        /// <summary>
        /// Set once in Awake by GetComponentInParent, which checks this GameObject before its
        /// ancestors; null if no BaseBoss is found.
        /// </summary>
        private BaseBoss mBaseBoss;
        #endregion

        /// <summary>
        /// Virtual so each derived bridge can add its own lookup after calling base.Awake.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            this.mBaseBoss = this.GetComponentInParent<BaseBoss>();
        }

        public void OnFinishedFirstPresentation()
        {
            // SendMessage without options requires a receiver, so Unity logs an error if no
            // component on the boss's GameObject has this method; every component there that has
            // it is called.
            this.mBaseBoss.SendMessage("OnFinishedFirstPresentation");
        }

        public void OnFinishedSecondPresentation()
        {
            // Same forwarding as the first presentation event, to the same BaseBoss.
            this.mBaseBoss.SendMessage("OnFinishedSecondPresentation");
        }
    }

    public class BlowfishBossAnimationBridge : BaseBossAnimationBridge
    {
        #region Fields
        /// <summary>
        /// Kept separately from mBaseBoss and typed as BlowfishBoss, which this bridge's events are
        /// sent to.
        /// </summary>
        private BlowfishBoss mBlowfishBoss;
        #endregion

        protected override void Awake()
        {
            base.Awake();

            // Runs after base.Awake, so both lookups are done before any animation event can
            // arrive.
            this.mBlowfishBoss = this.GetComponentInParent<BlowfishBoss>();
        }

        public void OnShootProjectile()
        {
            // Each event in this bridge is forwarded under the same name it arrives with.
            this.mBlowfishBoss.SendMessage("OnShootProjectile");
        }
        /// <summary>
        /// Shooting, melee, charge and area events are separate messages, so the boss receives each
        /// animation point on its own.
        /// </summary>
        public void OnEndShooting()
        {
            this.mBlowfishBoss.SendMessage("OnEndShooting");
        }
        public void OnMeleeAttackEnableCollision()
        {
            // Enable and disable collision arrive as two messages, so whatever the boss does
            // between them spans the animation frames between the two events.
            this.mBlowfishBoss.SendMessage("OnMeleeAttackEnableCollision");
        }
        public void OnMeleeAttackDisableCollision()
        {
            this.mBlowfishBoss.SendMessage("OnMeleeAttackDisableCollision");
        }
        public void OnMeleeAttackHitsGround()
        {
            this.mBlowfishBoss.SendMessage("OnMeleeAttackHitsGround");
        }
        public void OnIntroductionAttackHitsGround()
        {
            this.mBlowfishBoss.SendMessage("OnIntroductionAttackHitsGround");
        }
        public void OnEndMeleeAttack()
        {
            this.mBlowfishBoss.SendMessage("OnEndMeleeAttack");
        }

        public void OnBeginChargePreparation()
        {
            this.mBlowfishBoss.SendMessage("OnBeginChargePreparation");
        }
        public void OnEndChargePreparation()
        {
            this.mBlowfishBoss.SendMessage("OnEndChargePreparation");
        }
        public void OnEndChargeAttack()
        {
            this.mBlowfishBoss.SendMessage("OnEndChargeAttack");
        }
        public void OnBeginAreaAttackJump()
        {
            this.mBlowfishBoss.SendMessage("OnBeginAreaAttackJump");
        }
        public void OnAreaAttackHit()
        {
            this.mBlowfishBoss.SendMessage("OnAreaAttackHit");
        }
        public void OnEndAreaAtack()
        {
            // The sent string must match the receiver's method name exactly, so this spelling is
            // needed on the boss side too.
            this.mBlowfishBoss.SendMessage("OnEndAreaAtack");
        }

        public void OnSetChargeTargetPosition()
        {
            // Sent when the animation reaches the point that sets the charge target; the boss
            // method of the same name does the work.
            this.mBlowfishBoss.SendMessage("OnSetChargeTargetPosition");
        }

        public void OnDyingExplosion()
        {
            this.mBlowfishBoss.SendMessage("OnDyingExplosion");
        }

        public void OnHeadFell()
        {
            this.mBlowfishBoss.SendMessage("OnHeadFell");
        }

        public void OnPiecesExploded()
        {
            this.mBlowfishBoss.SendMessage("OnPiecesExploded");
        }

        public void OnPieceMicroExplosion(int index)
        {
            // The event's int is passed as SendMessage's value, so the receiving method gets it as
            // its single argument.
            this.mBlowfishBoss.SendMessage("OnPieceMicroExplosion", index);
        }

        public void OnPreExplosion1()
        {
            // Each of the six numbered pre-explosion events is sent separately under its own name.
            this.mBlowfishBoss.SendMessage("OnPreExplosion1");
        }
        public void OnPreExplosion2()
        {
            this.mBlowfishBoss.SendMessage("OnPreExplosion2");
        }
        public void OnPreExplosion3()
        {
            this.mBlowfishBoss.SendMessage("OnPreExplosion3");
        }
        public void OnPreExplosion4()
        {
            this.mBlowfishBoss.SendMessage("OnPreExplosion4");
        }
        public void OnPreExplosion5()
        {
            this.mBlowfishBoss.SendMessage("OnPreExplosion5");
        }
        public void OnPreExplosion6()
        {
            this.mBlowfishBoss.SendMessage("OnPreExplosion6");
        }
    }

    public class ShamanBossAnimationBridge : BaseBossAnimationBridge
    {
        #region Fields
        /// <summary>
        /// Found in Awake after the base lookup; this bridge's messages go to it.
        /// </summary>
        private ShamanBoss mShamanBoss;
        #endregion

        protected override void Awake()
        {
            base.Awake();
            
            this.mShamanBoss = this.GetComponentInParent<ShamanBoss>();
        }

        public void OnEndMultiplying()
        {
            // Shaman events keep their names when forwarded.
            this.mShamanBoss.SendMessage("OnEndMultiplying");
        }

        public void OnEndDisappearing()
        {
            this.mShamanBoss.SendMessage("OnEndDisappearing");
        }

        public void OnStartConjuring()
        {
            this.mShamanBoss.SendMessage("OnStartConjuring");
        }

        public void OnConjurationEffect()
        {
            this.mShamanBoss.SendMessage("OnConjurationEffect");
        }

        public void OnEndConjuring()
        {
            this.mShamanBoss.SendMessage("OnEndConjuring");
        }

        public void OnFireProjectile()
        {
            // Firing one projectile, ending one and ending all are three distinct messages.
            this.mShamanBoss.SendMessage("OnFireProjectile");
        }

        public void OnEndFiringProjectile()
        {
            this.mShamanBoss.SendMessage("OnEndFiringProjectile");
        }

        public void OnEndFiringAllProjectiles()
        {
            this.mShamanBoss.SendMessage("OnEndFiringAllProjectiles");
        }

        public void OnIntroEnd()
        {
        }

        public void OnIntroBegin()
        {
            this.mShamanBoss.SendMessage("OnIntroBegin");
        }

        public void OnConjurationBegin()
        {
            this.mShamanBoss.SendMessage("OnConjurationBegin");
        }

        public void OnMoveStart()
        {
            this.mShamanBoss.SendMessage("OnMoveStart");
        }

        public void OnMoveEnd()
        {
            this.mShamanBoss.SendMessage("OnMoveEnd");
        }

        public void OnIdle()
        {
            this.mShamanBoss.SendMessage("OnIdle");
        }
        public void OnRanged1()
        {
            // The three numbered ranged events are sent one by one under their own names.
            this.mShamanBoss.SendMessage("OnRanged1");
        }
        public void OnRanged2()
        {
            this.mShamanBoss.SendMessage("OnRanged2");
        }
        public void OnRanged3()
        {
            this.mShamanBoss.SendMessage("OnRanged3");
        }
        public void OnMultiply()
        {
            this.mShamanBoss.SendMessage("OnMultiply");
        }

        public void OnDisapear()
        {
            // Sent with this spelling, which the ShamanBoss method has to match.
            this.mShamanBoss.SendMessage("OnDisapear");
        }

        public void OnDying()
        {
            this.mShamanBoss.SendMessage("OnDying");
        }
    }

    public class CydevexBossAnimationBridge : BaseBossAnimationBridge
    {
        #region Fields
        /// <summary>
        /// Typed CydevexBoss field, set in Awake after the base lookup.
        /// </summary>
        private CydevexBoss mCydevexBoss;
        #endregion

        protected override void Awake()
        {
            base.Awake();

            this.mCydevexBoss = this.GetComponentInParent<CydevexBoss>();
        }

        //Intro
        public void OnIntroActivateCentralTrapGroup()
        {
            // Intro, orb, trap, ping-pong and super-ray events, down to OnIntro01 and OnWingFlap,
            // are forwarded under their own names.
            this.mCydevexBoss.SendMessage("OnIntroActivateCentralTrapGroup");
        }

        public void OnIntroRoar()
        {
            this.mCydevexBoss.SendMessage("OnIntroRoar");
        }

        //ExplosiveOrbs Attack
        public void OnExplosiveOrbsConjuration()
        {
            this.mCydevexBoss.SendMessage("OnExplosiveOrbsConjuration");
        }

        public void OnExplosiveOrbsAttackEnd()
        {
            this.mCydevexBoss.SendMessage("OnExplosiveOrbsAttackEnd");
        }

        //Trap Management
        public void OnDeactivateTrapGroup()
        {
            // Trap group events carry no argument, so which group changes is decided on the boss
            // side.
            this.mCydevexBoss.SendMessage("OnDeactivateTrapGroup");
        }

        public void OnActivateTrapGroup()
        {
            this.mCydevexBoss.SendMessage("OnActivateTrapGroup");
        }

        public void OnTrapManagementEnd()
        {
            this.mCydevexBoss.SendMessage("OnTrapManagementEnd");
        }

        //Ping Pong Attack
        public void OnPingPongProjectileCast()
        {
            this.mCydevexBoss.SendMessage("OnPingPongProjectileCast");
        }

        public void OnPingPongAttackEnd()
        {
            this.mCydevexBoss.SendMessage("OnPingPongAttackEnd");
        }

        public void OnPingPongPing()
        {
            // Ping and the success, fail, fall, stunned and rise stages each get their own
            // message.
            this.mCydevexBoss.SendMessage("OnPingPongPing");
        }

        public void OnPingPongSuccessEnd()
        {
            this.mCydevexBoss.SendMessage("OnPingPongSuccessEnd");
        }

        public void OnPingPongFailStart()
        {
            this.mCydevexBoss.SendMessage("OnPingPongFailStart");
        }

        public void OnPingPongFallStart()
        {
            this.mCydevexBoss.SendMessage("OnPingPongFallStart");
        }

        public void OnPingPongStunnedStart()
        {
            this.mCydevexBoss.SendMessage("OnPingPongStunnedStart");
        }

        public void OnPingPongRiseStart()
        {
            this.mCydevexBoss.SendMessage("OnPingPongRiseStart");
        }

        public void OnPingPongRiseEnd()
        {
            this.mCydevexBoss.SendMessage("OnPingPongRiseEnd");
        }

        //Super Ray Attack
        public void OnSuperRayStartupEnd()
        {
            // Super-ray startup and recovery ends are forwarded as they are.
            this.mCydevexBoss.SendMessage("OnSuperRayStartupEnd");
        }

        public void OnSuperRayRecoveryEnd()
        {
            this.mCydevexBoss.SendMessage("OnSuperRayRecoveryEnd");
        }
        public void OnIntro01()
        {
            this.mCydevexBoss.SendMessage("OnIntro01");
        }

        public void OnWingFlap()
        {
            this.mCydevexBoss.SendMessage("OnWingFlap");
        }

        public void OnPongCast()
        {
            // From here to OnShotImpact each event is sent under a Sky-prefixed name, so the
            // CydevexBoss must define OnSkyPongCast and not OnPongCast.
            this.mCydevexBoss.SendMessage("OnSkyPongCast");
        }

        public void OnPongBallHit()
        {
            this.mCydevexBoss.SendMessage("OnSkyPongBallHit");
        }

        public void OnPongReflected()
        {
            this.mCydevexBoss.SendMessage("OnSkyPongReflected");
        }

        public void OnPongBossSuccess()
        {
            // The sent name is OnSkyPongDmgPlayerLaugh, not a prefixed form of this method's name,
            // so look for that string on the boss.
            this.mCydevexBoss.SendMessage("OnSkyPongDmgPlayerLaugh");
        }

        public void OnPongBossDmgTaken()
        {
            this.mCydevexBoss.SendMessage("OnSkyPongBossDmgTaken");
        }

        public void OnPongBossFall()
        {
            this.mCydevexBoss.SendMessage("OnSkyPongBossFall");
        }

        public void OnPongStunned()
        {
            this.mCydevexBoss.SendMessage("OnSkyPongStunned");
        }
        public void OnPongRise()
        {
            this.mCydevexBoss.SendMessage("OnSkyPongRise");
        }
        public void OnSpikeChange()
        {
            this.mCydevexBoss.SendMessage("OnSkySpikeChange");
        }
        public void OnRayCharge()
        {
            this.mCydevexBoss.SendMessage("OnSkyRayCharge");
        }
        public void OnRayFire()
        {
            this.mCydevexBoss.SendMessage("OnSkyRayFire");
        }
        public void OnIdle()
        {
            // Sends OnSkyIdle, whereas ShamanBossAnimationBridge.OnIdle sends OnIdle, so the two
            // bosses receive differently named idle messages.
            this.mCydevexBoss.SendMessage("OnSkyIdle");
        }
        public void OnShotCast()
        {
            this.mCydevexBoss.SendMessage("OnSkyShotCast");
        }
        public void OnShotFire()
        {
            this.mCydevexBoss.SendMessage("OnSkyShotFire");
        }
        public void OnShotImpact()
        {
            this.mCydevexBoss.SendMessage("OnSkyShotImpact");
        }
        public void OnDeathRiseStart()
        {
            // Sent unchanged, unlike the Sky-prefixed group above.
            this.mCydevexBoss.SendMessage("OnDeathRiseStart");
        }

    }

    /// <summary>
    /// A plain MonoBehaviour rather than a BaseBossAnimationBridge: it has no presentation events,
    /// does its own BlowfishBoss lookup, and sends every event under a Blw-prefixed name.
    /// </summary>
    public class SoundBlowfishBossAnimationBridge : MonoBehaviour
    {
        #region Fields
        private BlowfishBoss mBlowfishBoss;
        #endregion

        /// <summary>
        /// Private Awake, called by Unity by name; there is no base Awake to chain.
        /// </summary>
        void Awake()
        {
            this.mBlowfishBoss = this.GetComponentInParent<BlowfishBoss>();
        }

        public void OnIdle()
        {
            // Idle, dying and damage map to BlwIdle, BlwDying and BlwDamage.
            this.mBlowfishBoss.SendMessage("BlwIdle");
        }

        public void OnDying()
        {
            this.mBlowfishBoss.SendMessage("BlwDying");
        }

        public void OnDamage()
        {
            this.mBlowfishBoss.SendMessage("BlwDamage");
        }

        public void OnAtk01()
        {
            // Event names use Atk and message names use Attack: OnAtk01 sends BlwAttack01.
            this.mBlowfishBoss.SendMessage("BlwAttack01");
        }

        public void OnAtk02Pre()
        {
            // Atk02 has four stages, Pre, Charge, Jump and Strike, each sent as its own
            // BlwAttack02 message.
            this.mBlowfishBoss.SendMessage("BlwAttack02Pre");
        }

        public void OnAtk02Charge()
        {
            this.mBlowfishBoss.SendMessage("BlwAttack02Charge");
        }

        public void OnAtk02Jump()
        {
            this.mBlowfishBoss.SendMessage("BlwAttack02Jump");
        }

        public void OnAtk02Strike()
        {
            this.mBlowfishBoss.SendMessage("BlwAttack02Strike");
        }

        public void OnAtk03Charge()
        {
            // Atk03 stages map the same way to BlwAttack03Charge, Run and End.
            this.mBlowfishBoss.SendMessage("BlwAttack03Charge");
        }

        public void OnAtk03Run()
        {
            this.mBlowfishBoss.SendMessage("BlwAttack03Run");
        }

        public void OnAtk03End()
        {
            this.mBlowfishBoss.SendMessage("BlwAttack03End");
        }

        public void OnAtk05()
        {
            this.mBlowfishBoss.SendMessage("BlwAttack05");
        }

        public void OnIntro01()
        {
            // Intro events map to BlwIntro01 and BlwIntro02.
            this.mBlowfishBoss.SendMessage("BlwIntro01");
        }

        public void OnIntro02()
        {
            this.mBlowfishBoss.SendMessage("BlwIntro02");
        }

        public void OnWalk()
        {
            this.mBlowfishBoss.SendMessage("BlwWalk");
        }
    }
}
