/*
 * Drives a small companion fish that trails ToFollowGameObj and can be sent to a highlightable
 * object. With no highlightable, it eases toward the follow target plus a random offset that is
 * picked again every few seconds. While any SecretAreaTrigger is registered, the fish switches to
 * wider offsets, faster re-picks, the moving animation and a chest balloon.
 * OnActivatedHighlitghtable makes the fish fly to the object's offset point, where it plays the
 * hey-listen animation and shows a balloon. It listens for the object's events until its
 * completion event clears that state and RefreshFishAndBalloonState restores idle or alert mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using peldador.Cydevex.Traps;
using peldador.Cydevex.Sorting;
using peldador.Utils.Pause;
using Random = UnityEngine.Random;

namespace peldador.Cydevex
{
	public class TinyFlyingFish : MonoBehaviour
	{
		static readonly Vector3 MIN_OFFSET = new Vector3 (-100, 0, 0);
		static readonly Vector3 MAX_OFFSET = new Vector3 (100, 100, 0);
		/// <summary>
		/// Alert offsets reach toward negative z, from -20 down to -250, while normal offsets
		/// always have zero z.
		/// </summary>
		static readonly Vector3 MIN_OFFSET_ALERT_MODE = new Vector3 (-80, -40, -20);
		static readonly Vector3 MAX_OFFSET_ALERT_MODE = new Vector3 (80, 60, -250);
		static readonly Vector3 FIXED_OFFSET = new Vector3 (0, 175, 0);

		const string HEY_LISTEN_ANIM = "HeyListen";
		const string IDLE_ANIM = "Idle";
		const string CRAZED_ANIM = "Moving";

		const float FOLLOW_HIGHLIGHT_COMPLETELY_STOPPED_SMOOTH_TIME = 0.05f;
		const float FOLLOW_HIGHLIGHT_SMOOTH_TIME = 0.5f;
		const float FOLLOW_PLAYER_CRAZED_SMOOTH_TIME = 0.5f;
		const float FOLLOW_PLAYER_SMOOTH_TIME = 0.8f;

		const float MIN_RESHUFFLE_TIME = 2f;
		const float MAX_RESHUFFLE_TIME = 5f;
		const float MIN_CRAZED_RESHUFFLE_TIME = 0.5f;
		const float MAX_CRAZED_RESHUFFLE_TIME = 1f;

		/// <summary>
		/// These limits are squared because they are compared with SqrMagnitude, so the real
		/// distances are 20 and 10 units.
		/// </summary>
		const float HIGHLIGHTABLE_DISTANCE_TO_HEY_LISTEN = 20 * 20;
		const float HIGHLIGHTABLE_DISTANCE_TO_COMPLETELY_STOP = 10 * 10;

		public enum eBalloonIconTypes {
			Alert,
			Sword,
			Hook,
			Chest,
			BoxPush
		}
		/// <summary>
		/// The sign of x mirrors the sprite: a negative x is used when the fish is left of its
		/// target, so it faces right.
		/// </summary>
		static readonly Vector3 TO_LEFT_SCALE = new Vector3 (1, 1.4142f, 1);
		static readonly Vector3 TO_RIGHT_SCALE = new Vector3 (-1, 1.4142f, 1);

		[HideInInspector]
		public GameObject ToFollowGameObj;

		[SerializeField]
		Animator _fishAnimator;
		[SerializeField]
		GameObject _balloonObj;
		[SerializeField]
		GameObject _balloonIconObj;
		[SerializeField]
		Sprite _balloonAlertSprite;
		[SerializeField]
		Sprite _balloonSwordSprite;
		[SerializeField]
		Sprite _balloonHookSprite;
		[SerializeField]
		Sprite _balloonChestSprite;
		[SerializeField]
		Sprite _balloonBoxPushSprite;

		Vector3 mCurrentOffset = Vector3.zero;

		/// <summary>
		/// Starts at zero, so the first followed frame triggers a reshuffle at once and sets a real
		/// offset and interval.
		/// </summary>
		float mCurrentReshufleTargetTime;
		float mElapsed;

		AbstractTinyFishHighlightable mHighlightable;
		bool mIsStoppedOverHighlightable;
		bool mIsCompletelyStoppedOverHighlightable;

		/// <summary>
		/// A single SmoothDamp velocity serves both follow modes, so motion carries over when the
		/// target changes.
		/// </summary>
		Vector3 mVelocity;

		Dictionary<eBalloonIconTypes, Sprite> BalloonSpritesDic = new Dictionary<eBalloonIconTypes, Sprite> ();
		SpriteRenderer mBalloonIconRenderer;
		eBalloonIconTypes mCurrentBalloonType;

		/// <summary>
		/// A non-empty list means the fish is in alert mode; it is used as a set, since duplicates
		/// are skipped on add.
		/// </summary>
		List<SecretAreaTrigger> mCurrentSecretAreaCollisionState = new List<SecretAreaTrigger> ();

		PausableBehaviour mPausableBehaviour;

		List<ActivatableLateFixedSorter> mActivatableLateSorters;

		void Awake ()
		{
			_balloonObj.SetActive (false);

			BalloonSpritesDic [eBalloonIconTypes.Alert] = _balloonAlertSprite;
			BalloonSpritesDic [eBalloonIconTypes.Sword] = _balloonSwordSprite;
			BalloonSpritesDic [eBalloonIconTypes.Hook] = _balloonHookSprite;
			BalloonSpritesDic [eBalloonIconTypes.Chest] = _balloonChestSprite;
			BalloonSpritesDic [eBalloonIconTypes.BoxPush] = _balloonBoxPushSprite;
			mBalloonIconRenderer = _balloonIconObj.GetComponent<SpriteRenderer> ();

			// The pause component is added at run time, and Update reads its IsPaused flag.
			mPausableBehaviour = gameObject.AddComponent <PausableBehaviour> ();

			mActivatableLateSorters = new List<ActivatableLateFixedSorter> (GetComponentsInChildren <ActivatableLateFixedSorter> (true));
		}

		void Update ()
		{
			// Nothing moves and mElapsed does not advance while paused.
			if (!mPausableBehaviour.IsPaused)
			{
				if (mHighlightable != null)
				{
					Vector3 followHighlightablePosition = mHighlightable.transform.position + mHighlightable.FishPositioningOffset;
					transform.position =
						Vector3.SmoothDamp (transform.position, mHighlightable.transform.position + mHighlightable.FishPositioningOffset, ref mVelocity, mIsCompletelyStoppedOverHighlightable ? FOLLOW_HIGHLIGHT_COMPLETELY_STOPPED_SMOOTH_TIME : FOLLOW_HIGHLIGHT_SMOOTH_TIME);

					// Facing compares against ToFollowGameObj rather than the highlightable, so
					// ToFollowGameObj has to be set in this branch too.
					transform.localScale = transform.position.x < ToFollowGameObj.transform.position.x ? TO_RIGHT_SCALE : TO_LEFT_SCALE;

					if (!mIsStoppedOverHighlightable)
					{
						// Fires once per highlightable, within 20 units of its point: it starts
						// the sound loop, plays hey-listen, notifies the object and shows the
						// balloon.
						if (Vector3.SqrMagnitude (followHighlightablePosition - transform.position) < HIGHLIGHTABLE_DISTANCE_TO_HEY_LISTEN)
						{
							SoundManager.PlayPetLoop (1f);
							mIsStoppedOverHighlightable = true;
							_fishAnimator.Play (HEY_LISTEN_ANIM);
							mHighlightable.OnTinyFishActivatedHeyListen ();

							_balloonObj.SetActive (true);
						}
					}
					else if (!mIsCompletelyStoppedOverHighlightable && Vector3.SqrMagnitude (followHighlightablePosition - transform.position) < HIGHLIGHTABLE_DISTANCE_TO_COMPLETELY_STOP)
					{
						// Within 10 units after hey-listen, the smooth time drops to 0.05 so the
						// fish settles tightly.
						mIsCompletelyStoppedOverHighlightable = true;
					}
				}
				else if (ToFollowGameObj != null)
				{
					mElapsed += Time.deltaTime;
					if (mElapsed >= mCurrentReshufleTargetTime)
					{
						// Keeping the overshoot holds the timing steady; with a target of 3 and
						// 3.2 elapsed, 0.2 carries into the next interval.
						mElapsed -= mCurrentReshufleTargetTime;
						ReshuffleOffsetAndTime ();
					}

					Vector3 targetPosition = GetToFollowTargetPosition ();
					transform.position =
						Vector3.SmoothDamp (transform.position, targetPosition, ref mVelocity, mCurrentSecretAreaCollisionState.Count > 0 ? FOLLOW_PLAYER_CRAZED_SMOOTH_TIME : FOLLOW_PLAYER_SMOOTH_TIME);

					FixFacing (targetPosition);
				}
			}
		}

		/// <summary>
		/// The follow point is the target position, raised by FIXED_OFFSET's 175 in y, plus the
		/// current random offset.
		/// </summary>
		Vector3 GetToFollowTargetPosition ()
		{
			return ToFollowGameObj.transform.position + FIXED_OFFSET + mCurrentOffset;
		}

		void FixFacing (Vector3 targetPosition)
		{
			transform.localScale = transform.position.x < targetPosition.x ? TO_RIGHT_SCALE : TO_LEFT_SCALE;
		}

		void ReshuffleOffsetAndTime ()
		{
			// Each axis is drawn separately, and the alert or normal range depends on whether any
			// secret area trigger is registered at that moment.
			mCurrentOffset = 
			new Vector3 (
				mCurrentSecretAreaCollisionState.Count > 0 ? Random.Range (MIN_OFFSET_ALERT_MODE.x, MAX_OFFSET_ALERT_MODE.x) : Random.Range (MIN_OFFSET.x, MAX_OFFSET.x),
				mCurrentSecretAreaCollisionState.Count > 0 ? Random.Range (MIN_OFFSET_ALERT_MODE.y, MAX_OFFSET_ALERT_MODE.y) : Random.Range (MIN_OFFSET.y, MAX_OFFSET.y),
				mCurrentSecretAreaCollisionState.Count > 0 ? Random.Range (MIN_OFFSET_ALERT_MODE.z, MAX_OFFSET_ALERT_MODE.z) : Random.Range (MIN_OFFSET.z, MAX_OFFSET.z)
			);

			mCurrentReshufleTargetTime = mCurrentSecretAreaCollisionState.Count > 0 ? Random.Range (MIN_CRAZED_RESHUFFLE_TIME, MAX_CRAZED_RESHUFFLE_TIME) : Random.Range (MIN_RESHUFFLE_TIME, MAX_RESHUFFLE_TIME);
		}

		/// <summary>
		/// The balloon icon comes from the object's BalloonIconType, and the ping-pong orb also
		/// turns on every child ActivatableLateFixedSorter.
		/// </summary>
		public void OnActivatedHighlitghtable (AbstractTinyFishHighlightable highlightable)
		{
			SoundManager.PlayPetFound ();
			SoundManager.StopPetLoop ();

			mHighlightable = highlightable;

			mBalloonIconRenderer.sprite = BalloonSpritesDic [mHighlightable.BalloonIconType];

    		mHighlightable.HighlightableObjectiveCompleted += HandleHighlightableObjectiveCompleted;
			mHighlightable.IconChanged += HandleHighlightableIconChanged;

			if (mHighlightable is TinyFishHighlightable_PingPongOrb)
			{
				mActivatableLateSorters.ForEach (sorter => { sorter.Active = true; });
			}
		}

		void HandleHighlightableIconChanged (object sender, EventArgs e)
		{
			mBalloonIconRenderer.sprite = BalloonSpritesDic [mHighlightable.BalloonIconType];
		}

		/// <summary>
		/// Needs an active highlightable, since it reads mHighlightable without a null check.
		/// </summary>
		public void OnRefreshHighlightableIcon ()
		{
			mBalloonIconRenderer.sprite = BalloonSpritesDic [mHighlightable.BalloonIconType];
		}

		void HandleHighlightableObjectiveCompleted (object sender, EventArgs e)
		{
			// Completion events from any object other than the current one are ignored.
			if (mHighlightable == sender as AbstractTinyFishHighlightable)
			{
				if (mHighlightable is TinyFishHighlightable_PingPongOrb)
				{
					mActivatableLateSorters.ForEach (sorter => { sorter.Active = false; });
				}

				SoundManager.PlayPetCompleted ();

				mHighlightable.HighlightableObjectiveCompleted -= HandleHighlightableObjectiveCompleted;
				mHighlightable.IconChanged -= HandleHighlightableIconChanged;
				mHighlightable = null;
				// Both flags are reset so the next highlightable goes through the hey-listen
				// approach again.
				mIsStoppedOverHighlightable = mIsCompletelyStoppedOverHighlightable = false;

				_fishAnimator.Play (IDLE_ANIM);

				_balloonObj.SetActive (false);

				// After the highlightable is cleared, this restores alert or idle mode from the
				// current trigger list.
				RefreshFishAndBalloonState ();
			}
		}

		/// <summary>
		/// Jumps straight to the follow point without smoothing; mVelocity is left as it is.
		/// </summary>
		public void TeleportToToFollowPosition ()
		{
			Vector3 targetPosition = GetToFollowTargetPosition ();
			transform.position = targetPosition;
			FixFacing (targetPosition);
		}

		/// <summary>
		/// The state is refreshed even when the trigger was already present.
		/// </summary>
		public void AddSecretAreaTrigger (SecretAreaTrigger trigger)
		{
			if (!mCurrentSecretAreaCollisionState.Contains (trigger))
			{
				mCurrentSecretAreaCollisionState.Add (trigger);
			}
			RefreshFishAndBalloonState ();
		}

		public void RemoveSecretAreaTrigger (SecretAreaTrigger trigger)
		{
			if (mCurrentSecretAreaCollisionState.Contains (trigger))
			{
				mCurrentSecretAreaCollisionState.Remove (trigger);
			}
			RefreshFishAndBalloonState ();
		}

		void RefreshFishAndBalloonState ()
		{
			// Does nothing while a highlightable is active, so the highlight balloon and animation
			// are not overridden.
			if (mHighlightable == null)
			{
				if (mCurrentSecretAreaCollisionState.Count > 0)
				{
					_fishAnimator.Play (CRAZED_ANIM);
					mBalloonIconRenderer.sprite = BalloonSpritesDic [eBalloonIconTypes.Chest];
					_balloonObj.SetActive (true);
					SoundManager.PlayPetLoop (1f);
				}
				else
				{
					_fishAnimator.Play (IDLE_ANIM);
					_balloonObj.SetActive (false);
					SoundManager.StopPetLoop ();
				}
			}
		}
	}

	public static class TrailRendererExtensions
	{
		/// <summary>
		/// Reparents the trail to parent at its local origin and clears it, so no streak is drawn
		/// from the old position.
		/// </summary>
		public static void PlayInChildren (this TrailRenderer trailRenderer, Transform parent)
		{
			trailRenderer.transform.parent = parent;
			trailRenderer.transform.localPosition = Vector3.zero;
			trailRenderer.Clear ();
		}
	}
}
