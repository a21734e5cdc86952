/*
 * Makes scene props react to contact. Trees and bushes play a Shake animation and a shake sound
 * when touched by something that carries a TreeInteractor or BushInteractor on itself, a parent or
 * a child. Trees also drop leaf particles at configured points. Bushes emit a prop effect when hit
 * by something that carries a PropParticleEmitter. BaseAnimatorProp finds the child Animator in
 * InternalAwake and switches it with the OnActivate and OnSleep lifetime hooks. Subclasses change
 * only the particle or effect type through a virtual property.
 */
using UnityEngine;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Snapshots;
using peldador.Utils;

namespace peldador.Cydevex.Props
{
    public abstract class BaseProp : MonoBehaviourWithLifetime
    {
    }

    public class BushInteractor : MonoBehaviour {}

    public abstract class BaseAnimatorProp : BaseProp
    {
        private Animator _mAnimator;

        protected Animator Animator
        {
            get { return _mAnimator; }
        }

        /// <summary>
        /// GetComponentInChildren also looks at this object itself before searching its children.
        /// </summary>
        protected override Snapshot InternalAwake()
        {
            _mAnimator = GetComponentInChildren<Animator>();

            return base.InternalAwake();
        }

        /// <summary>
        /// The animator runs only while the prop is active, so sleeping props do not animate.
        /// </summary>
        protected override void OnActivate()
        {
            Animator.enabled = true;
        }

        protected override void OnSleep()
        {
            Animator.enabled = false;
        }
    }

    [DisallowMultipleComponent]
    public class TreeProp : BaseAnimatorProp
    {
        [SerializeField]
        private Transform[] _leavesFallingExits;

        protected virtual ParticleAlias FallingParticlesToPlay
        {
            get
            {
                return ParticleAlias.TreeLeavesFalling;
            }
        }

        /// <summary>
        /// Collisions come in through a child ColliderBroadcaster, so contacts on a child collider
        /// still reach these handlers.
        /// </summary>
        protected override Snapshot InternalAwake()
        {
            ColliderBroadcaster broadcaster = GetComponentInChildren<ColliderBroadcaster>();
            broadcaster.CollisionEnter += OnCollisionEnter;
            broadcaster.TriggerEnter += OnTriggerEnter;

            return base.InternalAwake();
        }

        protected override void InternalUpdate()
        {
        }

        /// <summary>
        /// Unlike Bush.PlayAnimation, this always restarts the state from its beginning, so every
        /// qualifying contact restarts the shake.
        /// </summary>
        private void PlayAnimation(Animations animation)
        {
            Animator.Play(animation.ToString(), 0, 0);
        }

        private void PlayLeavesFalling()
        {
            // Plays one particle at each exit transform. A null or empty array plays none.
            if (_leavesFallingExits != null)
            {
                foreach (Transform exit in _leavesFallingExits)
                {
                    ParticleSystem leavesFalling = ParticleRetriever.GetParticle(FallingParticlesToPlay);
                    leavesFalling.transform.position = exit.position;
                    leavesFalling.Restart();
                }
            }
        }

        private void TryShakeOnCollision(GameObject collidedGameObject)
        {
            // Looks for the marker on the collided object, its parents and its children, so a
            // marker anywhere in that hierarchy triggers a shake.
            if (collidedGameObject.GetComponentInParent<TreeInteractor>() != null || collidedGameObject.GetComponentInChildren<TreeInteractor>() != null)
            {
                Shake();
            }
        }

        private void Shake()
        {
            PlayAnimation(Animations.Shake);
            SoundManager.PlayBushShake(transform.position.RemoveY());
            PlayLeavesFalling();
        }

        private void OnTriggerEnter(Collider other)
        {
            TryShakeOnCollision(other.gameObject);
        }

        private void OnCollisionEnter(Collision collision)
        {
            TryShakeOnCollision(collision.gameObject);
        }

        /// <summary>
        /// These names must match the Animator state names, because PlayAnimation passes ToString()
        /// to Animator.Play.
        /// </summary>
        private enum Animations
        {
            Idle,
            Shake
        }
    }

    public class CyanTreeProp : TreeProp
    {
        protected override ParticleAlias FallingParticlesToPlay
        {
            get
            {
                return ParticleAlias.CyanTreeLeavesFalling;
            }
        }
    }

    public class TreeInteractor : MonoBehaviour {}

    /// <summary>
    /// Receives Unity's own trigger and collision messages, so it reacts only to contacts on
    /// colliders attached to its own GameObject. Trigger hits are measured against the BoxCollider
    /// found in InternalAwake.
    /// </summary>
    public class Bush : BaseAnimatorProp
    {
        private BoxCollider mCollider;

        protected virtual PropEffectType PropEffectToPlay { get { return PropEffectType.NormalBush; } }

        protected override Snapshot InternalAwake()
        {
            mCollider = GetComponent<BoxCollider>();

            return base.InternalAwake();
        }

        private void PlayAnimation(Animations animation)
        {
            // Skips the restart when layer 0 is already in that state, so repeated contacts during
            // a shake do not restart it.
            if (!Animator.GetCurrentAnimatorStateInfo(0).IsName(animation.ToString()))
            {
                Animator.Play(animation.ToString(), 0, 0);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            TryShakeOnCollision(other.gameObject);

            Vector3 collisionPoint = mCollider.GetCollisionPoint(other);
            // A trigger gives no contact normal, so one is built from the other collider's bounds
            // centre to the collision point. It is not normalized.
            Vector3 normal = collisionPoint - other.bounds.center;

            TryPlayPropEffect(other.gameObject, collisionPoint, normal);
        }

        private void OnCollisionEnter(Collision collision)
        {
            TryShakeOnCollision(collision.gameObject);

            // Only the first contact point supplies the effect's position and normal.
            ContactPoint contactPoint = collision.contacts.First();
            TryPlayPropEffect(collision.gameObject, contactPoint.point, contactPoint.normal);
        }

        private void TryShakeOnCollision(GameObject collidedGameObject)
        {
            if (collidedGameObject.GetComponentInParent<BushInteractor>() != null || collidedGameObject.GetComponentInChildren<BushInteractor>() != null)
            {
                Shake();
            }
        }

        private void TryPlayPropEffect(GameObject collidedGameObject, Vector3 collisionPoint, Vector3 normal)
        {
            if (collidedGameObject.GetComponentInParent<PropParticleEmitter>() != null || collidedGameObject.GetComponentInChildren<PropParticleEmitter>() != null)
            {
                PropParticleEffectMaker.Emit(PropEffectToPlay, collisionPoint, normal);
            }
        }

        private void Shake()
        {
            PlayAnimation(Animations.Shake);
            SoundManager.PlayBushShake(transform.position.RemoveY());
        }

        protected override void InternalUpdate()
        {
        }

        /// <summary>
        /// The only entry, Shake, must match the Animator state name.
        /// </summary>
        private enum Animations
        {
            Shake
        }
    }

    public class CyanBush : Bush
    {
        protected override PropEffectType PropEffectToPlay { get { return PropEffectType.CyanBush; } }
    }

    public class PurpleBush : Bush
    {
        protected override PropEffectType PropEffectToPlay { get { return PropEffectType.PurpleBush; } }
    }
}
