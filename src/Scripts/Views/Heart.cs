/*
 * One heart image in the life display. IsFull stores the state and mirrors it into the animator's
 * IsFull bool. Lose and Recover change the state and play the matching animation. The image sprite
 * only changes when RefreshSprite is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace peldador.Cydevex.Views
{
	public class Heart : MonoBehaviour
	{
		[SerializeField] Sprite _emptySprite;
		[SerializeField] Sprite _fullSprite;

		RectTransform mRectTransform;
		Animator mAnimator;
		Image mImage;
		bool _isFull;

		public float Width
		{
			get { return mRectTransform.rect.width; }
		}
		public Vector2 Position
		{
			get { return mRectTransform.anchoredPosition; }
			set
			{
				mRectTransform.anchoredPosition = value;
				// After the anchored position is set, z is forced to 0 and scale to one. This
				// undoes any z or scale picked up when SetParent kept the world transform.
				mRectTransform.localPosition = new Vector3(mRectTransform.localPosition.x, mRectTransform.localPosition.y, 0);
				mRectTransform.localScale = Vector3.one;
			}
		}
		public Vector2 Size
		{
			get { return mImage.rectTransform.sizeDelta; }
			set { mImage.rectTransform.sizeDelta = value; }
		}
		public bool IsFull
		{
			get { return _isFull; }
			set
			{
				_isFull = value;
				// The animator parameter is updated on every assignment, even when the value is
				// unchanged.
				mAnimator.SetBool("IsFull", value);
			}
		}

		enum Animations
		{
			Losing,
			HeartRecovering
		}

		void Awake()
		{
			mRectTransform = GetComponent<RectTransform>();
			mAnimator = GetComponent<Animator>();
			mImage = GetComponent<Image>();
		}

		public void Lose()
		{
			IsFull = false;
			mAnimator.Play(Animations.Losing.ToString());
		}

		public void Recover()
		{
			IsFull = true;
			mAnimator.Play(Animations.HeartRecovering.ToString());
		}

		void OnAnimatorRestarted()
		{
			// The self-assignment runs the setter, which pushes the stored flag back into the
			// animator's IsFull parameter.
			IsFull = IsFull;
		}

		public void RefreshSprite()
		{
			mImage.sprite = IsFull ? _fullSprite : _emptySprite;
		}
	}
}
