/*
 * Base for pooled projectiles that travel in a straight line inside one area and end on their
 * first valid hit. A subclass calls Configure to place the projectile and subscribe to area
 * changes, then Shoot to start it moving. FixedUpdate moves it on each unpaused physics step and
 * removes it once its projected collider has fully left the area's bounds. Hits on anything other
 * than the creator or another projectile go to overridable hooks and then to Remove. Remove acts
 * once per life: it unsubscribes, lets the subclass release itself and then raises Removed.
 */
using UnityEngine;

using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Characters;
using peldador.Utils;
using peldador.Utils.Pause;

namespace peldador.Cydevex.Projectiles
{
	[RequireComponent(typeof(PausableBehaviour)), RequireComponent(typeof(Rigidbody)), DisallowMultipleComponent]
	public abstract class BaseProjectile : MonoBehaviour
	{
		public delegate void ProjectileHandler(BaseProjectile projectile);
        /// <summary>
        /// Raised after RemoveInternally, once per removal, whatever caused it.
        /// </summary>
        public event ProjectileHandler Removed;
        /// <summary>
        /// Raised only when the projectile leaves the area bounds, and before Removed.
        /// </summary>
        public event ProjectileHandler RemovedFromArea;

		private PausableBehaviour mPausableBehaviour;

		/// <summary>
		/// Found among the children in Awake. The bounds of its CreatedCollider are tested against
		/// the area on each step.
		/// </summary>
		private ColliderProjector mColliderProjector;

		private Area mArea;
		private GameObject mCreator;

		/// <summary>
		/// Set by Configure and cleared by Remove. It gates movement, hits and removal, so a
		/// projectile is released only once per configuration.
		/// </summary>
		private bool mIsAlive;

		private bool _mNeedsToTravel;

		/// <summary>
		/// Units per second; multiplied by fixedDeltaTime on each step.
		/// </summary>
		private float _mVelocity;

		private Vector3 _mDirection;

		protected bool NeedsToTravel
		{
			get
			{
				return this._mNeedsToTravel;
			}
			set
			{
				this._mNeedsToTravel = value;
			}
		}

		protected float Velocity
		{
			get
			{
				return this._mVelocity;
			}
			private set
			{
				this._mVelocity = value;
			}
		}

		protected Vector3 Direction
		{
			get
			{
				return this._mDirection;
			}
			private set
			{
				this._mDirection = value;
			}
		}

		protected virtual void Awake()
		{
			this.mPausableBehaviour = base.GetComponent<PausableBehaviour>();
			this.mColliderProjector = base.GetComponentInChildren<ColliderProjector>();
		}

		/// <summary>
		/// Must run before Shoot, because FixedUpdate reads mArea and mIsAlive. Each call adds a
		/// ChangedArea handler, and only Remove takes it off.
		/// </summary>
		protected virtual void Configure(Vector3 position, Area area, GameObject creator)
		{
			this.mArea = area;
			this.mCreator = creator;
			base.transform.position = position;
            AreaManager.Instance.ChangedArea += OnChangedArea;
			this.mIsAlive = true;
		}

		protected virtual void Shoot(float velocity, Vector3 direction)
		{
			this.Velocity = velocity;
			this.Direction = direction;
			this.NeedsToTravel = true;
		}

		protected abstract void RemoveInternally();

		protected virtual void OnCollisionEnterInternally(Collision collision)
		{
		}

		protected virtual void OnTriggerEnterInColliderContainer(ColliderContainer colliderContainer)
		{
		}

		protected virtual void FixedUpdateInternally()
		{
		}
        
        private void OnChangedArea(AreaManager areaManager)
        {
            // Removes the projectile when the new current area's Identification differs from the
            // one it was configured with.
            if (areaManager.CurrentArea.Identification != this.mArea.Identification)
            {
				this.Remove();
            }
        }

		protected void OnCollisionEnter(Collision collision)
		{
			// Ignores hits on the creator and on other projectiles. The hook runs before Remove,
			// so subclasses still see a live projectile.
			if (this.mIsAlive && collision.gameObject != this.mCreator && collision.gameObject.GetComponent<peldador.Cydevex.Projectiles.BaseProjectile>() == null)
			{
				this.OnCollisionEnterInternally(collision);
                this.Remove();
			}
		}

		protected virtual void OnTriggerEnter(Collider other)
		{
			if (this.mIsAlive)
			{
				ColliderContainer colliderContainer = other.GetComponent<ColliderContainer>();
				// Only colliders that carry a ColliderContainer count, and not those whose Owner
				// is the creator.
				if (colliderContainer != null && !colliderContainer.Owner.gameObject.Equals(this.mCreator))
				{
					this.OnTriggerEnterInColliderContainer(colliderContainer);
                    this.Remove();
				}
			}
		}

		private void FixedUpdate()
		{
			// While paused, the projectile does not move and no bounds check is made.
			if (!this.mPausableBehaviour.IsPaused)
			{
				if (this.mIsAlive && this.NeedsToTravel)
				{
					// Translate moves in the object's local space by default. For example, a
					// velocity of 10 with a 0.02 s fixed step moves it 0.2 units along Direction.
					base.transform.Translate(this.Direction * this.Velocity * Time.fixedDeltaTime);
					Bounds bounds = this.mArea.Bounds;
					Bounds bounds2 = this.mColliderProjector.CreatedCollider.bounds;
					// Compares only x and z. The projectile is out when its collider bounds lie
					// wholly past any side of the area, so a partial overlap keeps it alive.
					if (bounds2.max.x < bounds.min.x || bounds2.min.x > bounds.max.x || bounds2.max.z < bounds.min.z || bounds2.min.z > bounds.max.z)
					{
                        if (this.RemovedFromArea != null)
                        {
                            this.RemovedFromArea(this);
                        }
						this.Remove();
					}
					this.FixedUpdateInternally();
				}
			}
		}

		public void Remove()
		{
			// The guard makes repeated calls harmless, so a hit and an area change in the same
			// step still release the object only once.
			if (this.mIsAlive)
			{
				this.mIsAlive = false;
				this.NeedsToTravel = false;
                // Unsubscribes before release, so a pooled projectile no longer receives area
                // callbacks.
                AreaManager.Instance.ChangedArea -= OnChangedArea;
				this.RemoveInternally();
				if (this.Removed != null)
				{
					this.Removed(this);
				}
			}
		}
	}
}
