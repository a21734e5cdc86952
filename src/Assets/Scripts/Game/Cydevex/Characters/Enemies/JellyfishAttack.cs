/*
 * Drives the jellyfish's separate attack: a child trigger collider poisons the main character on
 * contact, an animation event starts the attack animation, and being hit blocks further attacks
 * for a while. JellyfishEnemy supplies the poison duration and forwards both the summon event and
 * hits here.
 */
using peldador.Cydevex.Characters.Enemies;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Characters.Enemies
{
    public class JellyfishAttack : MonoBehaviour
    {
        #region Runtime Variables
        private Animator mAnimator;
        private float mPoisonDuration;
        private bool mForbiddenToPlayAttack;
        private Utils.SchedulePayload mCurrentPayload;
        #endregion

        #region Unity Events

        private void Awake()
        {
            mAnimator = GetComponent<Animator>();
            // The true argument also searches inactive children; the first broadcaster found is
            // the one used.
            GetComponentInChildren<ColliderBroadcaster>(true).TriggerEnter += HandleTriggerEnter;
        }
        #endregion

        #region Methods

        public void ConfigPoisonDuration(float value)
        {
            // Holds 0 until JellyfishEnemy sets it during its awake step.
            mPoisonDuration = value;
        }
        private void HandleTriggerEnter(Collider collider)
        {
            // Only colliders whose ColliderContainer is owned by the main character count; the
            // poison goes through the main character's static instance.
            var lContainer = collider.GetComponent<ColliderContainer>();
            
            if (lContainer != null && lContainer.Owner is MainCharacter)
            {
                MainCharacter.Instance.ApplyTemporaryPoisonEffect(mPoisonDuration, 
                    SingleChannelForceComponent.R, null);    
            }
        }
        public void OnSummonAttack()
        {
            if (!mForbiddenToPlayAttack)
            {
                mAnimator.Play("SeparateAttack");
            }
        }
        public void OnJellyfishHit()
        {
            mAnimator.Play("Default");
            mForbiddenToPlayAttack = true;
            // Each hit stops the previous pending unblock, so repeated hits restart the wait
            // instead of the first one lifting the block early.
            if (mCurrentPayload != null)
            {
                mCurrentPayload.Stop();
            }
            mCurrentPayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                mForbiddenToPlayAttack = false;
                mCurrentPayload = null;
            }, 1, 1);
        }
        #endregion
    }
}
