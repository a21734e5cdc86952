/*
 * Adds platform-specific parts to the shared moving-element behaviour: a water-trail particle, a
 * sprite chosen by movement axis, a collider root enabled on awake, and platform movement sounds.
 * The trail is created through a snapshot action module and follows the platform as a child. It
 * emits only while the platform is activated and is handed back to its pool when the platform
 * sleeps.
 */
using peldador.Cydevex.Particles;
using peldador.Cydevex.Snapshots;
using peldador.Cydevex.Sorting;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    public class MovingPlatform : AbstractMovingElement
    {
        
        /// <summary>
        /// Places the trail one unit below the platform's pivot.
        /// </summary>
        private const float PARTICLE_Y_OFFSET = -1f;

        [SerializeField]
        [HideInInspector]
        private GameObject _platformSpriteObj;

        [SerializeField]
        private Sprite _horizontalSprite;

        [SerializeField]
        private Sprite _verticalSprite;


        /// <summary>
        /// Local positions for the trail on the side the platform is leaving. InternalUpdate picks
        /// one from the current axis and direction.
        /// </summary>
        private static readonly Vector3 NORTH_EXIT_OFFSET = new Vector3(0f, 0f, 0f);
        private static readonly Vector3 SOUTH_EXIT_OFFSET = new Vector3(0f, 0f, 0f);
        private static readonly Vector3 EAST_EXIT_OFFSET = new Vector3(0f, 0f, 0f);
        private static readonly Vector3 WEST_EXIT_OFFSET = new Vector3(0f, 0f, 0f);

        /// <summary>
        /// Null until PutTrail runs, and null again after OnSleep returns the trail.
        /// </summary>
        private ParticleSystem mTrailParticleSystem;

        protected override Snapshot InternalAwake()
        {
            var snapshot = base.InternalAwake();

            // PutTrail is registered as an action module on the base snapshot instead of being
            // called directly here.
            snapshot.AddModules(new ActionModule(PutTrail));

            return snapshot;
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            // The trail goes back to its pool element and the reference is dropped, so a later
            // PutTrail takes a new particle.
            if (mTrailParticleSystem != null)
            {
                var trailPoolElement = mTrailParticleSystem.GetComponent<PoolElement>();
                trailPoolElement.OnPoolElementActionFinished();
                mTrailParticleSystem = null;
            }
        }

        protected override void OnDidAwake()
        {
            ActivateColliders();

            CheckPlatformSpriteOrientation();
        }

        protected override void OnDidValidate()
        {
            CheckPlatformSpriteOrientation();
        }

        protected override void InternalUpdate()
        {
            base.InternalUpdate();

            // Emission follows activation every frame, so the trail stops spawning when the
            // platform halts, without the trail being removed.
            mTrailParticleSystem.SetEmissionEnabled(IsActivated);

            if (IsActivated)
            {
                Vector3 exitOffset;
                // The trail goes on the trailing side. Positive movement along X uses the west
                // offset and negative uses east; on the other axis, positive uses south and
                // negative uses north.
                if (CurrentMovementAxis == ePlatformMovementAxis.X)
                {
                    if (CurrentDirectionSign == eMovementSign.Positive)
                    {
                        exitOffset = WEST_EXIT_OFFSET;
                    }
                    else
                    {
                        exitOffset = EAST_EXIT_OFFSET;
                    }
                }
                else
                {
                    if (CurrentDirectionSign == eMovementSign.Positive)
                    {
                        exitOffset = SOUTH_EXIT_OFFSET;
                    }
                    else
                    {
                        exitOffset = NORTH_EXIT_OFFSET;
                    }
                }
                mTrailParticleSystem.transform.localPosition = exitOffset;
            }
        }

        private void PutTrail()
        {
            mTrailParticleSystem = ParticleRetriever.GetParticle(ParticleAlias.MovingPlatformWaterTrail);
            // Parenting makes the trail follow the platform, which lets InternalUpdate set its
            // local position.
            mTrailParticleSystem.transform.parent = transform;
            mTrailParticleSystem.transform.position = new Vector3(transform.position.x,
                transform.position.y + PARTICLE_Y_OFFSET, transform.position.z);

            // Each ForceHorizontalSorting under the trail is asked to sort once the trail is
            // placed.
            mTrailParticleSystem.GetComponentsInChildren<ForceHorizontalSorting>().ForEach(hSorter => hSorter.SortHorizontal());
        }

        private void ActivateColliders()
        {
            // includeInactive is true, so the root is found even when it starts disabled, and this
            // call is what turns it on.
            var colliderRoot = GetComponentInChildren<MovingPlatformCollidersRoot>(true);
            var colliderRootGameObject = colliderRoot.gameObject;
            colliderRootGameObject.SetActive(true);
        }

        /// <summary>
        /// The sprite follows the initial axis, not the current one, so it does not flip when the
        /// platform changes direction. It runs on both awake and validation.
        /// </summary>
        private void CheckPlatformSpriteOrientation()
        {
            if (GetInitialMovementAxis() == ePlatformMovementAxis.X)
            {
                _platformSpriteObj.GetComponent<SpriteRenderer>().sprite = _horizontalSprite;
            }
            else
            {
                _platformSpriteObj.GetComponent<SpriteRenderer>().sprite = _verticalSprite;
            }
        }

        protected override Objects.Switch.eSwitchActivationTargets GetSwitchActivationTarget()
        {
            return Objects.Switch.eSwitchActivationTargets.MovingPlatform;
        }

        /// <summary>
        /// These sound hooks forward the id and position to the moving platform sounds.
        /// </summary>
        protected override void PlayMovingSound(int id, Vector3 position) { SoundManager.PlayMovingPlatform(id, position);}
        protected override void StopMovingSound(int id, Vector3 position) { SoundManager.StopMovingPlatform(id, position);}
        protected override void UpdateMovingSound (int id, Vector3 position) { SoundManager.UpdateMovingPlatformPosition(id, position);}
    }
}
