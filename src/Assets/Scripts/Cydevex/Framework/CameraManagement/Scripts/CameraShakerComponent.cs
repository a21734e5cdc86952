/*
 * Shakes the camera by parenting it to a helper object and having the code animation manager move
 * that helper through random X/Z offsets and back to the start point. Shake builds the keyframes,
 * stops any running shake, then starts a new one. The AnimationEnded handler unparents the camera
 * and clears the current animation. Pause changes from the required PausableBehaviour pause or
 * resume the running shake, and OnDestroy stops it.
 */
using System;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Cydevex.CameraManagement {
	[RequireComponent(typeof(PausableBehaviour))]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(GameCamera))]
	public class CameraShaker : MonoBehaviour {
		private GameCamera mGameCamera;
		private GameobjectPositionAnimation mCurrentShakeAnimation;
		/// <summary>
		/// When true, Shake calls are ignored while the current shake is still running.
		/// </summary>
		private Boolean mDontStopCurrentAnimationUponAnotherPlay;
		/// <summary>
		/// Created once in Awake. The camera is parented to it during a shake, so the animation
		/// moves the helper rather than the camera itself.
		/// </summary>
		private GameObject mShakeHelpingObject;

		private void Awake() {
			this.mGameCamera = this.GetComponent<GameCamera>();
			this.mShakeHelpingObject = new GameObject("CameraShakerHelpingObject");
			peldador.Utils.Pause.PausableBehaviour pausableBehaviour = this.GetComponent<PausableBehaviour>();
			pausableBehaviour.PauseStateChanged += OnPauseStateChanged;
		}

		/// <summary>
		/// Runs when the shake finishes. Detaching keeps the camera's current world position, which
		/// the last keyframe has already set back to the start point.
		/// </summary>
		private void HandleShakeAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e) {
			mCurrentShakeAnimation.AnimationEnded -= HandleShakeAnimationEnded;
			this.gameObject.transform.SetParent(null);
			mCurrentShakeAnimation = null;
		}

		private void OnPauseStateChanged(PausableBehaviour pausableBehaviour) {
			if (mCurrentShakeAnimation != null) {
				if (pausableBehaviour.IsPaused) {
					CodeAnimationManager.Instance.PauseAnimation(mCurrentShakeAnimation);
				} else {
					CodeAnimationManager.Instance.ResumeAnimation(mCurrentShakeAnimation);
				}
			}
		}

		private void StopShakeAnimation() {
			if (mCurrentShakeAnimation != null) {
				CodeAnimationManager.Instance.StopAndRemoveAnimation(mCurrentShakeAnimation);
			}
		}

		private void OnDestroy() {
			this.StopShakeAnimation();
		}

		public void Stop() {
			StopShakeAnimation();
		}

		/// <summary>
		/// Ignored while a shake started with dontStopUponAnotherPlay is still running. Example:
		/// duration 1 with 3 additional frames gives 4 keyframes at 0.25, 0.5, 0.75 and 1.0. The
		/// first three get random offsets and the last restores the start position.
		/// </summary>
		public void Shake(float minimumValue, float maximumValue, float duration, int numberOfAdditionalFrames, Boolean dontStopUponAnotherPlay = false) {
			if (this.mCurrentShakeAnimation == null || !mDontStopCurrentAnimationUponAnotherPlay) {
				this.mDontStopCurrentAnimationUponAnotherPlay = dontStopUponAnotherPlay;

				Single[] timeline = new Single[numberOfAdditionalFrames + 1];
				ValueType[] valuesInTimeline = new ValueType[timeline.Length];
				Single totalTimePerFrame = duration / timeline.Length;
				for (int i = 0; i < numberOfAdditionalFrames; i++) {
					timeline[i] = totalTimePerFrame * (i + 1);
					// A random sign times a random magnitude, so each offset lies between
					// -maximumValue and maximumValue. Y is never changed.
					Single randomX = UnityEngine.Random.Range(-1f, 1f) * UnityEngine.Random.Range(minimumValue, maximumValue);
					Single randomZ = UnityEngine.Random.Range(-1f, 1f) * UnityEngine.Random.Range(minimumValue, maximumValue);
					valuesInTimeline[i] = new Vector3(this.transform.position.x + randomX, this.transform.position.y, this.transform.position.z + randomZ);
				}
				// The final keyframe puts the camera back where it started.
				timeline[numberOfAdditionalFrames] = duration;
				valuesInTimeline[numberOfAdditionalFrames] = this.transform.position;

				this.Stop();
				this.mCurrentShakeAnimation = new GameobjectPositionAnimation(timeline, valuesInTimeline, this.transform.position, false);
				this.mCurrentShakeAnimation.AnimationEnded += this.HandleShakeAnimationEnded;

				// Placing the helper on the camera before parenting leaves the camera at a zero
				// local offset, so the world-space keyframes apply to the helper unchanged.
				this.mShakeHelpingObject.transform.position = this.gameObject.transform.position;
				this.gameObject.transform.SetParent(this.mShakeHelpingObject.transform);
				CodeAnimationManager.Instance.ActivateAnimation(this.mCurrentShakeAnimation, new GameObject[] { this.mShakeHelpingObject });
			}
		}
	}
}
