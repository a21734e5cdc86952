/*
 * Plays the spike trap's rise and retreat as chains of sprite color animations.
 * SetSpikesActivation starts the first stage of a chain. Each stage's AnimationEnded event goes to
 * HandleCodeAnimationEnded, which identifies the finished animation by reference and starts the
 * next stage at the speed stored in mSpeed. IsSpiked and the spike sprite's alpha change only when
 * the spike glow's fade-in-and-hold stage ends, so the trap is not spiked while a chain ramps up.
 * InternalAwake must attach the shared handler before any chain starts, and OnDestroy detaches it
 * and removes every animation from the manager.
 */
using UnityEngine;

using System;
using peldador.Utils;

using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Sorting;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Objects;
using peldador.Utils.Pause;
using peldador.Utils.Animations;

namespace peldador.Cydevex.Traps {
	public class CydevexSpikedTrap : SpikedTrap {


		/// <summary>
		/// Transparent white: tweening between this and Color.white changes only alpha, so the
		/// glows fade without any tint.
		/// </summary>
		private static readonly Color FADED_OUT_WHITE = new Color(1, 1, 1, 0);

		/// <summary>
		/// Activation reaches IsSpiked at FADE_TIME + FADE_TIME + KEEP_GLOW_TIME = 2.5 after the
		/// call, while deactivation uses the FAST values and drops at FAST_FADE_TIME +
		/// FAST_FADE_TIME + FAST_KEEP_GLOW_TIME = 1.25.
		/// </summary>
		private const float FADE_TIME = 1;
		private const float FAST_FADE_TIME = 0.5f;
		private const float FASTER_FADE_TIME = 0.25f;
		private const float KEEP_GLOW_TIME = 0.5f;
		private const float FAST_KEEP_GLOW_TIME = 0.25f;

		[SerializeField]
		private GameObject _baseGlowObj;

		[SerializeField]
		private GameObject _spikeGlowObj;

		[SerializeField]
		private GameObject _spikeObj;

		/// <summary>
		/// Cached in InternalAwake from the three serialized objects, each of which must carry a
		/// SpriteRenderer.
		/// </summary>
		private SpriteRenderer mBaseGlowRenderer;
		private SpriteRenderer mSpikeGlowRenderer;
		private SpriteRenderer mSpikeRenderer;

		/// <summary>
		/// Speed used by every stage of a chain. SetSpikesActivation sets it and the handler reuses
		/// it, so a call made mid-chain also changes the speed of the remaining stages.
		/// </summary>
		private float mSpeed = 1;

		/// <summary>
		/// Activation stage 1: the base glow fades in over FADE_TIME.
		/// </summary>
		private SpriteColorAnimation mActivateBaseGlowFadeInAnim = new SpriteColorAnimation(new float[] {0, FADE_TIME}, 
			new ValueType[] {FADED_OUT_WHITE, 						Color.white}, 			FADED_OUT_WHITE);

		/// <summary>
		/// Activation stage 2: the spike glow fades in and then holds white for KEEP_GLOW_TIME; its
		/// end raises the spikes.
		/// </summary>
		private SpriteColorAnimation mActivateSpikeGlowFadeInAnim = new SpriteColorAnimation(new float[] {0, FADE_TIME, FADE_TIME + KEEP_GLOW_TIME}, 
			new ValueType[] {FADED_OUT_WHITE, 						Color.white, 			Color.white}, 			FADED_OUT_WHITE);

		/// <summary>
		/// Activation stage 3: the spike glow fades out, and its end starts the short base glow
		/// fade-out, which ends the chain.
		/// </summary>
		private SpriteColorAnimation mActivateSpikeGlowFadeOutAnim = new SpriteColorAnimation(new float[] {0, FADE_TIME}, 
			new ValueType[] {Color.white, 							FADED_OUT_WHITE},		Color.white);

		private SpriteColorAnimation mActivateBaseGlowFadeOutAnim = new SpriteColorAnimation(new float[] {0, FAST_FADE_TIME}, 
			new ValueType[] {Color.white, 							FADED_OUT_WHITE},		Color.white);

		/// <summary>
		/// Deactivation stages 1 and 2 mirror activation with the FAST timings.
		/// </summary>
		private SpriteColorAnimation mDeactivateBaseGlowFadeInAnim = new SpriteColorAnimation(new float[] {0, FAST_FADE_TIME}, 
			new ValueType[] {FADED_OUT_WHITE, 						Color.white}, 			FADED_OUT_WHITE);

		private SpriteColorAnimation mDeactivateSpikeGlowFadeInAnim = new SpriteColorAnimation(new float[] {0, FAST_FADE_TIME, FAST_FADE_TIME + FAST_KEEP_GLOW_TIME}, 
			new ValueType[] {FADED_OUT_WHITE, 						Color.white, 			Color.white}, 			FADED_OUT_WHITE);

		/// <summary>
		/// The last two deactivation stages run together: the spike glow fades out while the base
		/// glow stays white until FASTER_FADE_TIME and then fades, reaching transparent at 0.25 +
		/// 0.5 = 0.75.
		/// </summary>
		private SpriteColorAnimation mDeactivateSpikeGlowFadeOutAnim = new SpriteColorAnimation(new float[] {0, FAST_FADE_TIME}, 
			new ValueType[] {Color.white, 							FADED_OUT_WHITE},		Color.white);

		private SpriteColorAnimation mDeactivateBaseGlowFadeOutAnim = new SpriteColorAnimation(new float[] {0, FASTER_FADE_TIME, FASTER_FADE_TIME + KEEP_GLOW_TIME}, 
			new ValueType[] {Color.white, 							Color.white,				FADED_OUT_WHITE},		Color.white);

		protected override Snapshot InternalAwake() {
			this.mBaseGlowRenderer = this._baseGlowObj.GetComponent<SpriteRenderer>();
			this.mSpikeGlowRenderer = this._spikeGlowObj.GetComponent<SpriteRenderer>();
			this.mSpikeRenderer = this._spikeObj.GetComponent<SpriteRenderer>();

			// One handler serves all eight animations and tells them apart by reference.
			this.mActivateBaseGlowFadeInAnim.AnimationEnded += this.HandleCodeAnimationEnded;
			this.mActivateSpikeGlowFadeInAnim.AnimationEnded += this.HandleCodeAnimationEnded;
			this.mActivateBaseGlowFadeOutAnim.AnimationEnded += this.HandleCodeAnimationEnded;
			this.mActivateSpikeGlowFadeOutAnim.AnimationEnded += this.HandleCodeAnimationEnded;
			this.mDeactivateBaseGlowFadeInAnim.AnimationEnded += this.HandleCodeAnimationEnded;
			this.mDeactivateSpikeGlowFadeInAnim.AnimationEnded += this.HandleCodeAnimationEnded;
			this.mDeactivateBaseGlowFadeOutAnim.AnimationEnded += this.HandleCodeAnimationEnded;
			this.mDeactivateSpikeGlowFadeOutAnim.AnimationEnded += this.HandleCodeAnimationEnded;

			return base.InternalAwake();
		}

		private void OnDestroy() {
			this.mActivateBaseGlowFadeInAnim.AnimationEnded -= this.HandleCodeAnimationEnded;
			this.mActivateSpikeGlowFadeInAnim.AnimationEnded -= this.HandleCodeAnimationEnded;
			this.mActivateBaseGlowFadeOutAnim.AnimationEnded -= this.HandleCodeAnimationEnded;
			this.mActivateSpikeGlowFadeOutAnim.AnimationEnded -= this.HandleCodeAnimationEnded;
			this.mDeactivateBaseGlowFadeInAnim.AnimationEnded -= this.HandleCodeAnimationEnded;
			this.mDeactivateSpikeGlowFadeInAnim.AnimationEnded -= this.HandleCodeAnimationEnded;
			this.mDeactivateBaseGlowFadeOutAnim.AnimationEnded -= this.HandleCodeAnimationEnded;
			this.mDeactivateSpikeGlowFadeOutAnim.AnimationEnded -= this.HandleCodeAnimationEnded;

			// Removes the animations from the manager as well, so no stage keeps running after the
			// trap is destroyed.
			CodeAnimationManager.Instance.StopAndRemoveAnimation(this.mActivateBaseGlowFadeInAnim);
			CodeAnimationManager.Instance.StopAndRemoveAnimation(this.mActivateSpikeGlowFadeInAnim);
			CodeAnimationManager.Instance.StopAndRemoveAnimation(this.mActivateBaseGlowFadeOutAnim);
			CodeAnimationManager.Instance.StopAndRemoveAnimation(this.mActivateSpikeGlowFadeOutAnim);
			CodeAnimationManager.Instance.StopAndRemoveAnimation(this.mDeactivateBaseGlowFadeInAnim);
			CodeAnimationManager.Instance.StopAndRemoveAnimation(this.mDeactivateSpikeGlowFadeInAnim);
			CodeAnimationManager.Instance.StopAndRemoveAnimation(this.mDeactivateBaseGlowFadeOutAnim);
			CodeAnimationManager.Instance.StopAndRemoveAnimation(this.mDeactivateSpikeGlowFadeOutAnim);
		}

		/// <summary>
		/// The final fade-out of each chain has no branch here, so its end simply finishes the
		/// chain.
		/// </summary>
		private void HandleCodeAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e) {
			if (e.Animation == this.mActivateBaseGlowFadeInAnim) {
				CodeAnimationManager.Instance.ActivateAnimation(this.mActivateSpikeGlowFadeInAnim, new object[] {this.mSpikeGlowRenderer}, animationSpeed: this.mSpeed);
			} else if (e.Animation == this.mActivateSpikeGlowFadeInAnim) {
				CodeAnimationManager.Instance.ActivateAnimation(this.mActivateSpikeGlowFadeOutAnim, new object[] {this.mSpikeGlowRenderer}, animationSpeed: this.mSpeed);
				
				// The spikes become fully opaque at once, at the glow's peak, together with the
				// IsSpiked change.
				this.mSpikeRenderer.color = Color.white;
				
				this.IsSpiked = true;
			} else if (e.Animation == this.mActivateSpikeGlowFadeOutAnim) {
				CodeAnimationManager.Instance.ActivateAnimation(this.mActivateBaseGlowFadeOutAnim, new object[] {this.mBaseGlowRenderer}, animationSpeed: this.mSpeed);
			} else if (e.Animation == this.mDeactivateBaseGlowFadeInAnim) {
				CodeAnimationManager.Instance.ActivateAnimation(this.mDeactivateSpikeGlowFadeInAnim, new object[] {this.mSpikeGlowRenderer}, animationSpeed: this.mSpeed);
			} else if (e.Animation == this.mDeactivateSpikeGlowFadeInAnim) {
				CodeAnimationManager.Instance.ActivateAnimation(this.mDeactivateSpikeGlowFadeOutAnim, new object[] {this.mSpikeGlowRenderer}, animationSpeed: this.mSpeed);
				// Both fade-outs start together, unlike activation, where the base glow waits for
				// the spike glow.
				CodeAnimationManager.Instance.ActivateAnimation(this.mDeactivateBaseGlowFadeOutAnim, new object[] {this.mBaseGlowRenderer}, animationSpeed: this.mSpeed);
				
				this.mSpikeRenderer.color = FADED_OUT_WHITE;
				
				this.IsSpiked = false;
			}
		}
		
		protected override void InternalUpdate() {}

		protected override void OnActivate() {}

		protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour) {}

		protected override void OnSleep() {}
		
		/// <summary>
		/// The base-class entry point stays empty; callers use the overload below, which also takes
		/// a speed.
		/// </summary>
		protected override void SetSpikesActivation(bool value) {}

		public void SetSpikesActivation(bool value, float speed = 1f) {
			this.mSpeed = speed;

			// A chain starts only if it changes the state. IsSpiked is read as it is now, and it
			// flips only at the spike glow's peak, so this check sees the state from before any
			// chain that is still ramping up.
			if (value && !this.IsSpiked) {
				CodeAnimationManager.Instance.ActivateAnimation(this.mActivateBaseGlowFadeInAnim, new object[] {this.mBaseGlowRenderer}, animationSpeed: this.mSpeed);
			} else if (!value && this.IsSpiked) {
				CodeAnimationManager.Instance.ActivateAnimation(this.mDeactivateBaseGlowFadeInAnim, new object[] {this.mBaseGlowRenderer}, animationSpeed: this.mSpeed);
			}
		}
	}
}
