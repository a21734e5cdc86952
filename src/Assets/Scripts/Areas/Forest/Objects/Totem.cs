/*
 * Runs a breakable totem that moves one step through _statesSprites per hit and breaks on the hit
 * after the last sprite is shown. Hits arrive from the SlashReceiver's collision event and from
 * direct collisions with layers 24 or 20. Collisions with a PropParticleEmitter also emit
 * particles at the first contact point. Breaking raises Destroyed, clears the Warner and plays the
 * Broken animation; TotemAnimationBridge reports that animation's end, which raises
 * DestroyedAnimationEnded.
 */
using peldador.Cydevex.Effects;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Weapons;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Objects
{
    [DisallowMultipleComponent, RequireComponent(typeof(Warner))]
    public class Totem : MonoBehaviour
    {
        private Animator mAnimator;
        private int mNumberOfHitsTook;
        private bool mIsDestroyed = false;
        private HitTintApply mHitTintApplier;

        private Warner mWarner;

        public delegate void TotemHandler(Totem totem);

        [SerializeField]
        private Sprite[] _statesSprites;

        [SerializeField]
        private SpriteRenderer _bodySpriteRenderer;

        public event TotemHandler Destroyed;
        public event TotemHandler DestroyedAnimationEnded;

        private void Awake()
        {
            SlashReceiver receiver = base.GetComponent<SlashReceiver>();
            receiver.ReceiveWithOnCollisionEnter += new SlashReceiver.OnCollisionEnterSlash(this.OnReceiveWithOnCollisionEnter);
            mAnimator = GetComponentInChildren<Animator>();
            mHitTintApplier = GetComponent<HitTintApply>();
            mWarner = GetComponent<Warner>();
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.GetComponent<PropParticleEmitter>() != null)
            {
                var firstContactPoint = collision.contacts.First();
                PropParticleEffectMaker.Emit(PropEffectType.Totem, firstContactPoint.point, firstContactPoint.normal);
            }

            if (collision.collider.gameObject.layer == 24 || collision.collider.gameObject.layer == 20)
            {
                TryHitTotem();
            }
        }

        private void OnReceiveWithOnCollisionEnter(Collision collision, int damage)
        {
            TryHitTotem();
        }

        private enum Animations
        {
            Damage,
            Broken
        }

        private void TryHitTotem()
        {
            // Once broken, further hits do nothing, not even the tint.
            if (!mIsDestroyed)
            {
                // With four sprites, hits one to three show sprites 1 to 3, and the fourth hit
                // breaks the totem. With a single sprite the first hit breaks it.
                if (mNumberOfHitsTook < _statesSprites.Length - 1)
                {
                    mNumberOfHitsTook++;

                    this.UpdateSprite();

                    // Starting at normalized time 0 restarts the damage animation even if it is
                    // already playing.
                    mAnimator.Play(Animations.Damage.ToString(), 0, 0);

                    SoundManager.PlayTotemHit(this.transform.position);
                }
                else
                {
                    mIsDestroyed = true;
                    mAnimator.Play(Animations.Broken.ToString());

                    if (Destroyed != null)
                    {
                        Destroyed(this);
                    }

                    mWarner.OnClearStateChanged(true);

                    SoundManager.PlayTotemDestroyed(this.transform.position);
                }

                // The tint is applied on damaging and breaking hits alike, and SlowDownManager
                // runs the restore callback.
                mHitTintApplier.Apply();
                SlowDownManager.Apply(() => mHitTintApplier.Restore());
            }
        }

        private void UpdateSprite()
        {
            _bodySpriteRenderer.sprite = _statesSprites[mNumberOfHitsTook];
        }

        /// <summary>
        /// Called by name through SendMessage from TotemAnimationBridge, so renaming it silently
        /// breaks DestroyedAnimationEnded.
        /// </summary>
        private void OnDestroyedAnimationEnded()
        {
            if (DestroyedAnimationEnded != null)
            {
                DestroyedAnimationEnded(this);
            }
        }
    }
}
