/*
 * Settings layer with buttons for an external web page, achievements, touch-control type, credits
 * and the intro cinematic, plus sound-effect and music sliders via VolumeControl. Awake registers
 * the actions and, depending on whether a joystick is assigned, decides which buttons remain and
 * where selection starts. OnLayerEffectStarted rearranges the layout for the same condition each
 * time the layer opens. Escape, BACK and PAUSE all close the layer.
 */
using peldador.Cydevex.GamingSocialNetwork;
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Cydevex.Controllers;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
	public class SettingsView : SelectableItemContainerView
	{
		#region Constants
		
		/// <summary>
		/// Local y that _lorriTecButtonBackground is moved to when no joystick is assigned.
		/// </summary>
		private const int ALONE_GAME_CENTER_BUTTON_Y = -32;
		
		#endregion
		
		#region Serialized Attributes
		
		[SerializeField]
		private GameObject 		_closeButton;
		
		[SerializeField]
		private GameObject 		_lorriTecButtonBackground;
		
		[SerializeField]
		private GameObject 		_lorriTecButton;
		
		[SerializeField]
		private GameObject 		_gameCenterButtonBackground;
		
		[SerializeField]
		private GameObject 		_gameCenterButton;
		
		[SerializeField]
		private Slider 			_soundEffectSlider;
		
		[SerializeField]
		private Slider 			_musicSlider;
		
		[SerializeField]
		private tk2dBaseSprite	_soundEffectSprite;
		
		[SerializeField]
		private tk2dBaseSprite 	_musicSprite;
		
		[SerializeField]
		private GameObject		_controlButton;
		
		[SerializeField]
		private GameObject		_creditsButton;
		
		[SerializeField]
		private GameObject 		_cinematicButton;
		
		[SerializeField]
		private tk2dBaseSprite	_controlSprite;
		
		[SerializeField]
		private GameObject		_right;
		
        [SerializeField]
        private MultiplePositionsSetter _multiplePositionsSetter;
		
		#endregion
		
		#region Private Attributes
		
		/// <summary>
		/// Sprite names, indexed in RefreshJoystickSprite by the int value of the current
		/// TouchMovementControllerTypes.
		/// </summary>
		private readonly string[] JOYSTICK_SPRITES = new string[]{"SettingsControl012", "SettingsControl01"};
		
		private VolumeControl 		mVolumeControl;
		
		private RewiredController 	mRewiredController;
		
		#endregion
		
        #region Private enums

        /// <summary>
        /// The name of the chosen value is passed to MultiplePositionsSetter as the position group.
        /// </summary>
        private enum Positions
        {
            WithoutJoystick, WithJoystick, WithJoystickOnAndroid
        }

        #endregion // Private enums

		#region Unity
		
		protected override void Awake()
		{
			base.Awake();
			
			RegisterButtonAction(_closeButton.name,
			(GameObject gameObj) => {},
			(GameObject gameobject) => 
			{
				Close();
			});
			
			RegisterButtonAction(_lorriTecButton.name,
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonDown();
			},
			(GameObject gameobject) => 
			{
				Application.OpenURL("http://games.example/other-games");
				
				SoundManager.PlayGenericButtonUp();
			});
			
			RegisterButtonAction(_gameCenterButton.name,
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonDown();
			},
			(GameObject gameobject) => 
			{
				SocialNetwork.ShowAchievementsDialog();
				
				SoundManager.PlayGenericButtonUp();
			});
			
			RegisterButtonAction(_controlButton.name,
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonDown();
			},
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonUp();

				ChangeJoystickType();
			});
			
			RegisterButtonAction(_creditsButton.name,
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonDown();
			},
			(GameObject gameobject) => 
			{
				LoadingManager.LoadAnotherScene("Credits");
				
				SoundManager.PlayGenericButtonUp();
			});
			
			RegisterButtonAction(_cinematicButton.name,
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonDown();
			},
			(GameObject gameobject) => 
			{
				LoadingManager.LoadAnotherScene("Cinematics", null, CutsceneType.Intro);
				
				SoundManager.PlayGenericButtonUp();
			});
			
			// 3 and 4 are the selectable-item indices of the sound-effect and music sliders in
			// this view.
			mVolumeControl = new VolumeControl(_soundEffectSlider, _musicSlider, 
			_soundEffectSprite, _musicSprite,
			3, 4, 
			this);
			
			mRewiredController = ControllerManager.GetController<RewiredController>();
			
			// The game center button is hidden and removed from input in every case.
			_gameCenterButtonBackground.gameObject.SetActive(false);
			SetInputStateOnComponent(_gameCenterButton.name, false);
			
			// With a joystick, _lorriTecButton is also hidden and selection starts at index 3, the
			// sound-effect slider's index. Without one, its background moves to
			// ALONE_GAME_CENTER_BUTTON_Y and selection starts on that button.
			if (mRewiredController.HasJoystickAssigned)
			{
				_lorriTecButtonBackground.gameObject.SetActive(false);
				SetInputStateOnComponent(_lorriTecButton.name, false);
				
				StartingIndex = 3;
			}
			else
			{
				_lorriTecButtonBackground.transform.localPosition = 
					new Vector3(_lorriTecButtonBackground.transform.localPosition.x, ALONE_GAME_CENTER_BUTTON_Y, _lorriTecButtonBackground.transform.localPosition.z);
				
				StartingIndex = _lorriTecButton.GetComponent<SelectableItem>().Index;
			}
		}
		
		#endregion
		
		#region Methods
		
		private void Close()
		{
			LayerManager.Instance.RemoveLayer(this.gameObject, false, true);
		}
		
		/// <summary>
		/// Cycles the saved touch control type. Each press moves to the next enum value and wraps
		/// to 0 after the last: 0 goes to 1, and the last value goes to 0. The sprite is refreshed
		/// afterwards.
		/// </summary>
		private void ChangeJoystickType()
		{
			var lastTouchMovementControllerType = System.Enum.GetValues(typeof(TouchMovementControllerTypes)).Cast<TouchMovementControllerTypes>().Last();
			var currentTouchMovementControllerType = SaveManager.GetCurrentTouchMovementControllerType();
				
			int nextId;
			if (currentTouchMovementControllerType == lastTouchMovementControllerType)
			{
				nextId = 0;
			}
			else
			{
				nextId = (int)currentTouchMovementControllerType + 1;
			}
			
			
			SaveManager.SetCurrentTouchMovementControllerType((TouchMovementControllerTypes)nextId);
			
			RefreshJoystickSprite();
		}
		
		private void RefreshJoystickSprite()
		{
			TouchMovementControllerTypes currentTouchMovementControllerType = SaveManager.GetCurrentTouchMovementControllerType();
			
			// The enum value's int is used directly as the index into JOYSTICK_SPRITES.
			_controlSprite.SetSprite(JOYSTICK_SPRITES[(int)currentTouchMovementControllerType]);
		}
		
		public override bool OnEscapeKeyDown()
		{
			Close();
			
			return true;
		}
		
		public override bool OnTouch (Vector3 screenPosition, peldador.Utils.LayerSystem.InputManager.TouchPhases touchPhase, int fingerId)
		{
			// In sliders parse
			mVolumeControl.ParseOnTouch(screenPosition, touchPhase, fingerId);
			
			// Base parse
			return base.OnTouch (screenPosition, touchPhase, fingerId);
		}
		
		/// <summary>
		/// BACK and PAUSE both close the layer. Otherwise the input goes to the sliders first, then
		/// to the base class.
		/// </summary>
		public override bool OnTestGenericInput ()
		{
			if (ControllerManager.TestCommandUp("BACK"))
			{
	            OnEscapeKeyDown();
	
				return true;
			}
			
			if (ControllerManager.TestCommandUp("PAUSE"))
			{
	            OnEscapeKeyDown();
	
				return true;
			}
			
            mVolumeControl.ParseGenericInput();

			return base.OnTestGenericInput ();
		}
		
		/// <summary>
		/// Moves the sliders to the volumes stored in SoundManager.
		/// </summary>
		public override void OnStart ()
		{
			// Sound changes parse
			mVolumeControl.RefreshIndicators();
		}
		
		/// <summary>
		/// On open, this plays the open sound, picks the layout group, enables the control button
		/// and _right only without a joystick, hides the close button when a joystick is assigned,
		/// and refreshes the control sprite. On removal only the close sound plays.
		/// </summary>
		public override void OnLayerEffectStarted (bool removing)
		{
			base.OnLayerEffectStarted (removing);
			
			if (!removing)
			{
				SoundManager.PlaySettingsOpen();
				
                // Any assigned joystick switches the layout group to WithJoystickOnAndroid.
                var mode = Positions.WithoutJoystick;

                if (mRewiredController.HasJoystickAssigned)
                {
					mode = Positions.WithJoystickOnAndroid;
                }

                _multiplePositionsSetter.SetPositionsOfGroup(mode.ToString());

				bool controlButtonIsActive = mode == Positions.WithoutJoystick;
                SetInputStateOnComponent(_controlButton.name, controlButtonIsActive);
                _right.gameObject.SetActive(mode == Positions.WithoutJoystick);

                bool hasJoystickAssigned = mRewiredController.HasJoystickAssigned;
                // With a joystick the close button is hidden and unselectable, which leaves BACK
                // or PAUSE as the way to close.
                _closeButton.gameObject.SetActive(!hasJoystickAssigned);
                SetInputStateOnComponent(_closeButton.name, !hasJoystickAssigned);

                RefreshJoystickSprite();
			}
			else
			{
				SoundManager.PlaySettingsClose();
			}
		}

		public override void OnLayerEffectFinished (bool removing)
		{
			base.OnLayerEffectFinished (removing);
		}
		
		#endregion
	}
}
