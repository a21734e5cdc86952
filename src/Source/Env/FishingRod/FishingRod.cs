/*
 * Coordinates a rod made of three child parts (an indicator, a slasher and a caster) and a hook.
 * It shows one part at a time and turns player requests into aiming, slashing and fishing.
 * Configure must run after Awake and before Fish, because it loads the hook configuration and
 * hands the skin receiver to the caster. Fish switches to the caster, whose cast animation calls
 * back to spawn and send a hook. The hook asks InvokeHookReturning how to come back, which lets
 * the caster choose a pull angle and animate the pull before the hook returns. Fishing ends in
 * FinishFishing, reached from the hook's finish event, the caster's Finished event or
 * CancelFishing when no hook is travelling.
 */
using UnityEngine;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Collisions;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Inventory.Skins.FishingRod;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.Pause;

namespace peldador.Cydevex.Weapons
{
	/// <summary>
	/// Logic behind the item represented by the rod regarding the interaction with the player and the game as a hole.
	/// </summary>
	[RequireComponent(typeof(PausableBehaviour))]
	public class FishingRod : MonoBehaviour
	{
		#region Constants
		#endregion

		#region Delegates and events
		public delegate void FishingRodHandler(FishingRod fishingRod);
		public delegate void FishingRodHookReturningHandler(FishingRod fishingRod, HookReturnType returnType);
		/// <summary>
		/// canceled and gotSomething are passed through from whichever path ended fishing; the
		/// caster-part path always reports gotSomething as false.
		/// </summary>
		public delegate void FishingRodFinishedHandler(FishingRod fishingRod, bool canceled, bool gotSomething);
		public delegate void HookCreatedHandler(Hook hook);

		public event FishingRodHandler AimingStarted;
		public event FishingRodHandler AimingEnded;
		public event FishingRodFinishedHandler OnFishingFinished;
		public event FishingRodHookReturningHandler OnFishingReturning;
		public event HookCreatedHandler HookCreated;
		#endregion

		#region Fields
		private PausableBehaviour mPausableBehaviour;

		private GameobjectLocalPositionAnimation mHookMoveAnimation;

		private HookConfiguration mHookConfiguration;

		private FishingRodIndicator mIndicator;
		private FishingRodCaster _mCaster;
		private Animator mAnimator;
		/// <summary>
		/// Hook spawned by the current cast. It is set in the cast callback and cleared in
		/// HookOnRemoved only when the removed hook is this one.
		/// </summary>
		private Hook mWorkingHook;

		private HookLineRenderer mHookLineRenderer;
		private HookAimRenderer mHookAimRenderer;

		[SerializeField]
		private AnimationCurve _castingCurve;
		[SerializeField]
		private AnimationCurve _returningEmptyCurve;
		[SerializeField]
		private AnimationCurve _returningWithSomethingCurve;
		[SerializeField]
		private AnimationCurve _hatchPullCurve;

		private bool _mIsFishing;

		private bool _mIsAiming;

		/// <summary>
		/// True from the moment the hook is sent until it is removed. It drives line drawing in
		/// Update and decides whether CancelFishing cancels the hook or ends fishing directly.
		/// </summary>
		private bool mIsHookTravelling;

		private Character _mOwner;

		private FishingRodSlasher _mSlasher;

		private float _mPointingAngleInRadians;
		#endregion

		#region Properties
		public bool IsAiming
		{
			get
			{
				return _mIsAiming;
			}
		}

		public bool IsFishing
		{
			get
			{
				return _mIsFishing;
			}
		}

		public Character Owner
		{
			get
			{
				return _mOwner;
			}
		}

		public FishingRodSlasher Slasher
		{
			get
			{
				return _mSlasher;
			}
		}

		public FishingRodCaster Caster
		{
			get
			{
				return _mCaster;
			}
		}

		public float PointingAngleInRadians
		{
			set
			{
				_mPointingAngleInRadians = value;
				// Forwarded to the indicator so its position and tilt follow the aim, which
				// requires Awake to have found the indicator first.
				mIndicator.PointingAngleInRadians = value;
			}

			get
			{
				return _mPointingAngleInRadians;
			}
		}

		public float FishingCasterYPosition
		{
			get
			{
				// Height of the caster's parent within its own parent's space, not the height of
				// the caster itself.
				return Caster.transform.parent.localPosition.y;
			}
		}
		#endregion

		#region Methods
		private void Awake()
		{
			// Pause
			mPausableBehaviour = GetComponent<PausableBehaviour>();
			mPausableBehaviour.PauseStateChanged += OnPauseStateChanged;

			// Indicator, slasher and caster
			mIndicator = GetComponentInChildren<FishingRodIndicator>();
			_mSlasher = GetComponentInChildren<FishingRodSlasher>();
			_mSlasher.Finished += OnPartFinished;
			_mCaster = GetComponentInChildren<FishingRodCaster>();
			// The slasher and the caster report through the same handler, which tells them apart
			// by type.
			_mCaster.Finished += OnPartFinished;

			// Animator
			mAnimator = GetComponentInChildren<Animator>();

			// Fishing line & selected target
			mHookLineRenderer = GetComponentInChildren<HookLineRenderer>();
			// The line and aim visuals start hidden; Fish and StartAiming turn them on.
			mHookLineRenderer.gameObject.SetActive(false);
			mHookAimRenderer = GetComponentInChildren<HookAimRenderer>();
			mHookAimRenderer.Enabled = false;

			_mIsFishing = false;

			SetAppearance(FishingRodAppearance.Indicator);
		}
		#endregion

		private enum FishingRodAppearance
		{
			Indicator,
			Slasher,
			Caster
		}

		/// <summary>
		/// Activates the child matching the requested appearance and deactivates the other two;
		/// parts that Awake did not find are skipped.
		/// </summary>
		private void SetAppearance(FishingRodAppearance appearance)
		{
			if (mIndicator != null)
			{
				mIndicator.gameObject.SetActive(appearance == FishingRodAppearance.Indicator);
			}

			if (_mSlasher != null)
			{
				_mSlasher.gameObject.SetActive(appearance == FishingRodAppearance.Slasher);
			}

			if (Caster != null)
			{
				Caster.gameObject.SetActive(appearance == FishingRodAppearance.Caster);
			}
		}

		private void OnPartFinished(FishingRodPart part, bool canceled)
		{
			// Only a caster finish ends fishing, and it is reported as having caught nothing; a
			// slasher finish just restores the indicator.
			if (part is FishingRodCaster)
			{
				FinishFishing(canceled, false);
			}

			SetAppearance(FishingRodAppearance.Indicator);
		}

		private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
		{
			if (mHookMoveAnimation != null)
			{
				if (pausableBehaviour.IsPaused)
				{
					if (mHookMoveAnimation != null)
					{
						CodeAnimationManager.Instance.PauseAnimation(mHookMoveAnimation);
					}
				}
				else
				{
					if (mHookMoveAnimation != null)
					{
						CodeAnimationManager.Instance.ResumeAnimation(mHookMoveAnimation);
					}
				}
			}
		}

		private void OnOwnerDeath(Character character)
		{
			// Stops the rod's animator when the owner dies; Configure makes this subscription.
			mAnimator.enabled = false;
		}

		public void Configure(Character owner)
		{
			_mOwner = owner;
			_mOwner.Death += OnOwnerDeath;

			CharacterConfiguration characterConfiguration = CharactersConfigurations.GetCharacterConfiguration<CharacterConfiguration>(owner.GetType());
			// The cast throws if the owner's configuration type does not implement
			// IFishingRodOwnerConfiguration.
			IFishingRodOwnerConfiguration fishingRodOwnerConfiguration = (IFishingRodOwnerConfiguration)characterConfiguration;
			mHookConfiguration = fishingRodOwnerConfiguration.HookConfiguration;

			FishingRodSkinReceiver skinReceiver = GetComponent<FishingRodSkinReceiver>();
			Caster.Configure(skinReceiver);
			_mSlasher.Configure(owner, skinReceiver);
		}

		public void StartAiming()
		{
			_mIsAiming = true;

			mAnimator.Play("SwordShaking");

			mIndicator.StartAiming();
			mHookAimRenderer.Enabled = true;
			// Resets the aim renderer before DrawFishingAim starts updating its trajectory each
			// frame.
			mHookAimRenderer.Clear();

			if (AimingStarted != null)
			{
				AimingStarted(this);
			}
		}

		public void EndAiming()
		{
			_mIsAiming = false;

			mAnimator.Play("SwordIdle");

			mIndicator.EndAiming();
			mHookAimRenderer.Enabled = false;

			if (AimingEnded != null)
			{
				AimingEnded(this);
			}
		}

		public void Attack()
		{
			// Requests made while a slash is still running are ignored.
			if (!_mSlasher.IsSlashing)
			{
				SetAppearance(FishingRodAppearance.Slasher);

				_mSlasher.Attack(PointingAngleInRadians);
			}
		}

		public void Fish(Vector3 normalizedDirection)
		{
			// Set at once, even though the hook only spawns after the cast animation completes.
			_mIsFishing = true;

			SetAppearance(FishingRodAppearance.Caster);

			SoundManager.PlayHookCast();
			SoundManager.PlayHookCastShout();

			// The callback runs when the caster finishes its cast sweep, so the hook starts from
			// the exit point's position at that moment rather than at the time of this call.
			Caster.Cast(PointingAngleInRadians, () =>
				{
					Vector3 position = Caster.ExitPoint.position;

					float distance = mHookConfiguration.HookDistance;
					// The direction is rescaled before use, so the reach is HookDistance times the
					// distortion scale; for example, a scale of 0.8 with a distance of 100 gives
					// 80 units.
					normalizedDirection *= normalizedDirection.GetDistortionScale();
					Vector3 destination = position + normalizedDirection * distance;

					// Test hook-fishable objects
					CollisionTestResult hookCelingTest = CollisionTester.TestWithAreaBounds(position, normalizedDirection, distance, AreaManager.Instance.CurrentArea);
					if (hookCelingTest.Hit)
					{
						// A hit against the current area's bounds shortens the throw to the hit
						// point.
						destination = hookCelingTest.Point;
					}

					// Create hook
					float angle	= new Vector2(normalizedDirection.x, normalizedDirection.z).GetAngle();
					mWorkingHook = Hook.Create();
					mWorkingHook.transform.position = Caster.ExitPoint.position;
					mWorkingHook.OnFinishTraveling += HookOnFinishTraveling;
					mWorkingHook.OnRemoved += HookOnRemoved;
					mWorkingHook.Configure(
						Owner, 
						Caster.ExitPoint, 
						angle, 
						mHookConfiguration.HookVelocity, 
						mHookConfiguration.StunningTime, 
						_castingCurve, 
						_returningEmptyCurve,
					 	_returningWithSomethingCurve,
						_hatchPullCurve);

					// Go with the hook
					mWorkingHook.GoTo(destination, InvokeHookReturning);
					// The hook calls InvokeHookReturning when it decides how to come back; this
					// flag lets Update draw the line from now on.
					mIsHookTravelling = true;

					// Update line
					mHookLineRenderer.gameObject.SetActive(true);
					mHookLineRenderer.TargetPosition = destination;
					mHookLineRenderer.CurrentMode = HookMode.Going;
					mHookLineRenderer.Clear();

					if (HookCreated != null)
					{
						HookCreated(mWorkingHook);
					}
				});
		}

		public void CancelFishing()
		{
			if (mIsHookTravelling)
			{
				// With a hook out, only the hook is told to cancel and fishing is not finished
				// here.
				mWorkingHook.Cancel();
			}
			else
			{
				// When no hook is travelling, for example during the cast sweep, fishing ends at
				// once and is reported as not canceled.
				FinishFishing(false, false);
			}
		}

		private void DrawFishingLine()
		{
			// Copies the hook's mode to the line and stretches the line from the exit point to the
			// hook's current position.
			mHookLineRenderer.CurrentMode = mWorkingHook.CurrentMode;
			mHookLineRenderer.SetPositions(Caster.ExitPoint.transform.position, mWorkingHook.transform.position);
		}

		private void DrawFishingAim()
		{
			// Moves the caster to the aim angle so its exit point matches where a cast would
			// start.
			Caster.PointingAngleInRadians = PointingAngleInRadians;

			Vector3 position = Caster.ExitPoint.position;

			float distance = mHookConfiguration.HookDistance;
			Vector3 normalizedDirection = VectorExtensions.Build3DDirection(PointingAngleInRadians);
			normalizedDirection *= normalizedDirection.GetDistortionScale();
			// Uses the same reach as Fish but skips the area bounds test, so the preview can
			// extend past a wall that would stop the real throw.
			Vector3 destination = position + normalizedDirection * mHookConfiguration.HookDistance;

			// The trajectory starts at the caster's own position, not at its exit point.
			mHookAimRenderer.UpdateTrajectory(Caster.transform.position, destination);
		}

		private void Update()
		{
			if (!mPausableBehaviour.IsPaused)
			{
				if (mIsHookTravelling)
				{
					DrawFishingLine();
				}

				if (IsAiming)
				{
					DrawFishingAim();
				}
			}
		}

		private HookReturnType InvokeHookReturning(Hook hook, HookReturnType returnType)
		{
			HookReturnType finalReturnType = returnType;
			// Travelling passes through untouched; any other type starts the caster's pull sweep.
			if (returnType != HookReturnType.Travelling)
			{
				bool canPull = Caster.CanPull(returnType == HookReturnType.Pulling, hook.PulledElement);
				if (!canPull)
				{
					// A catch with no clear pull angle is downgraded. For example, Pulling with
					// every tested angle blocked becomes Empty, so catchedSomething is false and
					// the hook gets Return(false).
					finalReturnType = HookReturnType.Empty;
				}

				bool catchedSomething = finalReturnType == HookReturnType.Pulling;
				// hook.Return runs only after the caster's return sweep completes.
				Caster.Pull(catchedSomething, () =>
					{
						hook.Return(catchedSomething);
					});
			}

			if (OnFishingReturning != null)
			{
				OnFishingReturning(this, finalReturnType);
			}

			// The hook receives the possibly downgraded type, and listeners see the same value.
			return finalReturnType;
		}

		private void HookOnRemoved(Hook hook)
		{
			// Unsubscribes first so that a later removal event from this hook is not handled
			// again.
			hook.OnRemoved -= HookOnRemoved;

			mIsHookTravelling = false;
			mHookLineRenderer.gameObject.SetActive(false);

			// The reference is cleared only if it still points at this hook.
			if (mWorkingHook == hook)
			{
				mWorkingHook = null;
			}
		}

		private void HookOnFinishTraveling(Hook hook, bool canceled, bool gotSomething)
		{
			// Unsubscribes first so that a repeated finish from this hook does not end fishing
			// twice.
			hook.OnFinishTraveling -= HookOnFinishTraveling;

			FinishFishing(canceled, gotSomething);
		}

		private void FinishFishing(bool canceled, bool gotSomething)
		{
			_mIsFishing = false;

			SetAppearance(FishingRodAppearance.Indicator);

			if (OnFishingFinished != null)
			{
				OnFishingFinished(this, canceled, gotSomething);
			}
		}
	}
}
