/*
 * Extends Level with a boss introduction. The boss is frozen at Start. When the start trigger
 * fires, on-screen controls are hidden and the detached camera moves to the boss's focus point,
 * which starts the first presentation. After that, the boss name view, the second presentation and
 * a camera zoom-out run at the same time. The fight starts only when all three have reported they
 * are done. Boss death marks the level beaten and unlocks the next campaign. The end celebration
 * starts when the dying animation finishes.
 */
using System;
using UnityEngine;

using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Bosses;
using peldador.Cydevex.Views;
using peldador.Utils;
using LayerSystemViews = peldador.Cydevex.Views.LayerSystemViews;

namespace peldador.Cydevex.LevelManagement
{
	public class BossfightLevel : Level {
		/// <summary>
		/// The time that it takes for the camera to get from the player to the boss.
		/// </summary>
		private const float TIME_TO_FOCUS_CAMERA_IN_BOSS = 1f;

		/// <summary>
		/// The camera zoom out time.
		/// </summary>
		private const float CAMERA_ZOOM_OUT_TIME = 1f;

		/// <summary>
		/// The boss name view's appearance time.
		/// </summary>
		private const float BOSS_NAME_VIEW_APPEARANCE_TIME = 3f;


		#region Unity Inspector variables

		[SerializeField]
		private BaseBoss _boss;

		[SerializeField]
		private BossTrigger _startTrigger;

		/// <summary>
		/// Inspector default for the zoomed-out camera size, returned by GetCameraOrthoSize.
		/// </summary>
		[SerializeField]
		private float _finalOrtographicSize = Constants.GENERIC_BOSS_FIGHT_CAMERA_ORTOGRAPHIC_SIZE;

		[SerializeField]
		private CustomCurve _cameraFocusCurve;

		#endregion


		#region Private instance variables

		private bool mZoomOutEnded;
		private bool mSecondPresentationEnded;
		private bool mIntroViewEnded;

		/// <summary>
		/// Set in OnBossDeath and read when the dying animation finishes, so it holds BeatLevel's
		/// result by then.
		/// </summary>
		private bool _mHasBeatenThisLevelNow;

		#endregion


		#region Properties

		protected bool HasBeatenThisLevelNow {
			get { return _mHasBeatenThisLevelNow; }
		}

		#endregion


		#region Unity messages

		protected override void Awake ()
		{
			// The base setup runs first, so the character, the totem subscriptions and the intro
			// view exist before the boss events are wired.
			base.Awake ();

			_boss.FinishedFirstPresentation += OnFinishedFirstPresentation;
			_boss.FinishedSecondPresentation += OnFinishedSecondPresentation;
			_boss.FinishedDyingAnimation += OnFinishedDyingAnimation;

			_boss.Death += OnBossDeath;

			_startTrigger.Activated += OnStartTriggerActivated;
		}

		protected override void Start ()
		{
			base.Start ();

			// The camera starts at normal size with the boss frozen, until the start trigger runs
			// the introduction.
			GameCamera.Instance.OrtographicSize = Constants.NORMAL_CAMERA_ORTOGRAPHIC_SIZE;
			_boss.Freeze ();
		}

		#endregion


		#region Methods

		private void OnStartTriggerActivated(BossTrigger bossTrigger) {
			OnScreenController.Hide ();

			Vector3 bossFocusWorldPosition = _boss.transform.position + _boss.CameraFocusOffset;
			GameCamera gameCamera = GameCamera.Instance;
			// The camera is detached before the move so it stops following the player.
			// CheckSecondPartEnd attaches it again.
			gameCamera.Detach ();

			Vector3 bossFocusLocalPosition = gameCamera.GetFocusedPosition(bossFocusWorldPosition, false);
			gameCamera.MoveTo (bossFocusLocalPosition, TIME_TO_FOCUS_CAMERA_IN_BOSS, _cameraFocusCurve, OnCameraArriveInBoss);
		}

		private void OnCameraArriveInBoss() {
			_boss.PlayFirstPresentation ();
		}

		private void OnFinishedFirstPresentation(BaseBoss boss) {
			// All three completion flags are reset here, before the three parallel parts start, so
			// stale values cannot start the fight early.
			mZoomOutEnded = false;
			mSecondPresentationEnded = false;
			mIntroViewEnded = false;

			// Setup and show boss name view.
			LayerSystemViews.BossFightIntroViewDatapack bossFightIntroViewDatapack =
				LayerSystemViews.BossFightIntroViewDatapack.Create (_boss, BOSS_NAME_VIEW_APPEARANCE_TIME);
			var bossFightIntroView = ViewLoader.Instance.LoadView (ViewsNames.BossFightIntroView).
				GetComponent<LayerSystemViews.BossFightIntroView> ();
			bossFightIntroView.Closed += OnBossFightIntroViewClosed;

			// The boss fight intro view is added on top and carries the datapack with the boss and
			// the appearance time.
			peldador.Utils.LayerSystem.LayerManager.Instance.AddLayerOnTop (bossFightIntroView.gameObject, false,
				dataPack: bossFightIntroViewDatapack);

			_boss.PlaySecondPresentation ();

			// Animate camera to get more far.
			CameraOrtographicSizeAnimation cameraOrtographicSizeAnimation = 
				new CameraOrtographicSizeAnimation (new float[] { CAMERA_ZOOM_OUT_TIME }, new ValueType[] { GetCameraOrthoSize() }, Constants.NORMAL_CAMERA_ORTOGRAPHIC_SIZE, false);

			cameraOrtographicSizeAnimation.AnimationEnded += OnZoomOutAnimationEnded;

			CodeAnimationManager.Instance.ActivateAnimation (cameraOrtographicSizeAnimation, new object[]{ GameCamera.Instance.CameraBehaviour }, false, CAMERA_ZOOM_OUT_TIME);
		}

		/// <summary>
		/// Virtual, so subclasses can pick a different zoomed-out size for the camera animation.
		/// </summary>
		protected virtual float GetCameraOrthoSize()
		{
			return _finalOrtographicSize;
		}

		private void OnZoomOutAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e) {
			mZoomOutEnded = true;
			CheckSecondPartEnd ();
		}

		private void OnFinishedSecondPresentation(BaseBoss boss) {
			mSecondPresentationEnded = true;
			CheckSecondPartEnd ();

		}
			
		private void OnBossFightIntroViewClosed(LayerSystemViews.BossFightIntroView view) {
			mIntroViewEnded = true;
			CheckSecondPartEnd ();
		}

		/// <summary>
		/// Any of the three handlers can arrive last, and whichever sets the final flag shows the
		/// controls, re-attaches the camera and starts the fight.
		/// </summary>
		private void CheckSecondPartEnd() {
			if (mZoomOutEnded && mSecondPresentationEnded && mIntroViewEnded) {
				OnScreenController.Show ();
				GameCamera.Instance.Attach (false);
				StartFight ();
			}
		}

		private void StartFight() {
			_boss.StartFight ();
		}

		/// <summary>
		/// Uses the flag from OnBossDeath, so the death event must arrive before the dying
		/// animation ends.
		/// </summary>
		protected virtual void OnFinishedDyingAnimation(BaseBoss boss) {
			CommemorateLevelEnd (_mHasBeatenThisLevelNow, true);
		}

		protected virtual void OnBossDeath(Character character) {
			// Beats the level and unlocks the next one at the moment of death. The celebration
			// waits for the dying animation.
			_mHasBeatenThisLevelNow = TryBeatLevel ();
			TryUnlockNextLevel ();
			OnScreenController.Hide ();
		}

		/// <summary>
		/// Campaign 1 gives (2, 1). At or past LAST_CAMPAIGN_INDEX it returns null, so
		/// TryUnlockNextLevel unlocks nothing.
		/// </summary>
		protected override LevelIdentification GetNextLevelToUnlock() {
			if (LevelIdentification.CampaignId >= Constants.LAST_CAMPAIGN_INDEX)
				return null;
			else
				return new LevelIdentification (LevelIdentification.CampaignId + 1, 1);
		}

		#endregion
	}
}
