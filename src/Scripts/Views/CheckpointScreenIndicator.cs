/*
 * Shows a banner each time a checkpoint is activated. The banner drops in from the camera's top
 * edge, overshoots below its resting spot, settles back, waits, then fades its text and sprite to
 * transparent and hides itself. Awake takes the resting position from where the object sits in the
 * scene, subscribes to the area manager's CurrentAreaSet event and deactivates the object. Each
 * stage starts when the previous one ends, so the animation chain must finish in order.
 */
using System;
using UnityEngine;
using peldador.tk2d.Animations;
using peldador.Cydevex.AreaManagement;
using peldador.Utils;
using peldador.Utils.Animations;

namespace peldador.Cydevex.Views
{
	public class CheckpointScreenIndicator : MonoBehaviour
	{
		const float DISLOCATION_POSITION_TIME = 0.3f;
		const float END_POSITION_TIME = 0.4f;
		const float DISPLAY_BEFORE_FADEOUT_TIME = 1.5f;
		const float FADE_OUT_TIME = 0.4f;
		const float DISLOCATION_VALUE_Y = 30.0f;

		[SerializeField] tk2dBaseSprite _arabesco;
		[SerializeField] tk2dTextMesh _text;

		/// <summary>
		/// Kept so OnDestroy can stop a fade-out that is still waiting to start.
		/// </summary>
		SchedulePayload mFadeOutPayload;

		Vector3 mCameraOrtographicSize;
		Vector3 mInitialLocalPosition;
		Vector3 mFinalLocalPosition;
		GameobjectLocalPositionAnimation mPositionAnimation;
		Tk2dTextAlphaAnimation mTextAlphaAnimation;
		Tk2dSpriteAlphaAnimation mSpriteAlphaAnimation;
		/// <summary>
		/// Both end flags must be set before the object is hidden, so it only disappears once both
		/// fades have finished.
		/// </summary>
		bool mArabescoAlphaAnimationEnded;
		bool mTextAlphaAnimationEnded;

		void Awake() 
		{
			var camera = GetComponentInParent<Camera>();
			// Read before the object is moved, so the authored scene position becomes the landing
			// spot.
			mFinalLocalPosition = transform.localPosition;
			FindObjectOfType<AreaManager>().CurrentAreaSet += HandleCurrentAreaSet;
			// The event subscription stays active while the object is inactive, which lets
			// HandleCurrentAreaSet switch the object back on later.
			gameObject.SetActive(false);

			// The start height equals the camera's orthographic size, which is half the view
			// height, so the banner begins at the top edge of the view.
			mInitialLocalPosition = new Vector3(mFinalLocalPosition.x, camera.orthographicSize, mFinalLocalPosition.z);
			// Overshoot target, for example a resting y of 100 gives 70 before it returns to 100.
			var dislocatedPosition = new Vector3(mFinalLocalPosition.x, mFinalLocalPosition.y - DISLOCATION_VALUE_Y, mFinalLocalPosition.z);
			// The keyframes go first to the overshoot point (0.3) and then to the resting point
			// (0.4), starting from the top edge; Y is the coordinate named for animation.
			mPositionAnimation = new GameobjectLocalPositionAnimation(new [] { DISLOCATION_POSITION_TIME, END_POSITION_TIME }, new ValueType[] { dislocatedPosition, mFinalLocalPosition }, mInitialLocalPosition, false, Coordinate3D.Y);
			mPositionAnimation.AnimationEnded += OnPositionAnimationEnded;

			mTextAlphaAnimation = new Tk2dTextAlphaAnimation(new [] { FADE_OUT_TIME }, new ValueType[] { 0.0f }, 1.0f, false);
			mTextAlphaAnimation.AnimationEnded += OnTextAlphaAnimationEnded;

			mSpriteAlphaAnimation = new Tk2dSpriteAlphaAnimation(new [] { FADE_OUT_TIME }, new ValueType[] { 0.0f }, 1.0f, false);
			mSpriteAlphaAnimation.AnimationEnded += OnSpriteAlphaAnimationEnded;
		}

		void OnSpriteAlphaAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
		{
			// An animation stopped early, such as by StopAndRemoveAnimation in OnDestroy, does not
			// count as finished, so it neither marks completion nor hides the object.
			if (!e.StoppedAbruptly)
			{
				mArabescoAlphaAnimationEnded = true;
				EvaluateAlphaAnimationsEnd();
			}
		}

		void OnTextAlphaAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
		{
			if (!e.StoppedAbruptly)
			{
				mTextAlphaAnimationEnded = true;
				EvaluateAlphaAnimationsEnd();
			}
		}

		void EvaluateAlphaAnimationsEnd()
		{
			if (mArabescoAlphaAnimationEnded && mTextAlphaAnimationEnded)
			{
				gameObject.SetActive(false);
			}
		}

		void OnPositionAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
		{
			// The fade is only queued when the drop completed normally, so an interrupted drop
			// never leads to a fade.
			if (!e.StoppedAbruptly)
			{
				// Waits DISPLAY_BEFORE_FADEOUT_TIME before starting both alpha fades at once.
				mFadeOutPayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => 
				{
					CodeAnimationManager.Instance.ActivateAnimation(mTextAlphaAnimation, new object[] { _text });
					CodeAnimationManager.Instance.ActivateAnimation(mSpriteAlphaAnimation, new object[] { _arabesco });
				}, 1, DISPLAY_BEFORE_FADEOUT_TIME);
			}
		}

		void HandleCurrentAreaSet(object sender, AreaManager.CurrentAreaSetEventArgs e)
		{
			if (e.ActivatedCheckpoint)
			{
				gameObject.SetActive(true);
				// The alpha values are restored because a previous fade left both the text and the
				// sprite fully transparent.
				_text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1.0f);
				_arabesco.color = new Color(_arabesco.color.r, _arabesco.color.g, _arabesco.color.b, 1.0f);
				// The position is reset so the drop restarts from the top even if an earlier run
				// ended elsewhere.
				transform.localPosition = mInitialLocalPosition;
				CodeAnimationManager.Instance.ActivateAnimation(mPositionAnimation, new object[] { gameObject });
				SoundManager.PlayCheckpoint();
			}
		}

		void OnDestroy()
		{
			AreaManager.Instance.CurrentAreaSet -= HandleCurrentAreaSet;
			if(mFadeOutPayload != null)
				mFadeOutPayload.Stop();
			if (mPositionAnimation != null)
				CodeAnimationManager.Instance.StopAndRemoveAnimation(mPositionAnimation);
			if (mTextAlphaAnimation != null)
				CodeAnimationManager.Instance.StopAndRemoveAnimation(mTextAlphaAnimation);
			if (mSpriteAlphaAnimation != null)
				CodeAnimationManager.Instance.StopAndRemoveAnimation(mSpriteAlphaAnimation);
		}
	}
}
