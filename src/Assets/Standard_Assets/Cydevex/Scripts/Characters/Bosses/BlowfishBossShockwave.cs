/*
 * Shows and hides a shockwave effect. Show plays its animation from the start and enables the
 * collider and renderers. Hide rewinds the animation, freezes it at speed 0 and disables them
 * again. Components are cached once, by whichever of Awake or Hide runs first, and the trigger
 * subscription is made at that point. A trigger from the MainCharacter raises HitMainCharacter at
 * most once per Show, because only Show resets the flag. AnimationEnded leads into Hide.
 */
#region Using Directives

using peldador.Utils;
using UnityEngine;

#endregion

namespace peldador.Cydevex.Characters.Bosses
{
	public class BlowfishBossShockwave : MonoBehaviour
	{
		#region Instance Methods

		public void Show()
		{
			// Re-arms the single hit, so each shown shockwave can damage the main character once.
			mHitMainCharacter = false;

			mCollider.enabled = true;

			foreach (var renderer in mRenderers)
			{
				renderer.enabled = true;
			}

			mAnimator.speed = 1;
			mAnimator.Play(SHOCKWAVE_ANIMATION_NAME, 0, 0f);
		}

		public void Hide()
		{
			TryInitialize();

			// Rewinds to frame 0 before speed is set to 0, so the hidden shockwave rests on its
			// first frame.
			mAnimator.Play(SHOCKWAVE_ANIMATION_NAME, 0, 0f);

			mAnimator.speed = 0;
			mCollider.enabled = false;

			foreach (var renderer in mRenderers)
			{
				renderer.enabled = false;
			}
		}

		public void AnimationEnded()
		{
			Hide();
		}

		#endregion

		#region Instance Methods

		private void Awake()
		{
			TryInitialize();
		}

		/// <summary>
		/// The flag stops a second call from looking up the components again and subscribing the
		/// trigger handler twice.
		/// </summary>
		private void TryInitialize()
		{
			if (!mInitialized)
			{
				mInitialized = true;

				mAnimator = GetComponent<Animator>();

				mShockwaveColliderBroadcaster = GetComponentInChildren<ColliderBroadcaster>();
				mShockwaveColliderBroadcaster.TriggerEnter += OnColliderBroadcasterTriggerEnter;

				mCollider = GetComponentInChildren<Collider>();

				mRenderers = GetComponentsInChildren<Renderer>();
			}
		}

		private void OnColliderBroadcasterTriggerEnter(Collider collider)
		{
			var container = collider.GetComponent<ColliderContainer>();

			if (container != null)
			{
				if (container.Owner is MainCharacter && !mHitMainCharacter)
				{
					mHitMainCharacter = true;
					HitMainCharacter(this);
				}
			}
		}

		#endregion

		#region Delegates

		public delegate void BlowfishBossShockwaveHandler(BlowfishBossShockwave shockwave);

		#endregion

		#region Events

		public event BlowfishBossShockwaveHandler HitMainCharacter;

		#endregion

		#region Constants

		private const string SHOCKWAVE_ANIMATION_NAME = "Shockwave";

		#endregion

		#region Properties

		/// <summary>
		/// Gives the duration in seconds of the clip looked up by the shockwave animation name.
		/// </summary>
		public float Length
		{
			get { return mAnimator.GetClip(SHOCKWAVE_ANIMATION_NAME).length; }
		}

		#endregion

		#region Fields

		private Animator mAnimator;

		private bool mHitMainCharacter;

		private ColliderBroadcaster mShockwaveColliderBroadcaster;

		private Collider mCollider;

		private Renderer[] mRenderers;

		private bool mInitialized;

		#endregion
	}
}
