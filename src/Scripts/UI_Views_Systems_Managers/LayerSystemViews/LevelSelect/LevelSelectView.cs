/*
 * Drives one world's level-select map. It registers the scene's totems, level shortcuts and paths,
 * places the whale and the camera, and plays any pending unlock and beat animations before giving
 * input to the HUD and the shortcut buttons. OnStart runs the setup in a fixed order, because the
 * shortcut database built in RegisterButtons is needed by the paths and the whale. Next it either
 * shows the one-time whale dialog, with animations starting as the dialog begins closing, or
 * starts the animations at once. When they end, or when none are pending, interactivity is enabled
 * and the HUD layer opens. A damped camera follow in FixedUpdate tracks the whale or a shortcut.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using peldador.Utils.Pause;
using peldador.Utils.LayerSystem;
using Rewired;
using peldador.Cydevex.Controllers;
using peldador.Utils;
using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Cydevex.LevelManagement;

namespace peldador.Cydevex.Views.LevelSelect
{
	[RequireComponent(typeof(PausableBehaviour))]
	public class LevelSelectView : IInputReceivable, ILevelSelectContainer
	{
		public event Action SelectedLevelIndexChanged;
		/// <summary>
		/// Raised with the level index both when the whale arrives by travelling and when it is
		/// teleported by keyboard navigation.
		/// </summary>
		public event Action<int> WhaleArrivedOnLevel;
		
		/// <summary>
		/// Smoothing time, in seconds, passed to SmoothDamp while the camera follows a target.
		/// </summary>
		private const float CAMERA_SMOOTH_MOVE_TIME = 0.3f;
		[SerializeField] private GameObject _fakeCameraMover;
		[SerializeField] private Whale _whale;
		private LevelShortcutDatabase mLevelShortcutDatabase;
		[SerializeField] private int _worldNumber;
		private Dictionary<int, TotemIcon> mTotemIcons = new Dictionary<int, TotemIcon>();
		private LevelShortcut mSelectedLevelShortcut;
		private PathDatabase mPathDatabase;
		private Vector3 mCameraVelocity;
		/// <summary>
		/// Passed to LevelSelectAnimator as the gap between element animations.
		/// </summary>
		private const float INTERVAL_BETWEEN_ANIMATIONS = 0.1f;

		public LevelShortcutDatabase LevelShortcutDatabase
		{
			get
			{
				return mLevelShortcutDatabase;
			}
		}
		private float mMinimumX;
		private float mMaximumX;
		private Transform mTransformToFollow;
		private int mSelectedLevelIndex;
		public int SelectedLevelIndex
		{
			get
			{
				return mSelectedLevelIndex;
			}
			private set
			{
				// The clamp treats level indices as running from 1 to the number of shortcuts.
				// With five shortcuts, 7 becomes 5 and 0 becomes 1. An index inside that range
				// that has no shortcut makes the database indexer throw.
				mSelectedLevelIndex = Mathf.Clamp(value, 1, mLevelShortcutDatabase.Levels.Count());
				// Only a different previous shortcut is unselected. Setting the same index again
				// reselects it and still raises SelectedLevelIndexChanged.
				if(mSelectedLevelShortcut != null && mSelectedLevelShortcut.LevelIndex != mSelectedLevelIndex)
				{
					mSelectedLevelShortcut.Unselect();
				}
				mSelectedLevelShortcut = mLevelShortcutDatabase[mSelectedLevelIndex];
				mSelectedLevelShortcut.Select();
				if (SelectedLevelIndexChanged != null)
				{
					SelectedLevelIndexChanged();
				}
			}
		}
		private bool mIsInteractivityEnabled;
		/// <summary>
		/// Set when a pending beat animation belongs to the last level, so that OnAnimationsEnded
		/// moves on to the next world instead of showing the HUD.
		/// </summary>
		private bool mWillBeLastLevelUnlock = false;
		private LevelSelectHUDView mLevelSelectHudView;
		/// <summary>
		/// Hang-up action from the animator. It is held while the whale travels to a newly unlocked
		/// shortcut and is called in OnWhaleArrived.
		/// </summary>
		private Action mHangUpAction;
		/// <summary>
		/// Called once when the camera reaches the followed target, then cleared.
		/// </summary>
		private Action mFollowArrivedAction;
		
		//Animation
		private LevelSelectAnimator mLevelSelectAnimator;
		
		private ItemsCategoriesView mItemsCategoriesView;
		private WhaleDialogView mWhaleDialogView;
		
		private void Awake()
		{
			var pausableBehaviour = GetComponent<PausableBehaviour>();
			pausableBehaviour.PauseStateChanged += PausableBehaviour_PauseStateChanged;

			_whale.gameObject.SetActive(true);
			
			_whale.Arrived += OnWhaleArrived;
			
			var camera = GetComponent<Camera>();
			Vector2 drawingSize = camera.GetOrtographicDrawingSize();
			_fakeCameraMover.transform.localPosition = new Vector3(0, 0, _fakeCameraMover.transform.localPosition.z);
			mLimitCollider = GetComponent<BoxCollider>();
			// The camera mover's horizontal limits come from the BoxCollider's bounds and the
			// orthographic view width. For a view 10 wide and a bounds max.x of 30, the minimum is
			// -30 + 5 = -25.
			mMinimumX = -mLimitCollider.bounds.max.x + drawingSize.x / 2;
			mMaximumX = mLimitCollider.bounds.min.x + drawingSize.x / 2 + (Constants.GAME_WIDTH - drawingSize.x);

			// Each overlay view is loaded once here and hidden. It is activated only when it is
			// pushed onto the layer stack.
			mLevelSelectHudView = ViewLoader.Instance.LoadView(ViewsNames.LevelSelectHUDView).GetComponent<LevelSelectHUDView>();
			mLevelSelectHudView.gameObject.SetActive(false);

			mItemsCategoriesView = ViewLoader.Instance.LoadView(ViewsNames.ItemsCategoriesView).GetComponent<ItemsCategoriesView>();
			// The items view and the dialog deactivate themselves through these handlers once they
			// have finished closing.
			mItemsCategoriesView.ClosedAnimationEnded += OnClosedAnimationEnded;
			mItemsCategoriesView.gameObject.SetActive(false);
			
			mWhaleDialogView = ViewLoader.Instance.LoadView(ViewsNames.WhaleDialogView).GetComponent<WhaleDialogView>();
			// Animations or the HUD start as soon as the dialog begins closing, not after it has
			// closed.
			mWhaleDialogView.BeganClosing += OnWhaleDialogBeganClosing;
			mWhaleDialogView.Closed += OnWhaleDialogClosed;
			mWhaleDialogView.gameObject.SetActive(false);
			
			// The evaluator receives each animated element together with a hang-up action. For
			// shortcuts it keeps that action until the whale arrives.
			mLevelSelectAnimator = new LevelSelectAnimator(INTERVAL_BETWEEN_ANIMATIONS, OnAnimationEndedEvaluator);
			mLevelSelectAnimator.AnimationsEnded += OnAnimationsEnded;
		}

		private void OnClosedAnimationEnded(ItemsCategoriesView view)
		{
			view.gameObject.SetActive(false);
		}
		
		private void OnWhaleDialogBeganClosing(WhaleDialogView view)
		{
			TryStartAnimationsOrShowHUD();
		}
		
		private void OnWhaleDialogClosed(WhaleDialogView view)
		{
			view.gameObject.SetActive(false);
		}
		
		private void OnWhaleArrived(Whale whale, int currentIndex)
		{
			if (WhaleArrivedOnLevel != null)
			{
				WhaleArrivedOnLevel(currentIndex);
			}
			// While a sequence runs, the whale's arrival releases the animator through the hang-up
			// action stored by OnAnimationEndedEvaluator.
			if (mLevelSelectAnimator.IsRunning)
			{
				mHangUpAction();
				mHangUpAction = null;
			}
		}
		
		private bool OnAnimationEndedEvaluator(IAnimatableElement element, Action hangUpAction)
		{
			// Only shortcuts make the whale travel: the unlocked level is selected and the whale
			// goes there at normal speed. Every other element returns false.
			if(element is LevelShortcut)
			{
				mHangUpAction = hangUpAction;
				LevelShortcut levelShortcut = (LevelShortcut)element;
				SelectedLevelIndex = levelShortcut.LevelIndex;
				_whale.GoTo(SelectedLevelIndex, false);
				return true;
			}
			return false;
		}
		
		private void OnAnimationsEnded()
		{
			// If the beaten level was the last of this world and another campaign follows, the
			// next world's level-select scene loads instead of the HUD opening.
			if(mWillBeLastLevelUnlock && (_worldNumber < Constants.LAST_CAMPAIGN_INDEX))
			{
				string sceneName = LevelNameManager.GetLevelSelectSceneName(_worldNumber + 1);
				LoadingManager.LoadAnotherScene(sceneName, null, null);
			}
			else
			{
				ReleaseInteractivityAndShowHUD();
			}
			// The camera stops following only if it is still on the whale; a shortcut follow is
			// left in place.
			UnfollowWhale();
		}

		private void OnAnimatableElementFocusChanged(Transform transform)
		{
		}
		
		private void PausableBehaviour_PauseStateChanged(PausableBehaviour pausableBehaviour)
		{
			// Pause is forwarded to the animator only while a sequence is running.
			if (mLevelSelectAnimator.IsRunning)
			{
				mLevelSelectAnimator.SetPaused(pausableBehaviour.IsPaused);
			}
		}
		
		private Collider mLimitCollider;
		
		private void FixedUpdate()
		{
			if(mTransformToFollow != null)
			{
				Vector3 cameraFocusPosition = GetCameraFocusPosition(mTransformToFollow);
				_fakeCameraMover.transform.localPosition = Vector3.SmoothDamp(_fakeCameraMover.transform.localPosition, cameraFocusPosition, ref mCameraVelocity, CAMERA_SMOOTH_MOVE_TIME);
				// Following continues after arrival. mFollowArrivedAction fires only on the first
				// step where the positions roughly match, and keyboard navigation passes Unfollow
				// here so the camera stops at that point.
				if(_fakeCameraMover.transform.localPosition.ApproximatelyInt(cameraFocusPosition))
				{
					if (mFollowArrivedAction != null)
					{
						mFollowArrivedAction();
						mFollowArrivedAction = null;
					}
				}
			}
		}
		
		private Vector3 GetFocusLocalPosition(Transform transform)
		{
			// The target's position expressed in the camera mover's own local space.
			Vector3 focusLocalPosition = _fakeCameraMover.transform.InverseTransformPoint(transform.position);
			return focusLocalPosition;
		}
		
		private Vector3 GetCameraFocusPosition(float xLocalPosition)
		{
			// The target's x is negated and then clamped to the limits set in Awake, so the mover
			// shifts opposite to the target. The y and z values keep their current values.
			float xPosition = Mathf.Clamp(-xLocalPosition, mMinimumX, mMaximumX);
			Vector3 cameraFocusPosition = new Vector3(xPosition, _fakeCameraMover.transform.localPosition.y, _fakeCameraMover.transform.localPosition.z);
			return cameraFocusPosition;
		}
		
		private Vector3 GetCameraFocusPosition(Transform transform)
		{
			Vector3 focusLocalPosition = GetFocusLocalPosition(transform);
			return GetCameraFocusPosition(focusLocalPosition.x);
		}
		
		/// <summary>
		/// Jumps the camera without smoothing. This is used at setup and when animations begin.
		/// </summary>
		private void ForceCameraPosition(float xLocalPosition)
		{
			Vector3 cameraFocusPosition = GetCameraFocusPosition(xLocalPosition);
			_fakeCameraMover.transform.localPosition = cameraFocusPosition;
		}
		
		private void ForceCameraPosition(Transform transform)
		{
			Vector3 focusLocalPosition = GetFocusLocalPosition(transform);
			ForceCameraPosition(focusLocalPosition.x);
		}

		private void ForceCameraPositionToLevelShortcut(int index)
		{
			LevelShortcut levelShortcut = mLevelShortcutDatabase[index];
			ForceCameraPosition(levelShortcut.transform);
		}
		
		private void Follow(Transform transform, Action followArrivedAction)
		{
			mTransformToFollow = transform;
			mFollowArrivedAction = followArrivedAction;
		}
		
		private void FollowWhale()
		{
			Follow(_whale.transform, null);
		}
		
		private void FollowLevelShortcut(int index, Action followArrivedAction)
		{
			LevelShortcut levelShortcut = mLevelShortcutDatabase[index];
			Follow(levelShortcut.transform, followArrivedAction);
		}
		
		private void Unfollow()
		{
			mTransformToFollow = null;
		}
		
		private void UnfollowWhale()
		{
			if (mTransformToFollow.Equals(_whale.transform))
			{
				Unfollow();
			}
		}
		
		private LevelIdentification CreateLevelIdentification(LevelShortcut levelShortcut)
		{
			return new LevelIdentification(_worldNumber, levelShortcut.LevelIndex);
		}
		
		private LevelIdentification CreateLevelIdentification(TotemIcon totemIcon)
		{
			return new LevelIdentification(_worldNumber, totemIcon.LevelIndex);
		}
		
		private void LoadSelectedLevelIndex()
		{
			LevelIdentification lastPlayedLevel = SaveManager.GetLastPlayedLevel();
			int selectedLevelIndex;
			// Resumes at the last played level when it belongs to this world; otherwise it starts
			// at the lowest level index present.
			if (lastPlayedLevel.CampaignId == _worldNumber)
			{
				selectedLevelIndex = lastPlayedLevel.LevelId;
			}
			else
			{
				selectedLevelIndex = mLevelShortcutDatabase.Levels.Min(level => level.LevelIndex);
			}
			SelectedLevelIndex = selectedLevelIndex;
		}

		private void RegisterTotems()
		{
			var totemIcons = FindObjectsOfType<TotemIcon>();
			foreach(var totemIcon in totemIcons)
			{
				LevelIdentification levelIdentification = CreateLevelIdentification(totemIcon);
				// A beaten level whose beat animation is still pending is shown as not beaten
				// until the animation reveals it.
				bool beaten = SaveManager.IsLevelBeaten(levelIdentification) && !SaveManager.IsLevelBeatAnimationPending(levelIdentification);
				totemIcon.Beaten = beaten;
				int levelIndex = totemIcon.LevelIndex;
				// Totems are keyed by LevelIndex so EvaluatePendingAnimationsAndStart can find
				// them. A later totem with the same index replaces an earlier one.
				mTotemIcons[levelIndex] = totemIcon;
			}
		}

		private void RegisterButtons()
		{
			// Shortcuts are sorted by LevelIndex before the database is built. Each button action
			// is registered under the GameObject's name, which LevelShortcut.OnValidate sets from
			// the level index.
			var shortcuts = FindObjectsOfType<LevelShortcut>().NewOrderBy(levelShortcut => levelShortcut.LevelIndex).ToArray();
			mLevelShortcutDatabase = new LevelShortcutDatabase(shortcuts);
			foreach (var levelShortcut in shortcuts)
			{
				levelShortcut.Initialize(_worldNumber);
				RegisterButtonAction(levelShortcut.gameObject.name,
				                     (GameObject gameobject) =>
				                     {
					
				                     },
				                     (GameObject gameobject) =>
				                     {
					LevelShortcut shortcut = gameobject.GetComponent<LevelShortcut>();
					OnLevelShortcutClicked(shortcut);
				});
				
				var levelIdentification = CreateLevelIdentification(levelShortcut);
				// Same rule as for totems: a level whose unlock animation is pending stays hidden
				// until the animation shows it.
				bool isUnlocked = SaveManager.IsLevelUnlocked(levelIdentification) && !SaveManager.IsLevelUnlockAnimationPending(levelIdentification);
				levelShortcut.Visible = isUnlocked;
			}
			// Selecting a level needs the database, so it happens only after the database is
			// built.
			LoadSelectedLevelIndex();
		}

		private void RegisterPaths()
		{
			var paths = FindObjectsOfType<Path>();
			mPathDatabase = new PathDatabase(paths);
			
			foreach(var path in paths)
			{
				path.Initialize(mLevelShortcutDatabase);
				LevelShortcut levelShortcut = mLevelShortcutDatabase[path.DestinationLevelIndex];
				// A path is active only when its destination shortcut is visible, which follows
				// the unlock rule above.
				bool activated = levelShortcut.gameObject.activeSelf;
				path.SetActivated(activated);
			}
		}
		
		private void InitializeWhale()
		{
			_whale.LevelShortcuts = mLevelShortcutDatabase;
			_whale.PathDatabase = mPathDatabase;
			// The whale is placed on the selected level and the camera jumps to it, so the map
			// opens already centred there.
			_whale.ForceLevelPosition(SelectedLevelIndex);
			Transform whaleTransform = _whale.transform;
			ForceCameraPosition(whaleTransform);
		}
		
		private bool EvaluatePendingAnimationsAndStart()
		{
			bool hasAnimation = false;
			bool cameraPositionForced = false;
			foreach(var levelShortcut in mLevelShortcutDatabase.Levels)
			{
				LevelIdentification levelIdentification = CreateLevelIdentification(levelShortcut);
				if(SaveManager.IsLevelUnlockAnimationPending(levelIdentification))
				{
					hasAnimation = true;
					levelShortcut.FocusChanged += OnAnimatableElementFocusChanged;
					// An unlock queues the path from the previous level and then the shortcut
					// itself. For level 3, the path from 2 to 3 is queued before shortcut 3.
					Path path = mPathDatabase.GetPath(levelShortcut.LevelIndex - 1, levelShortcut.LevelIndex);
					path.FocusChanged += OnAnimatableElementFocusChanged;
					// The camera jumps only to the first pending element's start focus; later
					// elements are reached by following the whale.
					if(!cameraPositionForced)
					{
						cameraPositionForced = true;
						ForceCameraPosition(path.StartFocusTransform);
					}
					mLevelSelectAnimator.AddElement(path);
					mLevelSelectAnimator.AddElement(levelShortcut);
					// Pending flags are cleared as soon as the animation is queued, so it plays
					// once even if the scene is left before it finishes.
					SaveManager.SetIsLevelUnlockAnimationPending(levelIdentification, false);
				}
				if(SaveManager.IsLevelBeatAnimationPending(levelIdentification))
				{
					hasAnimation = true;
					TotemIcon totemIcon = mTotemIcons[levelIdentification.LevelId];
					totemIcon.FocusChanged += OnAnimatableElementFocusChanged;
					if(!cameraPositionForced)
					{
						cameraPositionForced = true;
						ForceCameraPosition(totemIcon.StartFocusTransform);
					}
					mLevelSelectAnimator.AddElement(totemIcon);
					// This compares against the last shortcut in the database's enumeration.
					if(levelIdentification.LevelId == mLevelShortcutDatabase.Levels.Last().LevelIndex)
					{
						mWillBeLastLevelUnlock = true;
					}
					SaveManager.SetIsLevelBeatAnimationPending(levelIdentification, false);
				}
			}
			if(hasAnimation)
			{
				// The camera follows the whale, and the queued animations play only after the
				// white fade-out ends.
				FollowWhale();
				WhiteFadeView whiteFadeView = WhiteFadeView.CreateAndShow(WhiteFadeView.Mode.FadeOut);
				whiteFadeView.FadeEnded += OnWhiteFadeViewEnded;
			}
			return hasAnimation;
		}
		
		private void OnWhiteFadeViewEnded()
		{
			mLevelSelectAnimator.Play();
		}
		
		private void ReleaseInteractivityAndShowHUD()
		{
			mIsInteractivityEnabled = true;
			OpenHudView();
		}
		
		private void OpenHudView()
		{
			bool inputLocked = false;
			LevelSelectHUDViewDatapack levelSelectHudViewDataPack = new LevelSelectHUDViewDatapack(_worldNumber, this);
			mLevelSelectHudView.gameObject.SetActive(true);
			// The HUD layer is added without locking input and receives this view as its
			// level-select container.
			LayerManager.Instance.AddLayerOnTop(mLevelSelectHudView.gameObject, inputLocked, levelSelectHudViewDataPack);
		}

		private void TryStartAnimationsOrShowHUD()
		{
			if(!EvaluatePendingAnimationsAndStart())
			{
				ReleaseInteractivityAndShowHUD();
			}
		}
		
		private bool TryShowWhaleDialog()
		{
			// The whale dialog shows once per world, and the flag recording that it was shown is
			// saved as soon as it opens.
			if(SaveManager.DisplayedDialogForLevelSelect(_worldNumber))
			{
				return false;
			}
			WhaleDialogViewDatapack whaleDialogViewDataPack = new WhaleDialogViewDatapack();
			// Dialog keys come from a per-world table indexed by the world number.
			foreach(string talkKey in Constants.WHALE_DIALOGS_FOR_WORLDS[_worldNumber])
			{
				whaleDialogViewDataPack.AddTalkKey(talkKey);
			}
			
			mWhaleDialogView.gameObject.SetActive(true);
			LayerManager.Instance.AddLayerOnTop(mWhaleDialogView.gameObject, true, whaleDialogViewDataPack);
			SaveManager.SetDisplayedDialogForLevelSelect(_worldNumber, true);
			return true;
		}
		
		private void OnDestroy()
		{
			// Stops a running sequence when the view is destroyed.
			if (mLevelSelectAnimator.IsRunning)
			{
				mLevelSelectAnimator.Stop();
			}
		}
		
		public override void OnStart()
		{
			// Order matters: shortcuts must be registered before paths, and the whale needs both
			// databases and the selected index.
			RegisterTotems();
			RegisterButtons();
			RegisterPaths();
			InitializeWhale();
			if(!TryShowWhaleDialog())
			{
				TryStartAnimationsOrShowHUD();
			}
			SoundManager.PlayMapBGM();
		}

		public override bool OnTestGenericInput()
		{
			// Until animations finish and the HUD opens, commands are not consumed here.
			if (mIsInteractivityEnabled)
			{
				if (ControllerManager.TestCommandUp("COMMIT"))
				{
					OpenLevel(SelectedLevelIndex);
					return true;
				}
				
				if (ControllerManager.TestCommandUp("LEFT"))
				{
					// Moving left needs the previous level to be unlocked. The camera follows the
					// new shortcut until it arrives and then stops, while the whale teleports
					// rather than travels.
					if (SelectedLevelIndex > 1)
					{
						int previousLevel = SelectedLevelIndex-1;
						if(SaveManager.IsLevelUnlocked(new LevelIdentification(_worldNumber, previousLevel)))
						{
							SelectedLevelIndex--;
							FollowLevelShortcut(SelectedLevelIndex, (Action)Unfollow);
							TeleportWhaleToLevel();
						}
					}
					else if(_worldNumber > 1)
					{
						string sceneName = LevelNameManager.GetLevelSelectSceneName(_worldNumber - 1);
						LoadingManager.LoadAnotherScene(sceneName, null, null);
					}
					// Handled commands return true even when nothing changes, so the input is
					// consumed.
					return true;
				}

				if (ControllerManager.TestCommandUp("RIGHT"))
				{
					int numberOfLevels = mLevelShortcutDatabase.Levels.Count();
					if (SelectedLevelIndex < numberOfLevels)
					{
						int nextLevel = SelectedLevelIndex+1;
						if(SaveManager.IsLevelUnlocked(new LevelIdentification(_worldNumber, nextLevel)))
						{
							SelectedLevelIndex++;
							FollowLevelShortcut(SelectedLevelIndex, (Action)Unfollow);
							TeleportWhaleToLevel();
						}
					}
					else
					{
						// The last level is taken to be the one whose index equals the shortcut
						// count. The next world opens only if that level is beaten and this is not
						// the last campaign.
						var lastLevelOfCampaign = new LevelIdentification(_worldNumber, numberOfLevels);
						if(_worldNumber < Constants.LAST_CAMPAIGN_INDEX && SaveManager.IsLevelBeaten(lastLevelOfCampaign))
						{
							string sceneName = LevelNameManager.GetLevelSelectSceneName(_worldNumber+1);
							LoadingManager.LoadAnotherScene(sceneName, null, null);
						}
					}
					return true;
				}
			}
			return false;
		}

		#region Touches
		public override bool OnTouch(Vector3 screenPosition, peldador.Utils.LayerSystem.InputManager.TouchPhases touchPhase, int fingerId)
		{
			// While interactivity is off, touches are swallowed by returning true without reaching
			// the base handling, so the shortcut buttons cannot be pressed during animations.
			if(mIsInteractivityEnabled)
			{
				return base.OnTouch(screenPosition, touchPhase, fingerId);
			}
			return true;
		}
		#endregion

		private void OnLevelShortcutClicked(LevelShortcut levelShortcut)
		{
			SelectedLevelIndex = levelShortcut.LevelIndex;
			// A first click sends the whale to the level; clicking the level the whale already
			// rests on opens it.
			bool dontNeedToMove = !_whale.IsTravelling && (_whale.CurrentLevelIndex == levelShortcut.LevelIndex);
			if(dontNeedToMove)
			{
				OpenLevel(levelShortcut.LevelIndex);
			}
			else
			{
				MoveWhaleToLevel(false);
			}
		}
		
		private void MoveWhaleToLevel(bool fastTravel)
		{
			_whale.GoTo(SelectedLevelIndex, fastTravel);
			SoundManager.PlayLevelSelectLevelSelected();
		}
		
		private void TeleportWhaleToLevel()
		{
			// A teleport raises WhaleArrivedOnLevel here before placing the whale directly on the
			// selected level.
			if (WhaleArrivedOnLevel != null)
			{
				WhaleArrivedOnLevel(SelectedLevelIndex);
			}
			_whale.ForceLevelPosition(SelectedLevelIndex);
			SoundManager.PlayLevelSelectLevelSelected();
		}

		public void OpenLevel(int levelIndex)
		{
			LevelIdentification levelIdentification = new LevelIdentification(_worldNumber, levelIndex);
			// If any item is unlocked, the categories view opens first and receives the level to
			// load. Otherwise the level scene loads straight away and the music fades out.
			if(SaveManager.IsAnyItemFromAnySlotUnlocked())
			{
				mItemsCategoriesView.gameObject.SetActive(true);
				LayerManager.Instance.AddLayerOnTop(mItemsCategoriesView.gameObject, true, levelIdentification);
				SoundManager.PlayLevelSelectLevelConfirmed();
			}
			else
			{
				string sceneName = LevelNameManager.GetSceneName(levelIdentification);
				SoundManager.PlayLevelSelectLevelEnter();
				SoundManager.StopAllMusic(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				LoadingManager.LoadAnotherScene(sceneName, null, null);
			}
		}
		
		public void OpenLevelSelect(int campaignIndex)
		{
			string sceneName = LevelNameManager.GetLevelSelectSceneName(campaignIndex);
			LoadingManager.LoadAnotherScene(sceneName, null, null);
		}
	}
}
