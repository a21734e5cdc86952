/*
 * Types out a queue of localized whale talks, one per click. The datapack arrives through
 * OnDataPackReceived, and the first talk starts only when the layer's opening effect finishes.
 * While a talk is typing, the skip button is active; when typing ends, the main button appears
 * with a label that depends on whether talks remain. Clicks, escape and any controller command
 * either skip the typing or advance. After the last talk the layer is removed, raising
 * BeganClosing and then Closed around the removal effect.
 */
using System;
using peldador.Cydevex.Controllers;
using peldador.Cydevex.Views;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.Utils.Typing;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
	public class WhaleDialogView : IInputReceivable
	{
		private const float TYPING_DELAY = 0.025f;
		
		[SerializeField]
		private tk2dTextMesh        _text = null;
		[SerializeField]
		private TypingBehaviour     _typingBehaviour = null;
		[SerializeField]
		private tk2dTextMesh        _buttonText = null;
		[SerializeField]
		private GameObject          _button = null;
		[SerializeField]
		private GameObject          _skipButton = null;
		[SerializeField]
		private tk2dSlicedSprite    _backgroundText = null;
		
		private peldador.tk2d.Tk2dTextMeshContainer mTextMeshContainer = null;
		private TextMeshFormatTemplate mTextMeshFormatTemplate = null;
		
		private peldador.tk2d.Tk2dTextMeshContainer mButtonTextMeshContainer = null;
		private TextMeshFormatTemplate mButtonTextMeshFormatTemplate = null;
		
		private RewiredController mRewiredController = null;
		private WhaleDialogViewDatapack mDatapack = null;
		
		/// <summary>
		/// Builds the text containers and templates that SetNextTalk and OnFinishedTyping rely on.
		/// It stretches the background to the camera's drawing width and sizes the skip collider to
		/// the whole visible area, so a tap anywhere ends the typing.
		/// </summary>
		private void Awake()
		{
			RegisterButtonAction
			(
				_button.name,
				(GameObject gameobject) => { SoundManager.PlayGenericButtonDown(); },
				(GameObject gameobject) => { OnButtonClick(); SoundManager.PlayGenericButtonUp(); }
			);
			RegisterButtonAction
			(
				_skipButton.name,
				(GameObject gameobject) => {  },
				(GameObject gameobject) => { OnSkipClick(); }
			);
			
			mTextMeshContainer = new peldador.tk2d.Tk2dTextMeshContainer(_text);
			mTextMeshFormatTemplate = TextMeshFormatter.GetTemplate(mTextMeshContainer);
			
			mButtonTextMeshContainer = new peldador.tk2d.Tk2dTextMeshContainer(_buttonText);
			mButtonTextMeshFormatTemplate = TextMeshFormatter.GetTemplate(mButtonTextMeshContainer);
			
			_typingBehaviour.TypingMethod = new peldador.tk2d.tk2dTypingMethod(_text);
			_typingBehaviour.TextInterpreter = new global::peldador.Utils.Text.NormalTextInterpreter();
			_typingBehaviour.StartedTyping += HandleStartedTyping;
			_typingBehaviour.FinishedTyping += OnFinishedTyping;
			
			Camera camera = GetComponent<Camera>();
			var cameraSize = (Vector2)(camera.GetOrtographicDrawingSize());
			
			_backgroundText.dimensions = new Vector2(cameraSize.x, _backgroundText.dimensions.y);
			
			BoxCollider boxCollider = _skipButton.GetComponent<BoxCollider>();
			boxCollider.center = Vector3.zero;
			boxCollider.size = new Vector3(cameraSize.x, cameraSize.y, boxCollider.size.z);
			
			mRewiredController = ControllerManager.GetController<RewiredController>();
		}
		
		public event WhaleDialogViewHandler BeganClosing = null;
		public event WhaleDialogViewHandler Closed = null;
		
		private void HandleStartedTyping()
		{
			
		}
		
		/// <summary>
		/// The canceled flag is not read, so a skipped talk and a fully typed one end the same way.
		/// </summary>
		private void OnFinishedTyping(bool canceled)
		{
			_button.gameObject.SetActive(true);
			_skipButton.gameObject.SetActive(false);
			
			// With one key still queued the label is NEXT_TITLE; once the last key has been taken
			// it is OK_TITLE.
			string buttonTitle = peldador.Utils.LocalizationManager.GetText("UI", mDatapack.HasMoreTalks ? "NEXT_TITLE" : "OK_TITLE");
			TextMeshFormatter.FormatTextMeshFollowingTemplate(mButtonTextMeshContainer, buttonTitle, true);
		}
		
		private void OnButtonClick()
		{
			// The talk being shown has already been dequeued, so this reflects only the talks
			// after it.
			if(mDatapack.HasMoreTalks)
			{
				SetNextTalk();
				return;
			}

			Close();
		}
		
		private void OnSkipClick()
		{
			_typingBehaviour.End(false);
		}
		
		/// <summary>
		/// Requires a datapack with at least one key, or the dequeue throws.
		/// </summary>
		private void SetNextTalk()
		{
			_button.gameObject.SetActive(false);
			_skipButton.gameObject.SetActive(true);
			
			string key = mDatapack.GetNextTalkKey();
			string localizedTalk = peldador.Utils.LocalizationManager.GetText("WHALE_TALKS", key);
			string formattedTalk = TextMeshFormatter.FormatTextMeshFollowingTemplate(mTextMeshContainer, localizedTalk, mTextMeshFormatTemplate);
			
			// Clears the previous talk before typing starts, so the new one appears from an empty
			// box.
			mTextMeshContainer.Text = String.Empty;
			_typingBehaviour.Begin(formattedTalk, TYPING_DELAY);
		}
		
		private void Close()
		{
			LayerManager.Instance.RemoveLayer(this.gameObject, false, false);
		}
		
		/// <summary>
		/// Always returns true. Escape either finishes the current typing or acts as a button
		/// click.
		/// </summary>
		public override bool OnEscapeKeyDown()
		{
			if(_typingBehaviour.IsTyping)
			{
				OnSkipClick();
				return true;
			}
			else
			{
				OnButtonClick();
				return true;
			}
		}
		
		/// <summary>
		/// Any released command is treated like escape, and the method returns true whether or not
		/// a command was seen.
		/// </summary>
		public override bool OnTestGenericInput()
		{
			if(ControllerManager.TestAnyCommandUp())
			{
				SoundManager.PlayGenericButtonUp();
				OnEscapeKeyDown();
			}
				
			return true;
		}
		
		public override void OnDataPackReceived(object dataPack)
		{
			mDatapack = (WhaleDialogViewDatapack)dataPack;
		}
		
		/// <summary>
		/// removing is true for the closing effect and false for the opening one.
		/// </summary>
		public override void OnLayerEffectStarted(bool removing)
		{
			if(removing)
			{
				if(BeganClosing != null)
					BeganClosing(this);
					
				SoundManager.PlayWhaleSpeechClose();
			}
			else
			{
				SoundManager.PlayWhaleSpeechOpen();
			}
		}
		
		public override void OnLayerEffectFinished(bool removing)
		{
			if(removing)
			{
				if(Closed != null)
					Closed(this);
			}
			else
			{
				// The first talk waits for the opening effect to finish, so typing never starts
				// under the transition.
				SetNextTalk();
				SoundManager.PlayWhaleSpeechTextBegin();
			}
		}
		
		/// <summary>
		/// The main button stays hidden until the first talk finishes typing.
		/// </summary>
		public override void OnStart()
		{
			mTextMeshContainer.Text = String.Empty;
			_button.gameObject.SetActive(false);
		}
		
		public delegate void WhaleDialogViewHandler(WhaleDialogView view);
	}
}
