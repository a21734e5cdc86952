/*
 * Keeps one on-screen touch control overlay, cloned from a Resources prefab, and sends tutorial
 * prompts to it based on the input device. Static fields remember the wanted state of the attack
 * button, the cast button and the movement tutorial, so the button and movement setters can be
 * called before Create or after Remove. Create clones the prefab, caches the child buttons and the
 * device flags, then reapplies the remembered states to the new instance. Tutorial calls pick a
 * Siri Remote object, a gamepad object or an animated touch button, in that order of priority.
 * Show and Hide toggle the instance and raise VisibilityChanged only when the state flips.
 */
using System;
using peldador.Cydevex.Controllers;
using peldador.Utils;
using peldador.Utils.Animations;
using UnityEngine;

namespace peldador.Cydevex.Views
{
	public class OnScreenController : MonoBehaviour
	{
		private const string PREFAB_PATH = "Controllers/Controller";

		[SerializeField]
        private GameObject _moveTutorialHand;
		[SerializeField] 
		private GameObject _moveTutorialText;
		[SerializeField]
		private GameObject _hookGamepadTutorialObj;
		[SerializeField]
		private GameObject _attackGamepadTutorialObj;
		[SerializeField]
		private GameObject _hookSiriRemoteTutorialObj;
		[SerializeField]
		private GameObject _attackSiriRemoteTutorialObj;

	    public delegate void VisibilityChangedHandler(bool isShowing);

	    /// <summary>
	    /// Read through IsShowing; Create sets it to true without raising VisibilityChanged.
	    /// </summary>
	    private static bool _sIsShowing;
		private static OnScreenController sController;
	    /// <summary>
	    /// Wanted states that Create reapplies; Remove resets the two button states to true but
	    /// leaves the movement tutorial state as it was.
	    /// </summary>
	    private static bool sAttackButtonActivation = true;
	    private static bool sCastButtonActivation = true;
		private static bool sMovementTutorialActivation = false;
		/// <summary>
		/// One shared pop-in animation for both buttons: starting from zero scale, it reaches 1.5
		/// at time 0.3, holds 1.5 until 0.35, then settles at 1 by 0.5.
		/// </summary>
		private static GameobjectAbsoluteScaleAnimation btnAppearAnim = new GameobjectAbsoluteScaleAnimation(
			new float[] {0, 0.3f, 0.35f, 0.5f}, new ValueType[] {Vector3.zero, Vector3.one*1.5f, Vector3.one*1.5f, Vector3.one}, Vector3.zero);

		private AttackButton mAttackButton;
		private CastButton mCastButton;
	    private RewiredController mRewiredController;
		/// <summary>
		/// Device and touch-layout values are read once in Create, so a later device change has no
		/// effect until the overlay is created again.
		/// </summary>
		private bool mHasJoystickAssigned;
		private bool mHasOnlyAppleTVJoystickAssigned;
		private TouchMovementControllerTypes mCurrentTouchControllerType;

		public static event VisibilityChangedHandler VisibilityChanged;

        public static bool IsShowing
        {
            get { return _sIsShowing; }
        }

        /// <summary>
        /// Build must run before the lookups, and the Set calls must come last so the remembered
        /// states land on the fresh instance; passing true to GetComponentInChildren also finds a
        /// button that is inactive in the prefab.
        /// </summary>
        public static void Create() {
	        _sIsShowing = true;
			sController = Build();
            sController.mAttackButton = sController.GetComponentInChildren<AttackButton>(true);
            sController.mCastButton = sController.GetComponentInChildren<CastButton>(true);
            sController.mRewiredController = ControllerManager.GetController<RewiredController>();
			sController.mHasJoystickAssigned = sController.mRewiredController.HasJoystickAssigned;
			sController.mHasOnlyAppleTVJoystickAssigned = sController.mRewiredController.HasOnlyAppleTVJoystickAssigned;
			sController.mCurrentTouchControllerType = SaveManager.GetCurrentTouchMovementControllerType();

			SetAttackButtonActivation(sAttackButtonActivation);
			SetCastButtonActivation(sCastButtonActivation);
			SetMovementTutorialActivation(sMovementTutorialActivation);
        }

	    /// <summary>
	    /// The hand and text change only when no joystick is assigned and the touch layout is Free;
	    /// in every other case only the wanted state is stored.
	    /// </summary>
	    public static void SetMovementTutorialActivation(bool value)
	    {
		    sMovementTutorialActivation = value;

			if (sController != null && !sController.mHasJoystickAssigned && sController.mCurrentTouchControllerType == TouchMovementControllerTypes.Free) {
				sController._moveTutorialHand.SetActive(value);
				sController._moveTutorialText.SetActive(value);
			}
	    }

		/// <summary>
		/// Priority is Siri Remote only, then any joystick, then touch. On touch, true pops the
		/// attack button in and enables its animator object, while false stops that animator but
		/// leaves the button visible.
		/// </summary>
		public static void SetAttackTutorialActivation(bool value) {
			if (sController.mHasOnlyAppleTVJoystickAssigned) {
				sController._attackSiriRemoteTutorialObj.SetActive(value);
			} else if (sController.mHasJoystickAssigned) {
				sController._attackGamepadTutorialObj.SetActive(value);
			} else if(value) {
				SetAttackButtonActivation(value, true);
			} else if (!value) {
				StopAttackButtonTutorialAnim();
			}
		}

		/// <summary>
		/// The state is stored even without an instance so Create can reapply it. With animate, the
		/// button plays the shared pop-in and its child Animator object is switched on.
		/// </summary>
		public static void SetAttackButtonActivation(bool value, bool animate = false) {
			sAttackButtonActivation = value;

			if (sController != null)
			{
				sController.mAttackButton.gameObject.SetActive(value);

				if (value && animate) {
					CodeAnimationManager.Instance.ActivateAnimation(btnAppearAnim, new object[] { sController.mAttackButton.gameObject });

					Animator anim = sController.mAttackButton.GetComponentInChildren<Animator>(true);
					anim.gameObject.SetActive(true);
				}
			}
		}

	    /// <summary>
	    /// Same device priority as SetAttackTutorialActivation, using the hook prompts and, on
	    /// touch, the cast button.
	    /// </summary>
	    public static void SetHookTutorialActivation(bool value) {
			if (sController.mHasOnlyAppleTVJoystickAssigned) {
				sController._hookSiriRemoteTutorialObj.SetActive(value);
			} else if (sController.mHasJoystickAssigned) {
				sController._hookGamepadTutorialObj.SetActive(value);
			} else if(value) {
				SetCastButtonActivation(value, true);
			} else if (!value) {
				StopCastButtonTutorialAnim();
			}
		}

		public static void SetCastButtonActivation(bool value, bool animate = false) 
	    {
		    sCastButtonActivation = value;

		    if (sController != null)
		    {
			    sController.mCastButton.gameObject.SetActive(value);

				if (value && animate) {

					// Unlike the attack button, the pop-in targets each direct child of the cast
					// button rather than the button object itself.
					CodeAnimationManager.Instance.ActivateAnimation(btnAppearAnim, sController.mCastButton.transform.GetChildren().Select(tranf => tranf.gameObject).ToArray());

					Animator anim = sController.mCastButton.GetComponentInChildren<Animator>(true);
					anim.gameObject.SetActive(true);
				}
			}
	    }

		/// <summary>
		/// Hides only the animator's object; the cast button itself stays active.
		/// </summary>
		public static void StopCastButtonTutorialAnim() {
			if (sController != null) {
				Animator anim = sController.mCastButton.GetComponentInChildren<Animator>(true);
				anim.gameObject.SetActive(false);
			}
		}

		public static void StopAttackButtonTutorialAnim() {
			if (sController != null) {
				Animator anim = sController.mAttackButton.GetComponentInChildren<Animator>(true);
				anim.gameObject.SetActive(false);
			}
		}

	    /// <summary>
	    /// Clearing sController lets the button setters keep storing state without touching a
	    /// destroyed object; _sIsShowing is not changed here.
	    /// </summary>
	    public static void Remove()
		{
			// Unity's bool conversion of sController is false for an object that is already
			// destroyed, not only for null.
			if(sController && sController.gameObject != null)
			{
				Destroy(sController.gameObject);
				sController = null;
				sAttackButtonActivation = sCastButtonActivation = true;
			}
		}

        /// <summary>
        /// Returns early when already showing, so VisibilityChanged fires once per change;
        /// listeners run before the object is activated.
        /// </summary>
        public static void Show() {
            if (!IsShowing)
            {
                _sIsShowing = true;

                if (VisibilityChanged != null)
                {
                    VisibilityChanged(true);
                }

                sController.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Listeners run before deactivation; the null check lets Hide work after Remove.
        /// </summary>
        public static void Hide() {
            if (IsShowing) {
                _sIsShowing = false;

                if (VisibilityChanged != null)
                {
                    VisibilityChanged(false);
                }

                if (sController != null)
                {
                    sController.gameObject.SetActive(false);
                }
            }
        }

        private static OnScreenController Build()
		{
			return Instantiate(Resources.Load<OnScreenController>(PREFAB_PATH));
		}
	}

}
