/*
 * A heart pickup that the hook can pull and that the main character collects on contact. Its
 * collider is off while it is being pulled, so it cannot be collected mid-pull. Touching a
 * ColliderContainer owned by a MainCharacter calls OnHeartCollected, plays the particle and the
 * sound, raises HeartCollected and destroys the heart.
 */
using System;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.HookPullable
{
	public class CollectableHeart : MonoBehaviour, IHookPullable
	{
        public event EventHandler<EventArgs> HeartCollected;
	    public event EventHandler<EventArgs> HeartPulled;

		private Collider mCollider;

		private void Awake()
		{
			mCollider = GetComponent<Collider>();
            GetComponentInChildren<Animator>().Play( "Idle" );
		}

		#region IHookPullable implementation

		/// <summary>
		/// Every hook can attach to a heart.
		/// </summary>
		public bool CanAttach( Weapons.Hook hook )
		{
			return true;
		}

		public Collider GetParticleCollider()
		{
			return mCollider;
		}

		public void OnBeganPulling()
		{
			mCollider.enabled = false;

            if ( HeartPulled != null )
            {
                HeartPulled( this, EventArgs.Empty );
            }
		}

		public void OnEndedPulling( float stunDuration )
		{
			mCollider.enabled = true;
		}

		public Transform GetHookPullableTransform()
		{
			return this.transform;
		}

		public Transform GetHookPullableParent()
		{
			return this.transform.parent;
		}

		public void SetHookPullableParent( Transform parent )
		{
			this.transform.parent = parent;
		}

		/// <summary>
		/// A heart has no reaction to a failed pull.
		/// </summary>
		public void TryStunBecauseCouldNotPull( float stunDuration )
		{
		}

		public Bounds GetCameraBounds()
		{
			return mCollider.bounds.ConvertYToZ( this.transform.position.z );
		}

		/// <summary>
		/// Reports no pull-test collider and, below, no intermediate positions.
		/// </summary>
		public bool TryGetPullTestCollider( ref Collider collider )
		{
			return false;
		}

		public Vector3[] IntermediatePositions
		{
			get
			{
				return null;
			}
		}

		public void ArrivedOnIntermediatePosition( int index )
		{

		}

		#endregion

		void OnTriggerEnter( Collider other )
		{
			ColliderContainer container = other.GetComponent<ColliderContainer>();

			if ( container != null && container.Owner is MainCharacter )
			{
				( container.Owner as MainCharacter ).OnHeartCollected();
				PlayHeartParticle();
                SoundManager.PlayHeartCollected();
                
				// Listeners are notified before Destroy; Unity removes the object at the end of
				// the frame, so it is still valid inside the handlers.
				if ( HeartCollected != null )
				{
                    HeartCollected( this, EventArgs.Empty );
				}

				Destroy( this.gameObject );
			}
		}

		private void PlayHeartParticle()
		{
			ParticleSystem particle = ParticleRetriever.GetParticle( ParticleAlias.HeartCollected );
			// The particle system comes from ParticleRetriever, is placed 80 units above the heart
			// and is then restarted.
			particle.transform.position = this.transform.position + Vector3.up * 80;
			particle.Restart();
		}
	}
}
