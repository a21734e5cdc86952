/*
 * A map button for one level. It shows one of four sprites depending on whether its level is
 * beaten and whether it is selected. Initialize reads the beaten state from the save and shows the
 * unselected sprite, and Select and Unselect switch sprites after that. When unlocked, Prepare
 * shows it at zero scale and Animate plays a pop-in scale animation. When that animation ends, the
 * stored hang-up action is called unless the animation was stopped abruptly.
 */
using System;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.Pause;
using peldador.Cydevex.LevelManagement;
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
	[RequireComponent(typeof(PausableBehaviour))]
	public class LevelShortcut : MonoBehaviour, IAnimatableElement
	{
		public event Action<Transform> FocusChanged;

		private SpriteRenderer mSpriteRenderer;
		[SerializeField] private Sprite _unfinishedSprite;
		[SerializeField] private Sprite _finishedSprite;
		[SerializeField] private Sprite _selectedUnfinishedSprite;
		[SerializeField] private Sprite _selectedFinishedSprite;
		private UnityEngine.UI.Button mButton;
		[SerializeField] private int _levelIndex;
		public int LevelIndex
		{
			get { return _levelIndex; }
		}
		private bool mIsFinished = false;
		/// <summary>
		/// Scale keyframes go from 0 at the start to 1.2 at time 0.3 and settle at 1 at time 0.4,
		/// giving an overshooting pop. The z scale stays at 1.
		/// </summary>
		private static readonly TimeAndVector3[] ANIMATION_TIME_AND_SCALES = new TimeAndVector3[]
		{
			new TimeAndVector3(0, new Vector3(0,0,1)),
			new TimeAndVector3(0.3f, new Vector3(1.2f,1.2f,1)),
			new TimeAndVector3(0.4f, new Vector3(1,1,1)),
		};
		private GameobjectAbsoluteScaleAnimation mScaleAnimation;
		private Action mHangUpAction;
		public bool Visible
		{
			get
			{
				return gameObject.activeSelf;
			}
			set
			{
				gameObject.SetActive(value);
			}
		}

		public Transform StartFocusTransform
		{
			get
			{
				return transform;
			}
		}

		private void Awake()
		{
			var pausableBehaviour = GetComponent<PausableBehaviour>();
			pausableBehaviour.PauseStateChanged += OnPauseStateChanged;

			mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
			mButton = GetComponent<UnityEngine.UI.Button>();
		}

		private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
		{
			// mScaleAnimation is null when no animation is running, so pausing with nothing
			// playing does nothing.
			if (mScaleAnimation != null)
			{
				if (pausableBehaviour.IsPaused)
				{
					CodeAnimationManager.Instance.PauseAnimation(mScaleAnimation);
				}
				else
				{
					CodeAnimationManager.Instance.ResumeAnimation(mScaleAnimation);
				}
			}
		}

		private void OnValidate()
		{
			// Names the GameObject after its level, such as LevelShortcut_4. LevelSelectView
			// registers the button action under this name.
			name = GetType().Name + "_" + _levelIndex;
		}

		private void OnDestroy()
		{
			if (mScaleAnimation != null)
			{
				CodeAnimationManager.Instance.StopAndRemoveAnimation(mScaleAnimation);
			}
		}

		public void Initialize(int campaignIndex)
		{
			LevelIdentification levelIdentification = new LevelIdentification(campaignIndex, _levelIndex);
			mIsFinished = SaveManager.IsLevelBeaten(levelIdentification);
			// Shows the unselected sprite that matches the beaten state just read.
			Unselect();
		}
		
		public void Unselect()
		{
			mSpriteRenderer.sprite = mIsFinished ? _finishedSprite : _unfinishedSprite;
		}
		
		public void Select()
		{
			mSpriteRenderer.sprite = mIsFinished ? _selectedFinishedSprite : _selectedUnfinishedSprite;
		}

		private void OnScaleAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
		{
			// An abrupt stop, as in OnDestroy, does not call the hang-up action. The field is
			// cleared either way, so the pause and destroy handlers skip it afterwards.
			if (!e.StoppedAbruptly)
			{
				mHangUpAction();
				mHangUpAction = null;
			}
			mScaleAnimation = null;
		}
		
		public void Prepare()
		{
			Visible = true;
			// The shortcut becomes active but starts at zero scale, keeping z, so Animate can grow
			// it from nothing.
			transform.localScale = new Vector3(0,0,transform.localScale.z);
		}
		
		public bool Animate(Action hangUpAction, float intervalBetweenElements, bool isLast)
		{
			mHangUpAction = hangUpAction;
			mScaleAnimation = new GameobjectAbsoluteScaleAnimation(ANIMATION_TIME_AND_SCALES.GetTimes(), ANIMATION_TIME_AND_SCALES.GetValues(), transform.localScale);
			mScaleAnimation.AnimationEnded += OnScaleAnimationEnded;
			SoundManager.PlayLevelSelectNextLevelAppear();
			CodeAnimationManager.Instance.ActivateAnimation(mScaleAnimation, new object[] { gameObject });
			
			// Raises FocusChanged with its own transform once the animation has started, and
			// always reports true.
			FocusChanged(StartFocusTransform);
			return true;
		}
	}
}
