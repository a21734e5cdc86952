/*
 * Binds a sound-effect slider and a music slider to the SoundManager volumes. A slider change
 * stores the new volume and swaps that slider's icon between its enabled and disabled sprites. The
 * owning view forwards touches and controller input here. Controller left/right nudge whichever
 * slider is currently selected in that view, identified by the two indices given to the
 * constructor. RefreshIndicators, called from the views' OnStart, pulls the stored volumes back
 * into the sliders.
 */
using peldador.Cydevex.Controllers;
using peldador.tk2d;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
	public class VolumeControl
	{
		#region Constants
		
		private const int ENABLED_MUSIC_SPRITE_ID = 3;
		private const int DISABLED_MUSIC_SPRITE_ID = 8;
		
		private const int ENABLED_SOUND_EFFECT_SPRITE_ID = 4;
		private const int DISABLED_SOUND_EFFECT_SPRITE_ID = 9;
		
		/// <summary>
		/// Step per LEFT or RIGHT command: a selected music slider at 0.5 becomes 0.6 after RIGHT.
		/// </summary>
		private const float SLIDER_INCREMENT_PER_JOYSTICK = 0.1f;
		
		#endregion
		
		#region Private Attributes
		
		private Slider 						mSoundEffectSlider;
		
		private Slider 						mMusicSlider;
		
		private tk2dBaseSprite 				mSoundEffectSpriteRenderer;
		
		private tk2dBaseSprite 				mMusicSpriteRenderer;
		
		private int 						mSoundEffectSliderIndex;
		
		private int 						mMusicSliderIndex;
		
		/// <summary>
		/// Owning view, read to learn whether its selector is showing and which item is selected.
		/// </summary>
		private SelectableItemContainerView mSelectableItemContainerView;
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// The two index arguments must match the sliders' positions among the view's selectable
		/// items, or controller input will not reach them.
		/// </summary>
		public VolumeControl (
		Slider soundEffectSlider, Slider musicSlider,
		tk2dBaseSprite soundEffectSpriteRenderer, tk2dBaseSprite musicSpriteRenderer,
		int soundEffectSliderIndex, int musicSliderIndex,
		SelectableItemContainerView selectableItemContainerView)
		{
			// Load components		
			mSoundEffectSlider = soundEffectSlider;
			mMusicSlider = musicSlider;
			mSoundEffectSpriteRenderer = soundEffectSpriteRenderer;
			mMusicSpriteRenderer = musicSpriteRenderer;
			
			mSoundEffectSliderIndex = soundEffectSliderIndex;
			mMusicSliderIndex = musicSliderIndex;
			
			mSelectableItemContainerView = selectableItemContainerView;
			
			// Register events handlers
			
			mSoundEffectSlider.ValueChanged += OnSoundEffectSliderValueChanged;
			
			mMusicSlider.ValueChanged += OnMusicSliderValueChanged;
		}
		
		#endregion
		
		#region Methods
		
		public void RefreshIndicators()
		{
			mSoundEffectSlider.SelectedValue = SoundManager.SoundEffectVolume;
			mMusicSlider.SelectedValue = SoundManager.MusicVolume;
		}
		
		public void ParseOnTouch(Vector3 screenPosition, peldador.Utils.LayerSystem.InputManager.TouchPhases touchPhase, int fingerId)
		{
			mSoundEffectSlider.OnTouch(screenPosition, touchPhase, fingerId);
			mMusicSlider.OnTouch(screenPosition, touchPhase, fingerId);
		}
		
		/// <summary>
		/// Acts only while the view shows its selector. If LEFT and RIGHT both come up in one
		/// frame, RIGHT wins because it is checked last. The step applies to the slider whose index
		/// equals the current selection, and the selector is then repositioned.
		/// </summary>
		public void ParseGenericInput()
		{
			if (mSelectableItemContainerView.IsShowingSelector)
	        {
				float? valueModifier = null;
				
	            if (ControllerManager.TestCommandUp("LEFT"))
	            {
	                valueModifier = -SLIDER_INCREMENT_PER_JOYSTICK;
	            }
	
	            if (ControllerManager.TestCommandUp("RIGHT"))
	            {
	                valueModifier = SLIDER_INCREMENT_PER_JOYSTICK;
	            }
	
				if (valueModifier.HasValue)
				{
					int currentSliderIndex = mSelectableItemContainerView.CurrentSelectedIndex;
				
					if (currentSliderIndex == mSoundEffectSliderIndex)
					{
						mSoundEffectSlider.SelectedValue += valueModifier.Value;

						mSelectableItemContainerView.RefreshSelectorPosition();
					}
				
					if (currentSliderIndex == mMusicSliderIndex)
					{
						mMusicSlider.SelectedValue += valueModifier.Value;

						mSelectableItemContainerView.RefreshSelectorPosition();
					}
				}
	
	        }
		}
		
		#endregion
		
		#region Events
		
		/// <summary>
		/// Updates the icon first, then stores the volume in SoundManager; the sound-effect handler
		/// below follows the same order.
		/// </summary>
		private void OnMusicSliderValueChanged(Slider slider)
		{
			float currentValue = slider.SelectedValue;
			EvaluateMusicValue(currentValue);
			
			SoundManager.MusicVolume = currentValue;
		}
		
		private void OnSoundEffectSliderValueChanged(Slider slider)
		{
			float currentValue = slider.SelectedValue;
			EvaluateSoundEffectValue(currentValue);
			
			SoundManager.SoundEffectVolume = currentValue;
		}
		
		#endregion
		
		#region Private Methods
		
		private void EvaluateMusicValue(float value)
		{
			// Uses the disabled sprite when Aproximate(0, 0.001f) holds for the value, and the
			// enabled sprite otherwise.
			mMusicSpriteRenderer.spriteId = value.Aproximate(0, 0.001f) ? 
				DISABLED_MUSIC_SPRITE_ID: 
				ENABLED_MUSIC_SPRITE_ID;
		}
		
		private void EvaluateSoundEffectValue(float value)
		{
			mSoundEffectSpriteRenderer.spriteId = value.Aproximate(0, 0.001f) ? 
				DISABLED_SOUND_EFFECT_SPRITE_ID: 
				ENABLED_SOUND_EFFECT_SPRITE_ID;
		}
		
		#endregion
	}
}
