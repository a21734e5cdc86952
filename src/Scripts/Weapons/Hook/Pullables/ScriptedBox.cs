/*
 * A pushable object that the hook can pull toward a single intermediate position whose height is
 * fixed at 56. Pulling disables its collider and raises BeganPulling, and ending the pull enables
 * the collider again. Reaching an intermediate position makes CanAttach return false and removes
 * the HookHighlighter, so the box is pulled there only once.
 */
using System;
using peldador.Cydevex.PushableObject;
using peldador.Cydevex.Effects;
using peldador.Cydevex.Weapons;
using UnityEngine;

namespace peldador.Cydevex.HookPullable
{
	public class ScriptedBox : AbstractPushableObject, IHookPullable
	{
		public const float DEFAULT_Y_INTERMEDIATE_POINT = 56.0f;
	
		public event EventHandler<EventArgs> BeganPulling;

		[SerializeField]
		private Vector3 _intermediatePosition = Vector3.zero;

		public Vector3 IntermediatePosition
		{
			// Only X and Z come from the inspector: (10, 0, 30) becomes (10, 56, 30).
			get { return new Vector3( _intermediatePosition.x, DEFAULT_Y_INTERMEDIATE_POINT, _intermediatePosition.z ); }
		}

		private Collider mCollider = null;
        private bool mCanAttach = true;

		protected virtual void Awake()
		{
			mCollider = GetComponent<Collider>();
		}

		/// <summary>
		/// Subclasses may override this; returning null gives no intermediate positions, as
		/// PushableBox does.
		/// </summary>
		protected virtual Vector3[] GetIntermediatePositions()
		{
			return new Vector3[] { IntermediatePosition };
		}

		#region IHookPullable implementation

		public bool CanAttach( Hook hook )
		{
			return mCanAttach;
		}

		public Collider GetParticleCollider()
		{
			return mCollider;
		}

		public virtual void OnBeganPulling()
		{
			mCollider.enabled = false;

			if ( BeganPulling != null )
			{
				BeganPulling( this, EventArgs.Empty );
			}
		}

		public virtual void OnEndedPulling( float stunDuration )
		{
			mCollider.enabled = true;
		}

		public Transform GetHookPullableTransform()
		{
			return transform;
		}

		public Transform GetHookPullableParent()
		{
			return transform.parent;
		}

		public void SetHookPullableParent( Transform parent )
		{
			transform.parent = parent;
		}

		public void TryStunBecauseCouldNotPull( float stunDuration )
		{
		}

		public Bounds GetCameraBounds()
		{
			return mCollider.bounds.ConvertYToZ( this.transform.position.z );
		}

		public bool TryGetPullTestCollider( ref Collider collider )
		{
			return false;
		}
        
        public Vector3[] IntermediatePositions
        {
            get
            {
                return GetIntermediatePositions();
            }
        }

        /// <summary>
        /// Only this base version disables attaching; an override that skips base leaves the box
        /// attachable.
        /// </summary>
        public virtual void ArrivedOnIntermediatePosition( int index )
        {
			mCanAttach = false;
            Destroy( GetComponent<HookHighlighter>() );
        }

		#endregion
	}
}
