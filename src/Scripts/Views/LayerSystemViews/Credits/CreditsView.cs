/*
 * Plays the credits with cutscene music and a skip button that is hidden at first. The button
 * appears when the credits animation ends, when the touch area is released, or on the first Escape
 * or any command. When the button is already visible, Escape or a command loads level select, as
 * does releasing the button.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Cydevex.Views.LayerSystemViews.Credits;
using peldador.Cydevex.Controllers;

namespace peldador.Cydevex.Views.LayerSystemViews.Credits
{
	public class CreditsView : IInputReceivable
	{
		[SerializeField] GameObject _touchArea;
		[SerializeField] GameObject _skipButton;

		void Awake()
		{
			var creditsAnimationBridge = GetComponentInChildren<CreditsAnimationBridge>();
			creditsAnimationBridge.CreditsEnded += OnCreditsEnded;
		}

		void OnCreditsEnded()
		{
			ShowSkipButton();
		}

		void ShowSkipButton()
		{
			if (!_skipButton.activeSelf)
			{
				_skipButton.SetActive(true);
			}
		}

		void SkipOnClick()
		{
			LoadingManagerAdditions.LoadLevelSelect();
		}

		public override void OnStart()
		{
			SoundManager.PlayCutsceneBGM();

			// The touch area does nothing on press; on release it only reveals the skip button.
			RegisterButtonAction(_touchArea.name, gameobject => { }, gameobject => { ShowSkipButton(); });
			RegisterButtonAction(_skipButton.name, gameobject =>
			{
				SoundManager.PlayGenericButtonDown();
			},
			gameObject =>
			{
				SoundManager.PlayGenericButtonUp();
				SkipOnClick();
			});
			// The button is hidden here, after its action is registered, so it starts invisible.
			_skipButton.SetActive(false);
		}

		public override bool OnEscapeKeyDown()
		{
			ShowSkipOrSkip();
			return true;
		}

		void ShowSkipOrSkip()
		{
			// Two-step skip: the first press reveals the button and the second leaves the credits.
			if (!_skipButton.activeSelf)
			{
				ShowSkipButton();
			}
			else
			{
				SkipOnClick();
			}
		}

		public override bool OnTestGenericInput()
		{
			if (ControllerManager.TestAnyCommandUp())
			{
				ShowSkipOrSkip();
				return true;
			}
			return false;
		}
	}
}
