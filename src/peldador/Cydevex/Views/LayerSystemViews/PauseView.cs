/*
 * Pause layer shown over a running level. It pauses physics while shown, offers
 * quit-to-level-select, restart and resume buttons, and hosts sound-effect and music sliders
 * through a VolumeControl. Layer effect callbacks drive the physics pausing; they raise Closed
 * when removal starts and RemovedTotally when it ends. Controller input goes first to the
 * pause/back check, then to the sliders, then to the base selection handling.
 */
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using peldador.Cydevex.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using peldador.Cydevex.LevelManagement;

namespace peldador.Cydevex.Views.LayerSystemViews
{
	public class PauseView : SelectableItemContainerView
	{
		#region Events
		
		/// <summary>
		/// Closed fires as the removal effect begins; RemovedTotally fires after that effect
		/// finishes.
		/// </summary>
		public event PauseViewHandler Closed;
		public event PauseViewHandler RemovedTotally;
		
		public delegate void PauseViewHandler(PauseView pauseView);
		
		#endregion
		
		#region Properties
		
		#region Serialized Fields
		
		[SerializeField]
		private GameObject 	_quitLevel;
		
		[SerializeField]
		private GameObject 	_restart;
		
		[SerializeField]
		private GameObject 	_resume;
		
		[SerializeField]
		private peldador.tk2d.Slider _soundEffectSlider;
		
		[SerializeField]
		private peldador.tk2d.Slider _musicSlider;
		
		[SerializeField]
		private tk2dBaseSprite	_soundEffectSprite;
		
		[SerializeField]
		private tk2dBaseSprite 	_musicSprite;
		
		#endregion
		
		#region Private Attributes
		
		private VolumeControl	mVolumeControl;
		
		#endregion
		
		#endregion		
		
		#region Unity
		
		protected override void Awake()
		{
			base.Awake();
			
			// 0 and 1 are the selectable-item indices of the sound-effect and music sliders in
			// this container. VolumeControl compares them with the current selection when handling
			// left/right input.
			mVolumeControl = new VolumeControl(_soundEffectSlider, _musicSlider, 
				_soundEffectSprite, _musicSprite,
				0, 1, 
				this);
		}
		
		#endregion
		
		#region Events
		
		private void OnQuitClick()
		{
			// The level select to return to is derived from the active scene's name, so it follows
			// whichever level is loaded.
			LevelIdentification beingPlayedLevelIdentification = LevelNameManager.GetLevelIdentificationFromSceneName(SceneManager.GetActiveScene().name);
			
			string levelMenuSceneName = LevelNameManager.GetLevelSelectSceneName(beingPlayedLevelIdentification);
			
			LoadingManager.LoadAnotherScene(levelMenuSceneName);
		}
		
		private void OnRestartClick()
		{
			// Clearing first means LoadingManager holds no checkpoint when the last loaded scene
			// is loaded again.
			LoadingManager.Checkpoint = null;
			
			LoadingManager.LoadAnotherScene(LoadingManager.LastLoadedScene);
		}
		
		private void OnResumeClick()
		{
			// Removing the layer starts its removal effect, and OnLayerEffectStarted resumes
			// physics at that point.
			LayerManager.Instance.RemoveLayer(this.gameObject);
		}
		
		#endregion
		
		#region Methods
		
		public override void OnStart ()
		{
			// Each button plays the generic down sound on press, then on release plays the up
			// sound before running its action.
			RegisterButtonAction(_quitLevel.name,
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonDown();
			},
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonUp();
				
				OnQuitClick();
			});
			
			RegisterButtonAction(_restart.name,
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonDown();
			},
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonUp();
				
				OnRestartClick();
			});
			
			RegisterButtonAction(_resume.name,
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonDown();
			},
			(GameObject gameobject) => 
			{
				SoundManager.PlayGenericButtonUp();
				
				OnResumeClick();
			});
			
			// Moves both sliders to the volumes stored in SoundManager.
			mVolumeControl.RefreshIndicators();
		}

		public override void OnLayerEffectStarted (bool removing)
		{
			base.OnLayerEffectStarted (removing);
			
			// Physics resumes as soon as removal starts, not when the effect ends.
			if (removing)
			{
				PhysicsPauseManager.Instance.Resume();
				
				if (Closed != null)
				{
					Closed(this);
				}
			}
			else
			{
				PhysicsPauseManager.Instance.Pause();
			}
		}
		
		public override void OnLayerEffectFinished (bool removing)
		{
			base.OnLayerEffectFinished (removing);
			
			if (removing)
			{
				if (RemovedTotally != null)
				{
					RemovedTotally(this);
				}
			}
		}

        public override bool OnEscapeKeyDown()
        {
            OnResumeClick();
            
            return true;
        }
		
		public override bool OnTestGenericInput ()
		{
			// PAUSE closes the menu just as BACK does; both resume through OnEscapeKeyDown. In
			// that case the sliders and base navigation are skipped for the frame.
			if (ControllerManager.TestCommandUp("PAUSE") || ControllerManager.TestCommandUp("BACK"))
			{
	            OnEscapeKeyDown();
	
				return true;
			}
			
            // Left/right change a slider only when a slider is selected. The base class still
            // receives the input afterwards.
            mVolumeControl.ParseGenericInput();

			return base.OnTestGenericInput ();
		}
		
		/// <summary>
		/// Every touch reaches both sliders before the base class handles it, whatever the base
		/// returns.
		/// </summary>
		public override bool OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
		{
			// In sliders parse
			mVolumeControl.ParseOnTouch(screenPosition, touchPhase, fingerId);
			
			// Base parse
			return base.OnTouch (screenPosition, touchPhase, fingerId);
		}
		
		#endregion
	}
}
