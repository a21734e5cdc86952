/*
 * A pooled projectile that travels in a straight line in one of four facings inside an Area.
 * Create takes an instance from PoolManager and Configure sets its rotation, direction, trail and
 * area subscription. It is removed when it leaves the area bounds, hits something other than its
 * creator or another projectile, enters a ColliderContainer trigger, or the current area changes.
 * Remove runs once per launch: it plays the hit effect, returns the trail and the projectile to
 * their pools, and raises Removed. Subclasses supply the trail alias, the hit effect and optional
 * hit hooks.
 */
using System.Collections.Generic;
using peldador.Cydevex.AreaManagement;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Particles;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    [RequireComponent(typeof (PausableBehaviour))]
    [RequireComponent(typeof (Rigidbody))]
    [DisallowMultipleComponent]
    public abstract class AbstractProjectile : Trap
    {
        public delegate void ProjectileHandler(AbstractProjectile projectile);

        /// <summary>
        /// Z rotation in degrees applied to RotatableEmpty for each facing; the travel direction is
        /// set separately in Configure.
        /// </summary>
        private static readonly Dictionary<Facing, float> ANGLES = new Dictionary<Facing, float>
            {
                {Facing.West, 270f},
                {Facing.East, 90f},
                {Facing.North, 180f},
                {Facing.South, 0f}
            };

        [SerializeField]
        private BoxCollider _sceneCollider;

        [SerializeField]
        private Transform _rotatableEmpty;

        private SpriteRenderer mSpriteRenderer;

        private PausableBehaviour mPausableBehaviour;

        private Collider mCollider;

        private ColliderProjector mColliderProjector;

        private Area mArea;

        /// <summary>
        /// Travel direction set in Configure, multiplied by mVelocity and fixedDeltaTime on each
        /// physics step.
        /// </summary>
        private Vector3 mDirection;

        private float mVelocity;

        /// <summary>
        /// False until Configure and again after Remove. Movement, hits and removal all check it.
        /// </summary>
        private bool mIsAlive;

        /// <summary>
        /// Object that fired the projectile; collisions with it are ignored.
        /// </summary>
        private GameObject mMyCreator;

        /// <summary>
        /// Trail taken from ParticleRetriever in Configure and released in Remove.
        /// </summary>
        private TrailPayload mTrailPayload;

        private PoolElement mPoolElement;

        /// <summary>
        /// Minimum corner of the child collider's bounds.
        /// </summary>
        public override Vector3 AnchorPoint
        {
            get
            {
                return this.mCollider.bounds.min;
            }
        }

        protected BoxCollider SceneCollider
        {
            get
            {
                return this._sceneCollider;
            }
        }

        protected Transform RotatableEmpty
        {
            get
            {
                return this._rotatableEmpty;
            }
        }

        public event ProjectileHandler Removed;

        private void Awake()
        {
            this.mPausableBehaviour = this.GetComponent<PausableBehaviour>();
            this.mSpriteRenderer = this.GetComponentInChildren<SpriteRenderer>();
            this.mCollider = this.GetComponentInChildren<Collider>();
            this.mColliderProjector = this.GetComponentInChildren<ColliderProjector>();
            this.mPoolElement = this.GetComponent<PoolElement>();
        }

        /// <summary>
        /// Removes the projectile once the current area differs from the one it was fired in.
        /// </summary>
        private void OnChangedArea(AreaManager areaManager)
        {
            if (areaManager.CurrentArea.Identification != this.mArea.Identification)
            {
                this.Remove();
            }
        }

        /// <summary>
        /// Moves only while unpaused and alive.
        /// </summary>
        private void FixedUpdate()
        {
            if (!this.mPausableBehaviour.IsPaused && this.mIsAlive)
            {
                this.transform.Translate(this.mDirection * this.mVelocity * Time.fixedDeltaTime);
                Bounds areaBounds = this.mArea.Bounds;
                Bounds myBounds = this.mColliderProjector.CreatedCollider.bounds;
                // Removal happens when the projected collider lies entirely outside the area on X
                // or on Z; Y is not checked.
                if (myBounds.max.x < areaBounds.min.x || myBounds.min.x > areaBounds.max.x || myBounds.max.z < areaBounds.min.z || myBounds.min.z > areaBounds.max.z)
                {
                    this.Remove();
                }
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Contacts with the creator or with another projectile are ignored.
            if (this.mIsAlive && collision.gameObject != this.mMyCreator && collision.gameObject.GetComponent<AbstractProjectile>() == null)
            {
                this.OnCollisionEnterInternally(collision);
                this.Remove();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            ColliderContainer otherColliderContainer = other.GetComponent<ColliderContainer>();

            // Reacts only to colliders that carry a ColliderContainer and are not tagged
            // ProjectileImmune; the container's owner is hurt.
            if (this.mIsAlive && otherColliderContainer != null && !other.CompareTag("ProjectileImmune"))
            {
                this.OnTriggerEnterInColliderContainer(otherColliderContainer);
                this.HurtCharacter(otherColliderContainer.Owner, this._sceneCollider);
                this.Remove();
            }
        }

        /// <summary>
        /// The mIsAlive guard makes any later call, whether from a collision, trigger, bounds check
        /// or area change, do nothing.
        /// </summary>
        private void Remove()
        {
            if (this.mIsAlive)
            {
                this.mIsAlive = false;
                // The hit effect plays at the current position passed through RemoveY.
                this.PlayHitEffect(this.transform.position.RemoveY());
                // The trail is cleared and handed back before the projectile itself goes back to
                // the pool.
                this.mTrailPayload.TrailRenderer.Clear();
                this.mTrailPayload.PoolElement.OnPoolElementActionFinished();
                if (this.Removed != null)
                {
                    this.Removed(this);
                }

                // Unsubscribing keeps a pooled, inactive projectile from reacting to later area
                // changes.
                AreaManager.Instance.ChangedArea -= this.OnChangedArea;
                this.mPoolElement.OnPoolElementActionFinished();
            }
        }

        private void Configure(Facing facing, float velocity, Area area, GameObject creator)
        {
            this.mIsAlive = true;
            this.mMyCreator = creator;

            float angle = ANGLES[facing];

            this.RotatableEmpty.localEulerAngles = new Vector3(this.RotatableEmpty.localEulerAngles.x, this.RotatableEmpty.localEulerAngles.y, angle);

            this.mVelocity = velocity;
            this.mArea = area;
            // Movement angles in radians: East 0, North π/2, West π, South -π/2.
            float direction = 0f;
            switch (facing)
            {
                case Facing.West:
                    direction = Mathf.PI;
                    break;
                case Facing.East:
                    direction = 0f;
                    break;
                case Facing.North:
                    direction = Mathf.PI / 2.0f;
                    break;
                case Facing.South:
                    direction = -Mathf.PI / 2.0f;
                    break;
            }
            Vector3 planeDirection = VectorExtensions.Build3DDirection(direction);
            this.mDirection = planeDirection.GetDistortionVector();
            AreaManager.Instance.ChangedArea += this.OnChangedArea;
            this.mTrailPayload = ParticleRetriever.GetTrailPayload(this.GetTrailAlias());
            this.mTrailPayload.TrailRenderer.PlayInChildren(this.RotatableEmpty);
            this.OnTrailEnabled(this.mTrailPayload.TrailRenderer.gameObject);
            // Both colliders stay disabled until the next frame, so no contact is reported during
            // the frame in which the projectile is configured.
            this._sceneCollider.enabled = this.mColliderProjector.CreatedCollider.enabled = false;
            NextFrameScheduler.Schedule(() => this._sceneCollider.enabled = this.mColliderProjector.CreatedCollider.enabled = true);
        }

        protected abstract TrailAlias GetTrailAlias();

        protected virtual void OnCollisionEnterInternally(Collision collision)
        {
        }

        protected virtual void OnTriggerEnterInColliderContainer(ColliderContainer colliderContainer)
        {
        }

        public abstract void PlayHitEffect(Vector3 position);

        protected virtual void OnTrailEnabled(GameObject trailObject)
        {
        }

        /// <summary>
        /// Launch path: takes an instance from PoolManager and configures it, since Configure is
        /// private.
        /// </summary>
        public static T Create<T>(Facing facing, float velocity, Area area, GameObject creator)
            where T : AbstractProjectile
        {
            T projectile = PoolManager.Instance.PopWithoutPoolElement<T>();
            projectile.Configure(facing, velocity, area, creator);
            return projectile;
        }
    }
}
