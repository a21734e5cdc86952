/*
 * Moves a pooled slash effect from a start position along a direction. It follows a curve over a
 * set duration, plays the slash animation for a fishing rod skin, and passes trigger and collision
 * contacts to handlers supplied by the caller. Create takes an instance from the pool and
 * configures it, but movement starts only when Run is called. FixedUpdate then advances it while
 * it is running and not paused. Remove ends the run when time runs out or a collision occurs, and
 * notifies the pool element once per run.
 */
namespace peldador.Cydevex.Weapons {
    using peldador.Utils;
    using peldador.Utils.Pause;


    using UnityEngine;

    [RequireComponent(typeof(PausableBehaviour))]
    [PoolElementDescriptor("Prefabs/SlashEffect", PrewarmAmount.LongPeriodInArea, null)]
    public class SlashEffect : MonoBehaviour {

        /// <summary>
        /// Filled with the skin value, so the animation state name is the skin's name followed by
        /// "Slash".
        /// </summary>
        private const string SLASH_ANIMATION_NAME_FORMAT = "{0}Slash";
        private const string SLASH_SPEED_MULTIPLIER_PARAMETER_NAME = "mSlashSpeedMultiplier";

        public delegate void OnTriggerEnterSlash(Collider other, SlashEffect slashEffect);
        public delegate void OnCollisionEnterSlash(Collision collision, SlashEffect slashEffect);

        [SerializeField] private Transform _rotatableEmpty;
        [SerializeField] private CustomCurve _curve;
        [SerializeField] private BoxCollider _sceneCollider;
        public BoxCollider SceneCollider { get { return _sceneCollider; } }

        private OnCollisionEnterSlash mOnCollisionEnterHandler;
        private OnTriggerEnterSlash mOnTriggerEnterHandler;

        private Vector3 mInitialPosition;
        private Vector3 mDirection;
        private float mDuration;
        private float mDistance;

        private float mCurrentTime;
        private bool mIsRunning;

        private Animator mAnimator;
        private PausableBehaviour mPausableBehaviour;
        private PoolElement mPoolElement;
        private FishingRodSkins mFishingRodSkin;        

        private void Awake() {
            mAnimator = GetComponentInChildren<Animator>();
            mPausableBehaviour = GetComponent<PausableBehaviour>();
            mPoolElement = GetComponent<PoolElement>();
        }

        /// <summary>
        /// Remove runs before the handler, so the effect has already stopped and notified its pool
        /// element when the handler sees the collision.
        /// </summary>
        private void OnCollisionEnter(Collision collision) {
            Remove();
            mOnCollisionEnterHandler(collision, this);
        }

        private void OnTriggerEnter(Collider other) {
            mOnTriggerEnterHandler(other, this);
        }

        private void FixedUpdate() {

            if(mPausableBehaviour.IsPaused || !mIsRunning) 
                return;

            // Normalised time in 0..1 feeds the curve, and the result scales the full distance.
            // For example, duration 0.5 at time 0.25 samples the curve at 0.5. Time is advanced
            // after positioning, so the first step samples 0.
            float currentTime = mCurrentTime / mDuration;
            float desiredSpace = _curve.GetSpace(currentTime);

            transform.position = mInitialPosition + (mDirection * mDistance * desiredSpace);

            mCurrentTime += Time.fixedDeltaTime;

            // The last position set is the one sampled just before time reached the duration.
            if(mCurrentTime >= mDuration) {
                Remove();
            }
        }

        private void Remove() {
            // The guard makes repeated calls harmless, for example a collision arriving on the
            // same run as the time-out.
            if(mIsRunning) {
                mIsRunning = false;
                mPoolElement.OnPoolElementActionFinished();
            }
        }

        /// <summary>
        /// Must be called after Create. It restarts the clock and plays the skin animation from its
        /// first frame.
        /// </summary>
        public void Run() {
            mCurrentTime = 0;
            mIsRunning = true;

            string animationName = GetSlashAnimationName();
            mAnimator.Play(animationName, 0, 0f);
        }

        private string GetSlashAnimationName() {
            string animationName = string.Format(SLASH_ANIMATION_NAME_FORMAT, mFishingRodSkin);
            return animationName;
        }

        private void Configure(Vector3 position, float angleInRadians, float duration, float distance, FishingRodSkins fishingRodSkin, OnTriggerEnterSlash onTriggerEnter, OnCollisionEnterSlash onCollisionEnter) {

            _curve.Initialize();

            mDuration = duration;
            mDistance = distance;
            mFishingRodSkin = fishingRodSkin;

            mInitialPosition = position;
            transform.position = mInitialPosition;

            // The visual turns by the negated, compensated angle in degrees around y. The movement
            // direction is built from the raw angle.
            _rotatableEmpty.localEulerAngles = new Vector3(_rotatableEmpty.localEulerAngles.x, angleInRadians.CompensateOrtographicAngle() * Mathf.Rad2Deg * -1, _rotatableEmpty.localEulerAngles.z);
            mDirection = angleInRadians.Build3DDirection();

            mOnTriggerEnterHandler = onTriggerEnter;
            mOnCollisionEnterHandler = onCollisionEnter;

            string animationName = GetSlashAnimationName();
            // Uses the duration with the speed-multiplier parameter so the animation is timed to
            // the movement.
            mAnimator.SetTime(animationName, SLASH_SPEED_MULTIPLIER_PARAMETER_NAME, duration);
        }

        /// <summary>
        /// Returns the configured effect without starting it. The caller must call Run.
        /// </summary>
        public static SlashEffect Create(Vector3 position, float angleInRadians, float duration, float distance, FishingRodSkins fishingRodSkin,  OnTriggerEnterSlash onTriggerEnter, OnCollisionEnterSlash onCollisionEnter) {
            SlashEffect slashEffect = PoolManager.Instance.PopWithoutPoolElement<SlashEffect>();
            slashEffect.Configure(position, angleInRadians, duration, distance, fishingRodSkin, onTriggerEnter, onCollisionEnter);
            return slashEffect;
        }
    }
}
