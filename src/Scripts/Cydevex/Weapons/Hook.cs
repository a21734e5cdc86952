/*
 * A pooled grappling hook that travels out from its owner, reacts to what it hits and then travels
 * back. The owner calls Configure and then GoTo, and FixedUpdate moves the hook toward the current
 * move provider's target. TryPullObject sorts each hit into a lever, a pullable object, an anchor
 * or blocking scenery. Each outcome goes to the handler given to GoTo, whose reply sets the return
 * mode. The hook then freezes until Return builds a queue of waypoints ending at the exit
 * transform. Finishing the return, an anchor pull or Cancel all end in Remove, which raises
 * OnRemoved and hands the object back to the pool.
 */
using peldador.Cydevex.Characters;
using peldador.Cydevex.Characters.Bosses;
using peldador.Cydevex.HookPullable;
using peldador.Cydevex.Inventory.Skins.Hook;
using peldador.Cydevex.Objects;
using peldador.Cydevex.Particles;
using peldador.Cydevex.VelocityProviders;
using peldador.Utils;
using peldador.Utils.Pause;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.Weapons
{
    [RequireComponent(typeof(PausableBehaviour))]
    [PoolElementDescriptor("Prefabs/Hook")]
    public class Hook : MonoBehaviour
    {
        /// <summary>
        /// This is 75 squared: during an anchor pull the hook is removed once it is within 75 units
        /// of the exit point.
        /// </summary>
        private const float SQUARED_CANCEL_DISTANCE = 5625;

        public event HookFinishedTravellingHandler OnFinishTraveling;
        public event HookHandler OnRemoved;
        [SerializeField]
        private BoxCollider _mainCollider;
        [SerializeField]
        private BoxCollider _sceneCollider;
        [SerializeField]
        private Transform _rotatableEmpty;
        private float mVelocity;
        private float mStunTime;
        /// <summary>
        /// True while FixedUpdate should move the hook. An anchor hit clears it, because the owner
        /// moves instead.
        /// </summary>
        private bool mIsTravelling;
        /// <summary>
        /// Set for pullable objects and anchors, and reported through OnFinishTraveling as whether
        /// the hook got something.
        /// </summary>
        private bool mCatchedSomething;
        /// <summary>
        /// Lets the anchor arrival callback skip a second Remove if FixedUpdate has already removed
        /// the hook.
        /// </summary>
        private bool mWasRemoved;
        /// <summary>
        /// Set when the arrival handler is told about anything other than Travelling. FixedUpdate
        /// does nothing until Return clears it.
        /// </summary>
        private bool mIsWaitingReturn;
        private Transform mExitPositionTransform;
        private PausableBehaviour mPausableBehaviour;
        private AnimationCurve mCastingCurve;
        private AnimationCurve mReturningEmptyCurve;
        private AnimationCurve mReturningWithSomethingCurve;
        private AnimationCurve mHatchPullCurve;
        private IMoveToProvider mMoveToProvider;
        /// <summary>
        /// Parent and scale the pulled element had before it was parented to the hook;
        /// RestorePullingCharacter puts them back.
        /// </summary>
        private Transform mOldParent;
        private Vector3 mOldScale;
        private bool mIsPullingToAnchor;
        private HookReturningHandler mArrivalOnTargetHandler;
        private PoolElement mPoolElement;
        private ColliderProjector _mColliderProjector;
        /// <summary>
        /// Collider geometry is captured once in Awake, so Configure scales from the prefab values
        /// on every reuse and the multiplier does not compound.
        /// </summary>
        private Vector3 mOriginalColliderCenter;
        private Vector3 mOriginalColliderSize;
        private HookSkinReceiver mSkinReceiver;
        /// <summary>
        /// Holds boxed Vector3 waypoints followed by a final Transform; ReturnToNextQueuedPosition
        /// handles both kinds.
        /// </summary>
        private Queue<object> mQueuedHookReturnPositions;
        /// <summary>
        /// Index of the waypoint currently targeted, counting from 0 in queue order, and passed to
        /// the pulled element on arrival.
        /// </summary>
        private int mCurrentReturnPositionIndex;
        private Character _mOwner;

        public ColliderProjector ColliderProjector
        {
            get
            {
                return _mColliderProjector;
            }
        }

        public Character Owner
        {
            get
            {
                return _mOwner;
            }
        }

        public HookMode CurrentMode
        {
            get;
            private set;
        }

        public Collider SceneCollider
        {
            get
            {
                return _sceneCollider;
            }
        }

        public IHookPullable PulledElement
        {
            get;
            private set;
        }

        /// <summary>
        /// Resets the per-use flags because the instance is reused from the pool. Must run before
        /// GoTo.
        /// </summary>
        public void Configure(
            Character owner,
            Transform exitPositionTransform, 
            float angleInRadians,
            float velocity,
            float stunTime,
            AnimationCurve castingCurve,
            AnimationCurve returningEmptyCurve,
            AnimationCurve returningWithSomethingCurve, 
            AnimationCurve hatchPullCurve)
        {
            _mOwner = owner;
            mIsPullingToAnchor = false;
            mIsWaitingReturn = false;
            mWasRemoved = false;
            mCatchedSomething = false;
            mExitPositionTransform = exitPositionTransform;
            mVelocity = velocity;
            mStunTime = stunTime;
            mCastingCurve = castingCurve;
            mReturningEmptyCurve = returningEmptyCurve;
            mReturningWithSomethingCurve = returningWithSomethingCurve;
            mHatchPullCurve = hatchPullCurve;

            // Caso não esteja no buffer ainda...
            mSkinReceiver.ApplyCorrectSkin();

            // Obtendo o ColliderProjector
            _mColliderProjector = _mainCollider.GetComponent<ColliderProjector>();

            // Definindo escala com Bonus
            Vector2 scale = Configurations.StatChanger.Instance.HookColliderSizeMultiplier;
            Vector3 scaleVector = new Vector3(scale.x, scale.y, 1);
            // Both colliders get the same scaled center and size. Example: an original size of
            // (10, 4, 1) with a multiplier of (2, 1.5) becomes (20, 6, 1).
            _sceneCollider.center = _mainCollider.center = Vector3.Scale(mOriginalColliderCenter, scaleVector);
            _sceneCollider.size = _mainCollider.size = Vector3.Scale(mOriginalColliderSize, scaleVector);



            // Only the visual child is turned, by the aim angle in degrees; the hook's own
            // transform is not rotated.
            _rotatableEmpty.localEulerAngles = new Vector3(_rotatableEmpty.localEulerAngles.x, _rotatableEmpty.localEulerAngles.y, angleInRadians * Mathf.Rad2Deg);
        }

        /// <summary>
        /// The handler is called on every hit and on reaching maximum range, and its reply sets the
        /// return mode. The curve and speed used here come from Configure.
        /// </summary>
        public void GoTo(Vector3 finalPosition, HookReturningHandler onArrivalOnTargetHandler)
        {
            mArrivalOnTargetHandler = onArrivalOnTargetHandler;
            mIsTravelling = true;
            CurrentMode = HookMode.Going;
            mMoveToProvider = new AnimationCurveDistanceBasedFollowerVelocityProvider(
                mCastingCurve, 
                this.transform, 
                finalPosition, 
                mVelocity
            );

            SoundManager.PlayHookLoop(true);
        }

        /// <summary>
        /// Once the hook has left Going mode, this either stops the owner's anchor travel or
        /// releases a pulled element. In every case the finish event is then raised as canceled,
        /// before removal.
        /// </summary>
        public void Cancel()
        {
            if(CurrentMode != HookMode.Going)
            {
                if (mIsPullingToAnchor)
                {
                    Owner.CancelHookTravel();
                }
                else
                {
                    RestorePullingCharacter();
                }
            }
            InvokeFinishedEvent(true);
            Remove();
        }

        /// <summary>
        /// Stops the loop sound and marks the hook as removed so the anchor callback will not
        /// remove it again. The pool element is told last.
        /// </summary>
        public void Remove()
        {
            SoundManager.PlayHookLoop(false);

            mWasRemoved = true;
            if(OnRemoved != null)
            {
                OnRemoved(this);
            }
            mPoolElement.OnPoolElementActionFinished();
        }

        /// <summary>
        /// The waypoints are the pulled element's intermediate positions, added only when something
        /// was caught, followed by the exit transform, which is tracked as it moves. Example: two
        /// intermediate points get indices 0 and 1, and the exit transform gets 2.
        /// </summary>
        public void Return(bool catchedSomething)
        {
            mIsWaitingReturn = false;
            mQueuedHookReturnPositions = new Queue<object>();
            if (catchedSomething && PulledElement != null && PulledElement.IntermediatePositions != null)
            {
                foreach(Vector3 intermediatePosition in PulledElement.IntermediatePositions)
                {
                    mQueuedHookReturnPositions.Enqueue(intermediatePosition);
                }
            }
            mQueuedHookReturnPositions.Enqueue(mExitPositionTransform);

            // Starts at -1 because ReturnToNextQueuedPosition increments after dequeuing, which
            // makes the first waypoint index 0.
            mCurrentReturnPositionIndex = -1;
            ReturnToNextQueuedPosition(catchedSomething ? mReturningWithSomethingCurve : mReturningEmptyCurve);
        }

        /// <summary>
        /// Dequeue throws on an empty queue, so callers check Count before calling this.
        /// </summary>
        void ReturnToNextQueuedPosition(AnimationCurve curveToUse)
        {
            object nextObject = mQueuedHookReturnPositions.Dequeue();
            if (nextObject is Vector3)
            {
                mMoveToProvider = new AnimationCurveDistanceBasedFollowerVelocityProvider(
                    curveToUse,
                    this.transform,
                    (Vector3)nextObject,
                    mVelocity
                );
            }
            else if (nextObject is Transform)
            {
                mMoveToProvider = new AnimationCurveDistanceBasedFollowerVelocityProvider(
                    curveToUse,
                    this.transform,
                    (Transform)nextObject,
                    mVelocity
                );
            }
            mCurrentReturnPositionIndex++;
        }

        /// <summary>
        /// Clearing PulledElement turns later calls into no-ops. FixedUpdate calls this on each
        /// arrival while returning with something, so the element is released at the first waypoint
        /// reached.
        /// </summary>
        void RestorePullingCharacter()
        {
            if (PulledElement != null)
            {
                PulledElement.SetHookPullableParent(mOldParent);
                PulledElement.GetHookPullableTransform().localScale = mOldScale;
                PulledElement.OnEndedPulling(mStunTime);

                PulledElement = null;
            }
        }

        void InvokeFinishedEvent(bool canceled)
        {
            if (OnFinishTraveling != null)
            {
                OnFinishTraveling(this, canceled, mCatchedSomething);
            }
        }

        /// <summary>
        /// The handler's reply, not the reported type, picks the mode. Empty gives ReturningEmpty,
        /// Pulling or Travelling give ReturningWithSomething, and any other reply leaves the mode
        /// unchanged. Only a reported Travelling keeps FixedUpdate running. GoTo must have stored
        /// the handler first.
        /// </summary>
        HookReturnType InvokeArrivalOnTarget(HookReturnType returnType)
        {
            HookReturnType responseType = mArrivalOnTargetHandler(this, returnType);
            if(returnType != HookReturnType.Travelling)
            {
                mIsWaitingReturn = true;
            }
            switch (responseType)
            {
                case HookReturnType.Empty:
                    CurrentMode = HookMode.ReturningEmpty;
                    break;
                case HookReturnType.Pulling:
                case HookReturnType.Travelling:
                    CurrentMode = HookMode.ReturningWithSomething;
                    break;
            }
            return responseType;
        }

        void PlayHookCatchParticle(Vector3 contactPoint)
        {
            ParticleSystem hookCatchParticleSystem = ParticleRetriever.GetParticle(ParticleAlias.HookCorrectHit);
            hookCatchParticleSystem.transform.position = contactPoint;
            hookCatchParticleSystem.Restart();
        }

        /// <summary>
        /// Skins are buffered here, and the original collider geometry is captured before any
        /// Configure call scales it.
        /// </summary>
        void Awake()
        {
            mPausableBehaviour = GetComponent<PausableBehaviour>();
            mPoolElement = GetComponent<PoolElement>();
            mSkinReceiver = GetComponent<HookSkinReceiver>();
            mSkinReceiver.TryBufferSkins();
            mOriginalColliderCenter = _mainCollider.center;
            mOriginalColliderSize = _mainCollider.size;
        }

        void FixedUpdate()
        {
            if (!mPausableBehaviour.IsPaused && !mIsWaitingReturn)
            {
                // During an anchor pull, FixedUpdate does not move the hook. The hook is removed
                // once the exit point comes within the cancel distance, and no finish event is
                // raised here.
                if (mIsPullingToAnchor)
                {
                    Vector3 distance = (this.transform.position - mExitPositionTransform.position);
                    if (distance.sqrMagnitude <= SQUARED_CANCEL_DISTANCE)
                    {
                        Remove();
                        return;
                    }
                }

                if (mIsTravelling)
                {
                    mMoveToProvider.Update(Time.fixedDeltaTime);
                    Vector3 destinationPosition = mMoveToProvider.DestinationPosition;
                    Vector3 currentPosition = transform.position;
                    Vector3 deltaPosition = destinationPosition - currentPosition;
                    Vector3 normalizedDeltaPositionIgnoringY = deltaPosition.NormalizedIgnoringY();

                    // Velocity calculation
                    IVelocityProvider velocityProvider = (IVelocityProvider)mMoveToProvider;
                    // The direction ignores Y and is scaled by the distortion factor. The speed
                    // comes from the provider, which advanced on the line above.
                    Vector3 velocity = normalizedDeltaPositionIgnoringY *
                        VectorExtensions.GetDistortionScale(normalizedDeltaPositionIgnoringY) * 
                        velocityProvider.AbsoluteVelocity;

                    float deltaPositionX = velocity.x * Time.fixedDeltaTime;
                    float deltaPositionZ = velocity.z * Time.fixedDeltaTime;

                    // Each axis is compared after rounding to whole units. If the rounded values
                    // differ, the step is clamped so it cannot pass the destination; if they
                    // match, the axis snaps to it. Example: x 12.0 heading toward 10.2 with a step
                    // of -5 gives max(7, 10.2) = 10.2, while x 10.4 heading toward 10.2 rounds to
                    // 10 on both sides and snaps.
                    int currentPositionXTruncated = Mathf.RoundToInt(currentPosition.x);
                    int currentPositionZTruncated = Mathf.RoundToInt(currentPosition.z);
                    int destinationPositionXTruncated = Mathf.RoundToInt(destinationPosition.x);
                    int destinationPositionZTruncated = Mathf.RoundToInt(destinationPosition.z);

                    bool hasArrivedOnXInTruncated, hasArrivedOnZInTruncated;
                    hasArrivedOnXInTruncated = hasArrivedOnZInTruncated = false;

                    // Holds the next position, starting from the current one; Y is never changed
                    // here.
                    Vector3 finalVelocity = currentPosition;
                    if (currentPositionXTruncated > destinationPositionXTruncated)
                    {
                        finalVelocity.x = Mathf.Max(currentPosition.x + deltaPositionX, destinationPosition.x);
                    }
                    else if (currentPositionXTruncated < destinationPositionXTruncated)
                    {
                        finalVelocity.x = Mathf.Min(currentPosition.x + deltaPositionX, destinationPosition.x);
                    }
                    else
                    {
                        hasArrivedOnXInTruncated = true;
                        finalVelocity.x = destinationPosition.x;
                    }
                    if (currentPositionZTruncated > destinationPositionZTruncated)
                    {
                        finalVelocity.z = Mathf.Max(currentPosition.z + deltaPositionZ, destinationPosition.z);
                    }
                    else if (currentPositionZTruncated < destinationPositionZTruncated)
                    {
                        finalVelocity.z = Mathf.Min(currentPosition.z + deltaPositionZ, destinationPosition.z);
                    }
                    else
                    {
                        hasArrivedOnZInTruncated = true;
                        finalVelocity.z = destinationPosition.z;
                    }

                    transform.position = finalVelocity;
                    
                    // Arrival requires both axes to match in rounded units within the same step.
                    if (hasArrivedOnXInTruncated && hasArrivedOnZInTruncated)
                    {
                        // Reaching the cast target without hitting anything counts as an empty
                        // return.
                        if(CurrentMode == HookMode.Going)
                        {
                            InvokeArrivalOnTarget(HookReturnType.Empty);
                        }
                        else
                        {
                            if(CurrentMode == HookMode.ReturningWithSomething)
                            {
                                if (PulledElement != null)
                                {
                                    PulledElement.ArrivedOnIntermediatePosition(mCurrentReturnPositionIndex);
                                }
                                RestorePullingCharacter();
                            }
                            // An empty queue means the exit transform was the waypoint just
                            // reached, so the trip ends as not canceled.
                            if (mQueuedHookReturnPositions.Count == 0)
                            {
                                mIsTravelling = false;
                                InvokeFinishedEvent(false);
                                Remove();
                            }
                            else
                            {
                                ReturnToNextQueuedPosition(CurrentMode == HookMode.ReturningWithSomething ? mReturningWithSomethingCurve : mReturningEmptyCurve);

                            }
                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used for levers and blocking scenery: reports an empty return and plays the block sound.
        /// </summary>
        void PullHookBack()
        {
            InvokeArrivalOnTarget(HookReturnType.Empty);
            SoundManager.PlayHookBlock();
        }

        void OnCollisionEnter(Collision collision)
        {
            if(CurrentMode == HookMode.Going)
            {
                if(!TryPullObject(collision.gameObject, collision.collider))
                {
                    // Only the Scene and BoxTilemap layers bounce the hook back. Other
                    // non-pullable collisions are ignored, and the hook keeps going.
                    string layerName = LayerMask.LayerToName(collision.collider.gameObject.layer);
                    if(layerName.Equals("Scene") || layerName.Equals("BoxTilemap"))
                    {
                        PullHookBack();
                    }
                }
            }
        }

        /// <summary>
        /// Triggers can only pull; they never bounce the hook back.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if(CurrentMode == HookMode.Going)
            {
                TryPullObject(other.gameObject, other);
            }
        }

        /// <summary>
        /// Checks for a lever first, then for IHookPullable on the object or its parents, then for
        /// an Anchor. Returns true when any of them was found, which stops OnCollisionEnter from
        /// treating the hit as a wall.
        /// </summary>
        bool TryPullObject(GameObject hitObj, Collider hitCollider)
        {
            bool foundPullableObject = false;
            bool triggeredSfx = false;
            bool connected = false;
            bool sparkledHitInHook = false;
            Collider pullingCollider = null;
            IHookPullable hookPullable = hitObj.GetComponentInParent(typeof(IHookPullable)) as IHookPullable;

            LeverSwitchTrigger leverSwitch = hitObj.GetComponent<LeverSwitchTrigger>();
            if(leverSwitch != null)
            {
                PullHookBack();
                triggeredSfx = true;
                // PullHookBack already played the block sound, so this flag skips the sound block
                // at the end.
                sparkledHitInHook = true;
            }
            else if (hookPullable != null)
            {
                mCatchedSomething = true;
                triggeredSfx = true;

                // The handler can still refuse the pull. In that case the element is only offered
                // a stun, and it stays referenced as PulledElement.
                bool canAttach = hookPullable.CanAttach(this);
                if (canAttach)
                {
                    connected = true;
                    PulledElement = hookPullable;
                    pullingCollider = PulledElement.GetParticleCollider();

                    HookReturnType hookReturnType = InvokeArrivalOnTarget(HookReturnType.Pulling);
                    if(hookReturnType == HookReturnType.Pulling)
                    {
                        foundPullableObject = true;
                        PulledElement.OnBeganPulling();
                        // Scale and parent are saved before reparenting so RestorePullingCharacter
                        // can undo it. The hook jumps onto the element in x and z, keeping its own
                        // height, and then carries the element as a child.
                        mOldScale = PulledElement.GetHookPullableTransform().localScale;
                        mOldParent = PulledElement.GetHookPullableParent();
                        transform.position = new Vector3(PulledElement.GetHookPullableTransform().position.x, transform.position.y, PulledElement.GetHookPullableTransform().position.z);
                        PulledElement.SetHookPullableParent(transform);
                    }
                    else
                    {
                        PulledElement.TryStunBecauseCouldNotPull(mStunTime);
                    }
                }
                else
                {
                    // A pullable object that refuses attachment sends the hook back empty, with
                    // the block sound.
                    InvokeArrivalOnTarget(HookReturnType.Empty);
                }
            }
            else
            {
                Anchor anchor = hitObj.GetComponent<Anchor>();
                if(anchor != null)
                {
                    // The owner is parented to the anchor's moving platform, or unparented if
                    // there is none. It then travels to the anchor's center, or follows the
                    // anchor's transform when on a platform.
                    Owner.Parent = anchor.MovingPlatformParent == null ? null : anchor.MovingPlatformParent.transform;
                    mCatchedSomething = true;
                    triggeredSfx = true;
                    foundPullableObject = true;
                    connected = true;
                    pullingCollider = hitCollider;
                    anchor.Use(Owner);
                    // Runs when the owner's travel ends. The removal check covers the case where
                    // FixedUpdate's distance check has already removed the hook.
                    Action hookArrivedAction = () =>
                    {
                        anchor.OnArrived();
                        InvokeFinishedEvent(false);
                        if (!mWasRemoved)
                        {
                            Remove();
                        }
                    };
                    if (anchor.MovingPlatformParent == null)
                    {
                        Owner.HookTravel(new AnimationCurveDistanceBasedFollowerVelocityProvider(mHatchPullCurve, Owner.transform, anchor.CenterPosition, mVelocity), hookArrivedAction);
                    }
                    else
                    {
                        Owner.HookTravel(new AnimationCurveDistanceBasedFollowerVelocityProvider(mHatchPullCurve, Owner.transform, anchor.transform, mVelocity), hookArrivedAction);
                    }

                    // The hook stops its own movement and reports Travelling, which does not
                    // freeze FixedUpdate, so the anchor distance check keeps running.
                    mIsTravelling = false;
                    mIsPullingToAnchor = true;
                    InvokeArrivalOnTarget(HookReturnType.Travelling);
                }
            }

            // Connected hits show a catch particle at the estimated contact point. Hits that
            // started a pull play the pull sounds; all others play the block sound.
            if (triggeredSfx && !sparkledHitInHook)
            {
                if (connected)
                {
                    Vector3 approximatedPosition = SceneCollider.GetCollisionPoint(pullingCollider);
                    PlayHookCatchParticle(approximatedPosition);
                    SoundManager.PlayHookConnect();
                }
                if (foundPullableObject)
                {
                    SoundManager.PlayHookPull();
                    SoundManager.PlayHookPullShout();
                }
                else
                {
                    SoundManager.PlayHookBlock();
                }
            }
            return triggeredSfx;
        }

        /// <summary>
        /// Instances come from the pool, so Configure and GoTo must reset all state left from the
        /// last use.
        /// </summary>
        public static Hook Create()
        {
            return PoolManager.Instance.PopWithoutPoolElement<Hook>();
        }

        public delegate void HookFinishedTravellingHandler(Hook hook, bool canceled, bool gotSomething);
        public delegate void HookHandler(Hook hook);
        /// <summary>
        /// Receives the kind of arrival and returns how the hook should actually return;
        /// InvokeArrivalOnTarget turns that reply into a mode.
        /// </summary>
        public delegate HookReturnType HookReturningHandler(Hook hook, HookReturnType returnType);
    }
}
