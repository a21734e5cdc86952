/*
 * Animates the rod part that throws and reels in the hook, moving and rotating it around its owner
 * along an ellipse. Cast puts the part 120° to one side of the aim and sweeps it back to the aim
 * over 0.15 s in Casting mode, enabling its physics collider for the last part of the sweep. When
 * the sweep ends, the part enters Waiting and runs the completion callback. CanPull picks the
 * angle for the pull sweep by placing the part at candidate angles and testing the ground, the
 * area bounds and any overlapping colliders, then restores the angle. Pull then sweeps in
 * Returning mode, returns to Waiting and calls its callback.
 */
using UnityEngine;
using peldador.Cydevex.Collisions;
using peldador.Cydevex.HookPullable;
using peldador.Cydevex.Inventory.Skins.FishingRod;
using peldador.Cydevex.Particles;
using peldador.Utils;
using peldador.Utils.Pause;
using peldador.Cydevex.AreaManagement;

namespace peldador.Cydevex.Weapons
{
	/// <summary>
	/// Rod part responsable of throwing and pulling back the fishing hook while also checking if the hooked element can be pulled into the scene
	/// </summary>
	[RequireComponent(typeof(PausableBehaviour))]
	public class FishingRodCaster : FishingRodPart
	{
		#region Constants
		/// <summary>
		/// Arc swept during the cast; the sweep starts this far from the aim angle.
		/// </summary>
		private const float TRAVEL_ANGLE_IN_RADIANS = 120f * Mathf.Deg2Rad;
		/// <summary>
		/// Default offset of the pull angle from the aim, on the same side the cast came from.
		/// </summary>
		private const float PULL_ANGLE_IN_RADIANS = 100f * Mathf.Deg2Rad;
		/// <summary>
		/// Fraction of the cast time after which the collider is live: 0.65 × 0.15 s, so from about
		/// 0.0975 s on.
		/// </summary>
		private const float CAST_TEST_ACTIVATED_MINIMUM_NORMALIZED_VALUE = 0.65f;
		private const float CASTING_ANIMATION_TIME_IN_SECONDS = 0.15f;
		private const float RETURN_ANIMATION_TIME_IN_SECONDS = 0.15f;
		private const float PULL_TEST_COLLIDER_WIDTH = 30f;
		private const float PULL_TEST_COLLIDER_HEIGHT = 50f;
		/// <summary>
		/// Step for the fallback pull-angle search: 0°, 45°, 90° and so on, up to below a full
		/// turn.
		/// </summary>
		private const float PULL_TEST_ANGLE_INCREMENT_IN_RADIANS = 45f * Mathf.Deg2Rad;
		#endregion

		#region Fields
		public enum Mode
		{
			Casting,
			Waiting,
			Returning
		}

		private SpriteRenderer mSpriteRenderer;
		private PausableBehaviour mPausableBehaviour;

		private float mStartingAngleInRadians;
		private float mDestinationAngleInRadians;
		private float mCurrentTime;
		/// <summary>
		/// Angle the Returning sweep starts from; CanPull sets it.
		/// </summary>
		private float mPullAngleInRadians;

		/// <summary>
		/// Either +1 or -1; it chooses the side the cast starts from, the side of the default pull
		/// angle and the sprite.
		/// </summary>
		private int mSlashingDirection;

		private int mPullTestMask;

		private SchedulePayload mStopSchedule;
		private bool mIsStopped;

		private System.Action mOnCompleteAction;
		private System.Action mOnPulledAction;

		private FishingRodSkinReceiver mSkinReceiver;

		private Rigidbody mRigidbody;

		private float _mPointingAngleInRadians;

		private Mode _mCurrentMode;

		[SerializeField]
		private AnimationCurve _slashingCurve;
		[SerializeField]
		private AnimationCurve _returningCurve;
		[SerializeField]
		private Transform _exitPoint;
		[SerializeField]
		private BoxCollider _sceneCollider;
		#endregion

		#region Methods
		private void Awake()
		{
			mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();

			mPausableBehaviour = GetComponent<PausableBehaviour>();

			mRigidbody = GetComponent<Rigidbody>();

			// Layer mask for layers 17 and 31, used by the pull overlap test.
			mPullTestMask = (1 << 17) | (1 << 31);
		}
		#endregion

		#region Properties
		private static readonly Vector3 ELIPTIC_PATH_INSIDE_PLAYER = new Vector3(20f, 0f, 25f);

		public float PointingAngleInRadians
		{
			set
			{
				_mPointingAngleInRadians = value;

				float angleInRadians = value.NormalizeAngleInRadians();

				Vector3 normalizedDirection = VectorExtensions.Build3DDirection(value);
				// The direction's x goes to local x and its z goes to local y, scaled by 20 and
				// 25, while local z is kept; for example, a direction of (0,0,1) puts the part at
				// (0, 25, z).
				transform.localPosition = new Vector3(normalizedDirection.x * ELIPTIC_PATH_INSIDE_PLAYER.x, 
					normalizedDirection.z * ELIPTIC_PATH_INSIDE_PLAYER.z, transform.localPosition.z);

				// The z rotation is -90° plus the compensated angle converted to degrees.
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -90f + value.CompensateOrtographicAngle() * Mathf.Rad2Deg);
			}

			get
			{
				return _mPointingAngleInRadians;
			}
		}

		public bool IsCasting
		{
			get
			{
				return CurrentMode == Mode.Casting;
			}
		}

		public Transform ExitPoint
		{
			get
			{
				return _exitPoint;
			}
		}

		public Mode CurrentMode
		{
			private set
			{
				_mCurrentMode = value;
			}

			get
			{
				return _mCurrentMode;
			}
		}
		#endregion

		#region Methods
		private void Update()
		{
			if (!mPausableBehaviour.IsPaused)
			{
				if (CurrentMode == Mode.Casting)
				{
					float normalizedCurrentTime = mCurrentTime / CASTING_ANIMATION_TIME_IN_SECONDS;

					// The collider stays off for the first 65% of the sweep and turns on
					// afterwards.
					SetCollisionTestActivation(normalizedCurrentTime >= CAST_TEST_ACTIVATED_MINIMUM_NORMALIZED_VALUE);

					float relativeAngle = TRAVEL_ANGLE_IN_RADIANS * _slashingCurve.Evaluate(normalizedCurrentTime);
					// Moves from the start angle back toward the aim. With aim 0, direction 1 and
					// a curve value of 1, the angle ends at 120° - 120° = 0.
					PointingAngleInRadians = mStartingAngleInRadians - relativeAngle * mSlashingDirection;
					mCurrentTime += Time.deltaTime;

					if (mCurrentTime >= CASTING_ANIMATION_TIME_IN_SECONDS)
					{
						SetCollisionTestActivation(false);

						// Waiting for the hook to be thrown
						CurrentMode = Mode.Waiting;

						if (mOnCompleteAction != null)
						{
							// The completion callback fires once, on the frame the sweep time runs
							// out.
							mOnCompleteAction();
						}
					}
				}
				else if (CurrentMode == Mode.Returning)
				{
					float normalizedCurrentTime = mCurrentTime / RETURN_ANIMATION_TIME_IN_SECONDS;

					float dif = mPullAngleInRadians - mDestinationAngleInRadians;
					float relativeAngle = dif * _returningCurve.Evaluate(normalizedCurrentTime);
					// At a curve value of 1 the part sits at the pull angle, and at 0 it sits at
					// the aim angle.
					PointingAngleInRadians = mDestinationAngleInRadians + relativeAngle;

					mCurrentTime += Time.deltaTime;

					if (mCurrentTime >= RETURN_ANIMATION_TIME_IN_SECONDS)
					{
						CurrentMode = Mode.Waiting;

						if (mOnPulledAction != null)
						{
							mOnPulledAction();
						}
					}
				}
			}
		}

		public void Configure(FishingRodSkinReceiver skinReceiver)
		{
			mSkinReceiver = skinReceiver;
		}

		public void Cast(float pointingAngleInRadians, System.Action onCompleteAction)
		{
			// Disable collider causing the weapon not to work and reenable it on update
			SetCollisionTestActivation(false);
			
			CurrentMode = Mode.Casting;

			float prevAngle = pointingAngleInRadians.NormalizeAngleInRadians();
			// Aims strictly between 90° and 270° cast from the other side. For example, aim 180°
			// gives direction -1 and a start of 60°, while aim 0° gives direction 1 and a start of
			// 120°.
			if (prevAngle > (Mathf.PI / 2) && prevAngle < (Mathf.PI * 3 / 2))
			{
				mSlashingDirection = -1;
			}
			else
			{
				mSlashingDirection = 1;
			}
			
			mStartingAngleInRadians = pointingAngleInRadians + TRAVEL_ANGLE_IN_RADIANS * mSlashingDirection;
			mDestinationAngleInRadians = pointingAngleInRadians;

			// Jumps to the start pose immediately so the first Update frame begins from it.
			PointingAngleInRadians = mStartingAngleInRadians;

			mCurrentTime = 0f;

			// Needs the skin receiver, so Configure must run before Cast.
			mSpriteRenderer.sprite = mSlashingDirection == 1 ? mSkinReceiver.RightSprite : mSkinReceiver.LeftSprite;

			mOnCompleteAction = onCompleteAction;
		}

		public bool CanPull(bool catchedSomething, IHookPullable elementToPull)
		{
			// Default pull angle is the aim plus 100° toward the cast side; for example, aim 0
			// with direction 1 gives 100°.
			float rawPullAngleInRadians = GetPullAngle(PULL_ANGLE_IN_RADIANS);

			if (catchedSomething)
			{
				// Testing moves the part, so the current angle is saved here and restored after
				// the search.
				float originalPointingAngle = PointingAngleInRadians;

				bool canPull = false;

				// First we test with the given angle
				if (IsAngleIdealForPulling(rawPullAngleInRadians, elementToPull))
				{
					mPullAngleInRadians = rawPullAngleInRadians;
					canPull = true;
				}
				else
				{
					// If not, we test with different angles
					for (float angle = 0f; angle < (Mathf.PI * 2f); angle += PULL_TEST_ANGLE_INCREMENT_IN_RADIANS)
					{
						// Fallback angles are absolute rather than relative to the aim, and the
						// first one that passes wins.
						if (IsAngleIdealForPulling(angle, elementToPull))
						{
							mPullAngleInRadians = angle;
							canPull = true;
							break;
						}
					}
				}

				PointingAngleInRadians = originalPointingAngle;

				if (!canPull)
				{
					// With no valid angle, the return sweep starts at the aim angle, so the part
					// stays still while returning.
					mPullAngleInRadians = mDestinationAngleInRadians;
				}

				return canPull;
			}
			else
			{
				// When nothing was caught, no tests run and the default angle is always accepted.
				mPullAngleInRadians = rawPullAngleInRadians;
				return true;
			}
		}

		public void Pull(bool catchedSomething, System.Action onPulledAction)
		{
			mOnPulledAction = onPulledAction;

			// The sweep starts from mPullAngleInRadians, so CanPull must run first.
			CurrentMode = Mode.Returning;
			mCurrentTime = 0f;
		}

		private float GetPullAngle(float angleInRadians)
		{
			return mDestinationAngleInRadians + angleInRadians * mSlashingDirection;
		}

		private bool IsAngleIdealForPulling(float angleInRadians, IHookPullable elementToPull)
		{
			// Sets the real pose so that ExitPoint's world position reflects the candidate angle;
			// the caller restores the original angle.
			PointingAngleInRadians = angleInRadians;

			// We check slasher fits in the area's groundout bounds.
			Vector3 position = this.ExitPoint.position;
			if (AreaManager.Instance.GetGroundType(position) == GroundType.OutGround)
			{
				return false;
			}

			// We check pullable element fits in the area's bounds.
			Vector3 targetPosition = new Vector3(position.x, elementToPull.GetHookPullableTransform().position.y, position.z);
			// The element's camera bounds, passed through Teletransport with the exit point's x
			// and z and the element's own height, must lie inside the current area in x and z.
			Bounds checkTargetFitArea = elementToPull.GetCameraBounds().Teletransport(targetPosition);
			if (!AreaManager.Instance.CurrentArea.Bounds.ContainsXAndZOnly(checkTargetFitArea))
			{
				return false;
			}

			// Pull-test collider
			Collider pullTestCollider = null;
			Vector3 testColliderSize;
			if (elementToPull.TryGetPullTestCollider(ref pullTestCollider))
			{
				testColliderSize = pullTestCollider.bounds.size;
				// Centres the box where the element's collider bounds would sit if its transform
				// were at the exit point's x and z.
				position = new Vector3(position.x, pullTestCollider.transform.position.y, position.z);
				Vector3 pullTestColliderPositionToBoundsCenter = pullTestCollider.bounds.center - pullTestCollider.transform.position;
				position += pullTestColliderPositionToBoundsCenter;
			}
			else
			{
				// Default box of 30 × 50 × about 42.4 units.
				testColliderSize = new Vector3(PULL_TEST_COLLIDER_WIDTH, PULL_TEST_COLLIDER_HEIGHT, PULL_TEST_COLLIDER_WIDTH * 1.414f);
			}

			// Collision test.
			Collider[] overlappedColliders = Physics.OverlapBox(position, 
				testColliderSize * 0.5f, 
				Quaternion.identity, mPullTestMask, QueryTriggerInteraction.Ignore);
			// OverlapBox takes half extents; any non-trigger collider on the mask inside the box
			// rejects the angle.
			if (overlappedColliders.Length > 0)
			{
				return false;
			}

			return true;
		}

		private void SetCollisionTestActivation(bool isActivated)
		{
			// So we don't collide with eg. destructible stuff
			mRigidbody.isKinematic = !isActivated;
			// Kinematic with the collider off outside the live part of the cast.
			_sceneCollider.enabled = isActivated;
		}

		private void OnCollisionEnter(Collision collision)
		{
			// Only if we're casting
			if (CurrentMode == Mode.Casting)
			{
				// A hit during the cast ends it as canceled through Finished, and a hit effect
				// spawns at the first contact point.
				Finish(true);

				CombatHitMaker.Create(collision.contacts.First().point);
			}
		}
		#endregion
	}
}
