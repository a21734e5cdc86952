/*
 * Drives a ray that grows along its local Y axis while attacking. After End, it shrinks its X
 * scale to zero over the hide time and then deactivates itself. Configure sets the growth rate,
 * hide time and damage, Begin shows and restarts the ray, and End starts the hide phase. Trigger
 * enter and stay events from a child ColliderBroadcaster pass a MainCharacter owner to
 * OnCharacterHit while the ray is attacking.
 */
namespace peldador.Cydevex.Characters.Bosses
{
    using UnityEngine;

    public class CydevexDeathRay : MonoBehaviour
    {
        private float mRayVelocityScalePerSecond;
        private float mHideAnimationTime;
        private int mDamage;
        private bool mIsAttacking;
        private float mHideElapsedTime;
        private Collider mCollider;

        private void Awake()
        {
            mCollider = GetComponentInChildren<Collider>();
            ColliderBroadcaster broadcaster = GetComponentInChildren<ColliderBroadcaster>();
            broadcaster.TriggerEnter += OnRayTriggered;
            broadcaster.TriggerStay += OnRayTriggered;
        }

        private void Update()
        {
            Vector3 scale = transform.localScale;
            if (mIsAttacking)
            {
                scale.y += mRayVelocityScalePerSecond * Time.deltaTime;
            }
            else
            {
                mHideElapsedTime += Time.deltaTime;
                // Lerp clamps its factor, so X falls from 1 to 0 across the hide time; for
                // example, 0.5 s into a 1 s hide gives 0.5.
                scale.x = Mathf.Lerp(1f, 0f, mHideElapsedTime / mHideAnimationTime);
                if (mHideElapsedTime >= mHideAnimationTime)
                {
                    gameObject.SetActive(false);
                }
            }
            transform.localScale = scale;
        }

        private void OnRayTriggered(Collider other)
        {
            ColliderContainer container = other.GetComponent<ColliderContainer>();
            // Trigger stay also lands here, so a character standing in the ray is passed to
            // OnCharacterHit each time stay fires, not only on entry.
            if (mIsAttacking && container != null && container.Owner is MainCharacter)
            {
                container.Owner.OnCharacterHit(transform, mCollider, mDamage);
            }
        }

        public void Configure(float rayVelocityScalePerSecond, float hideAnimationTime, int damage)
        {
            mRayVelocityScalePerSecond = rayVelocityScalePerSecond;
            mHideAnimationTime = hideAnimationTime;
            mDamage = damage;
        }

        public void Begin()
        {
            gameObject.SetActive(true);
            // Y starts at zero so the ray grows from nothing, and X is set back to 1 to undo an
            // earlier hide.
            transform.localScale = new Vector3(1f, 0f, 1f);
            mIsAttacking = true;
        }

        public void End()
        {
            mIsAttacking = false;
            mHideElapsedTime = 0f;
        }
    }
}
