/*
 * Drives the level-select HUD. It shows a localized title for the current campaign and selected
 * level, shows or hides the campaign arrows, and routes clicks and controller commands either to
 * the level-select container or to the settings layer. Awake builds the text containers and
 * registers the button actions. The click handlers and EvaluateArrowsAppearance read the datapack,
 * so OnDataPackReceived must run before any of them. After that, the container's
 * SelectedLevelIndexChanged event keeps the title and the arrows up to date.
 */
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Views.LevelSelect;
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.Cydevex.Controllers;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
	public class LevelSelectHUDView :
		IInputReceivable
	{
		#region Constants
		
		/// <summary>
		/// SetTitle fills this with the campaign id: campaign 2 gives the key CAMPAIGN_2_NAME,
		/// which is looked up in the CAMPAIGNS table.
		/// </summary>
		private const string CAMPAIGN_NAME_KEY_FORMAT = "CAMPAIGN_{0}_NAME";
		
		#endregion
		
		#region Properties
		
		#region Serialized Properties
		
		[SerializeField]
		private tk2dTextMesh 	_campaignNameTextMesh;
		
		[SerializeField]
		private GameObject 		_settingsButton;
		
		[SerializeField]
		private GameObject 		_backButton;
		
		[SerializeField]
		private GameObject 		_advanceButton;
		
		[SerializeField]
		private GameObject 		_playButton;
                
		[SerializeField]
	    private tk2dTextMesh 	_settingsHint;
		
		[SerializeField]
		private tk2dTextMesh 	_tabBackHint;
		
		[SerializeField]
		private tk2dTextMesh 	_tabNextHint;
		
		#endregion;
		
		#region Private Attributes
		
		private LevelSelectHUDViewDatapack		mLevelSelectHUDViewDatapack;
		
		private ILevelSelectContainer 			mLevelSelectContainer;
		
		private Tk2dTextMeshContainer 			mCampaignNameContainer;
		
		private TextMeshFormatTemplate 			mCampaignNameFormatTemplate;
		
		/// <summary>
		/// Identifies the highest-indexed level of the current campaign; the advance arrow appears
		/// only once this level is beaten.
		/// </summary>
		private LevelIdentification				mLastLevelIdentification;
		
		private Tk2dTextMeshContainer 			mSettingsHintContainer;
		
		private TextMeshFormatTemplate 			mSettingsHintTemplate;
		
		private RewiredController 				mRewiredController;
		
		private int								mLastLevelIndex;
				
		/// <summary>
		/// Cached arrow visibility, so that the controller tab commands act only while the matching
		/// arrow is shown.
		/// </summary>
		private bool							mIsBackButtonVisible;
		
		private bool							mIsAdvanceButtonVisible;
		
		#endregion
		
		#endregion		
				
		#region Unity
		
		/// <summary>
		/// The templates are taken once here from the text meshes and reused for every later title
		/// and hint. Each button acts only on release; its press action does nothing.
		/// </summary>
		private void Awake()
		{
			mCampaignNameContainer = new Tk2dTextMeshContainer(_campaignNameTextMesh);
			mCampaignNameFormatTemplate = TextMeshFormatter.GetTemplate(mCampaignNameContainer);
			
			mSettingsHintContainer = new Tk2dTextMeshContainer(_settingsHint);
			mSettingsHintTemplate = TextMeshFormatter.GetTemplate(mSettingsHintContainer);
			
			mRewiredController = ControllerManager.GetController<RewiredController>();
			
			RegisterButtonAction(_settingsButton.name,
			(GameObject gameobject) => {}, 
			(GameObject gameobject) => 
			{
				SettingsOnClick();
			});
			
			RegisterButtonAction(_backButton.name,
			(GameObject gameobject) => {},
			(GameObject gameobject) => 
			{
				BackOnClick();
			});
						
			RegisterButtonAction(_advanceButton.name,
			(GameObject gameobject) => {},
			(GameObject gameobject) => 
			{
				AdvanceOnClick();
			});
			
			RegisterButtonAction(_playButton.name,
			(GameObject gameobject) => {},
			(GameObject gameobject) =>
			{
				PlayOnClick();
			});
		}
		
		#endregion
		
		#region Events
		
		private void SettingsOnClick()
		{
			var settingsView = ViewLoader.Instance.LoadView(ViewsNames.SettingsView).GetComponent<SettingsView>();
			
			LayerManager.Instance.AddLayerOnTop(settingsView.gameObject);
		}
		
		private void BackOnClick()
		{
			// From campaign 2 this opens campaign 1, and AdvanceOnClick opens campaign 3.
			// EvaluateArrowsAppearance hides back at campaign 1 and advance from campaign 3 on,
			// which keeps these ids in that span.
			mLevelSelectContainer.OpenLevelSelect(mLevelSelectHUDViewDatapack.CampaignId - 1);
		}
		
		private void AdvanceOnClick()
		{
			mLevelSelectContainer.OpenLevelSelect(mLevelSelectHUDViewDatapack.CampaignId + 1);
		}
		
		private void PlayOnClick()
		{
			mLevelSelectContainer.OpenLevel(mLevelSelectContainer.SelectedLevelIndex);
		}
		
		/// <summary>
		/// Raised by the container when the selection moves; it refreshes the arrows and the title
		/// for the new index.
		/// </summary>
		private void OnSelectedLevelIndexChanged()
		{
			EvaluateArrowsAppearance();
			
			SetTitle(mLevelSelectContainer.SelectedLevelIndex);
		}
		
		#endregion
		
		#region Private Methods
		
		private void EvaluateArrowsAppearance()
		{
			int campaignId = mLevelSelectHUDViewDatapack.CampaignId;
			int selectLevelIndex = mLevelSelectContainer.SelectedLevelIndex;
			
			// Back needs a campaign id above 1. Advance needs an id below 3 and the campaign's
			// last level beaten, so campaign 1 with its last level unbeaten shows neither arrow.
			mIsBackButtonVisible = campaignId > 1;
			mIsAdvanceButtonVisible = campaignId < 3 && SaveManager.IsLevelBeaten(mLastLevelIdentification);
			
			_backButton.SetActive(mIsBackButtonVisible);
			_advanceButton.SetActive(mIsAdvanceButtonVisible);
		}
		
		/// <summary>
		/// Builds the title from two localized strings, the campaign name and a UI format whose {0}
		/// receives that name and {1} the level index. The result is applied with the template
		/// captured in Awake.
		/// </summary>
		private void SetTitle(int selectLevelIndex)
		{
			int campaignId = mLevelSelectHUDViewDatapack.CampaignId;
			string campaignNameKey = string.Format(CAMPAIGN_NAME_KEY_FORMAT, campaignId);
			string campaignName = LocalizationManager.GetText("CAMPAIGNS", campaignNameKey);
			
			string levelNameFormatKey = "LEVEL_SELECT_LEVEL_NAME_FORMAT";
			string levelNameFormat = LocalizationManager.GetText("UI", levelNameFormatKey);
			
			string title = string.Format(levelNameFormat, campaignName, selectLevelIndex);
			
			TextMeshFormatter.FormatTextMeshFollowingTemplate(mCampaignNameContainer, title, mCampaignNameFormatTemplate);
		}
		
		#endregion
		
		#region Methods
		
		public override void OnStart()
		{
			
		}
		
		/// <summary>
		/// On this screen escape quits the application instead of going back, and reports the key
		/// as handled.
		/// </summary>
		public override bool OnEscapeKeyDown()
		{
			Application.Quit();
			
			return true;
		}
		
		/// <summary>
		/// Every later click and arrow check reads the fields set here, so this must run first. The
		/// subscriptions are what keep the title and arrows current afterwards.
		/// </summary>
		public override void OnDataPackReceived (object dataPack)
		{
			mLevelSelectHUDViewDatapack = (LevelSelectHUDViewDatapack)dataPack;
			
			mLevelSelectContainer = mLevelSelectHUDViewDatapack.LevelSelectContainer;
			mLevelSelectContainer.SelectedLevelIndexChanged += OnSelectedLevelIndexChanged;
			mLevelSelectContainer.WhaleArrivedOnLevel += OnWhaleArrivedOnLevel;
			
			SetTitle(mLevelSelectContainer.SelectedLevelIndex);
			
			int campaignId = mLevelSelectHUDViewDatapack.CampaignId;
			bool isCampaignBeaten = true;

			// Sorting by LevelIndex makes the final element the highest index: indices 3, 1, 2
			// become 1, 2, 3, and mLastLevelIndex ends as 3. With no levels the loop never runs
			// and mLastLevelIndex keeps its previous value.
			LevelShortcut[] toArr = mLevelSelectContainer.LevelShortcutDatabase.Levels.NewOrderBy(levelShortcut => levelShortcut.LevelIndex).ToArray();
			
			int toArrLength = toArr.Length;
			for (int toArrIndex = 0; toArrIndex < toArrLength; toArrIndex++)
			{
				LevelShortcut currentLevelShortcut = toArr[toArrIndex];
				
				int levelIndex = currentLevelShortcut.LevelIndex;
				LevelIdentification levelIdentification = new LevelIdentification(campaignId, levelIndex);
				
				if (!SaveManager.IsLevelBeaten(levelIdentification))
				{
					isCampaignBeaten = false;
				}
				
				if (toArrIndex == toArrLength - 1)
				{
					mLastLevelIndex = levelIndex;
				}
			}
			
			// Must be set before EvaluateArrowsAppearance, which checks whether this level is
			// beaten.
			mLastLevelIdentification = new LevelIdentification(campaignId, mLastLevelIndex);
			
			EvaluateArrowsAppearance();
			
			// Hints related to joystick
			bool showJoystickHints = mRewiredController.HasJoystickAssigned;
			bool hasOnlyAppleTVJoystickAssigned = mRewiredController.HasOnlyAppleTVJoystickAssigned;
			
			_settingsHint.gameObject.SetActive(showJoystickHints);
			// Tab hints need a joystick and hasOnlyAppleTVJoystickAssigned false. With a joystick
			// and that flag true, the settings hint still shows but both tab hints are hidden.
			bool areTabHintsActive = showJoystickHints && !hasOnlyAppleTVJoystickAssigned;
			_tabBackHint.gameObject.SetActive(areTabHintsActive);
			_tabNextHint.gameObject.SetActive(areTabHintsActive);
			
			// Play button related to joystick
			_playButton.SetActive(!showJoystickHints);
			// With a joystick the play button is also removed from input, so it can be neither
			// selected nor pressed.
			SetInputStateOnComponent(_playButton.name, !showJoystickHints);
			
			if (showJoystickHints)
			{
				// The text is only set while the hint is visible; otherwise the mesh keeps its
				// previous text.
				string settingsHintKey = hasOnlyAppleTVJoystickAssigned ? "PRESS_MENU" : "PRESS_PAUSE";
				string settingsHintText = LocalizationManager.GetText("UI", settingsHintKey);
				
				TextMeshFormatter.FormatTextMeshFollowingTemplate(mSettingsHintContainer, settingsHintText, mSettingsHintTemplate);
			}
		}
		
		/// <summary>
		/// Checks commands in order and stops at the first one that acts. PAUSE or SETTINGS open
		/// the settings layer. TAB_BACK and TAB_NEXT act only while their arrow is visible;
		/// otherwise checking falls through. Returns false when nothing was handled.
		/// </summary>
		public override bool OnTestGenericInput ()
		{
			if (ControllerManager.TestCommandUp("PAUSE"))
			{
				SettingsOnClick();
				
				return true;
			}
			
			if (ControllerManager.TestCommandUp("SETTINGS"))
			{
				SettingsOnClick();
				
				return true;
			}
			
			if (ControllerManager.TestCommandUp("TAB_BACK"))
			{
				if (mIsBackButtonVisible)
				{
					BackOnClick();
					
					return true;
				}
			}
			
			if (ControllerManager.TestCommandUp("TAB_NEXT"))
			{
				if (mIsAdvanceButtonVisible)
				{
					AdvanceOnClick();
					
					return true;
				}
			}

            return false;
		}
		
		#endregion
		#region Handlers
		private void OnWhaleArrivedOnLevel(int levelIndex)
		{
		}
		#endregion
	}
}
