/*
 * A pooled selector that glides toward positions it is given. FixedUpdate moves it with SmoothDamp
 * and switches the animator from the Moving trigger back to Idle on arrival. The Select animation
 * plays only while the selector is at rest. Initialize resets the animation, facing and particles
 * when the selector is taken for use, and Remove hands it back to the pool.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Cydevex.Views
{
	[PoolElementDescriptor("Prefabs/FlyingSelector", 5, null)]
	public class FlyingSelector : MonoBehaviour
	{
		const float TIME_TO_ARRIVE = 0.1f;

		enum Animations
		{
			Idle,
			Select,
			Moving
		}

		bool mIsFlying;
		Vector3 mTargetPosition;
		/// <summary>
		/// Carried between FixedUpdate calls because SmoothDamp reads and updates it to keep the
		/// motion smooth.
		/// </summary>
		Vector3 mVelocity;
		PoolElement mPoolElement;
		Animator mAnimator;
		ParticleSystem mParticleSystem;

		public Vector3 Position
		{
			get
			{
				return transform.position;
			}
			set
			{
				transform.position = value;
			}
		}
		public bool FlipX
		{
			get
			{
				// Facing is read from the sign of the x scale on the animator's parent, and the
				// setter writes ±1, which replaces any other magnitude.
				return Mathf.Sign(mAnimator.transform.parent.localScale.x) == -1;
			}
			set
			{
				mAnimator.transform.parent.localScale = new Vector3(value ? -1 : 1, 
					mAnimator.transform.parent.localScale.y, 
					mAnimator.transform.parent.localScale.z);
			}
		}

		void Awake()
		{
			mPoolElement = GetComponent<PoolElement>();
			mPoolElement.CanBePushed = false;
			mAnimator = GetComponentInChildren<Animator>();
			mParticleSystem = GetComponentInChildren<ParticleSystem>();
		}

		void FixedUpdate()
		{
			if (mIsFlying)
			{
				// Closes most of the remaining distance in about TIME_TO_ARRIVE (0.1 s).
				transform.position = Vector3.SmoothDamp(transform.position, mTargetPosition, ref mVelocity, TIME_TO_ARRIVE);
				// When the position is considered reached, flying stops and the Idle trigger is
				// set.
				if(transform.position.ApproximatelyInt(mTargetPosition))
				{
					mIsFlying = false;
					mAnimator.SetTrigger(Animations.Idle.ToString());
				}
			}
		}

		#region Public Methods

		public void Initialize()
		{
			mAnimator.Play(Animations.Idle.ToString(), 0, 0);
			FlipX = true;
			mParticleSystem.Restart();
		}

		public void Fly(Vector2 position)
		{
			mIsFlying = true;
			// The current z is kept so only the 2D position changes.
			mTargetPosition = new Vector3(position.x, position.y, transform.position.z);
			mAnimator.SetTrigger(Animations.Moving.ToString());
		}

		public void PlaySelectAnimation()
		{
			if (!mIsFlying)
				mAnimator.SetTrigger(Animations.Select.ToString());
		}

		public void Remove()
		{
			mPoolElement.OnPoolElementActionFinished();
		}

		#endregion
	}
}
