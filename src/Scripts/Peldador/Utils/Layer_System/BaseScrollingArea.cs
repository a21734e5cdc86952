/*
 * Drags and flings a content transform inside a rectangular view, with optional rubber-band
 * overshoot at the edges. Initialize derives the allowed localPosition range from the subclass's
 * area borders and two marker objects. The touch callbacks are expected in order: OnTouchBegan,
 * any number of OnTouchMoved, then OnTouchEnded. During a drag the transform follows the finger
 * while raw touch samples are collected. On release, either those samples or the distance back
 * inside the range set a per-axis speed, which Update integrates and decelerates each frame; once
 * that speed dies outside the range, Update launches a single spring-back toward the nearest edge.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    /// <summary>
    /// Class used to control scroll possibilities.
    /// </summary>
    public abstract class BaseScrollingArea : MonoBehaviour
    {
        /// <summary>
        /// Overshoot o past an edge is shown as o*(0.8 - |o|/2). At o = 0.8 the factor reaches the
        /// 0.4 floor and the product peaks at 0.8*0.4 = 0.32, which GetAbsMaxAtenuatedOverflow
        /// returns as the cap.
        /// </summary>
        private const float ATENUATOR_BEGINNING_VALUE = 8.0f / 10.0f;
        private const float ATENUATOR_MIN_VALUE = 4.0f / 10.0f;
        private const float OVERFLOW_DIVISOR = 2.0f;
        /// <summary>
        /// Default for AbsoluteDeceleration, in raw input-position units per second squared. Speeds
        /// and decelerations here stay unnormalized and are only scaled by the LayerManager
        /// normalizers when applied to the transform.
        /// </summary>
        private const float DEFAULT_ABS_DECELERATION = 600.0f;
        /// <summary>
        /// Touch samples at least this many seconds old are dropped before the release speed is
        /// measured.
        /// </summary>
        private const float KEEP_HISTORY_TIME = 0.15f;
        /// <summary>
        /// While a touch lasts, Update prunes the sample list once per this many seconds.
        /// </summary>
        private const float UPDATE_ARRAY_TIME = 1f;
        /// <summary>
        /// Normalized travel needed on an enabled axis before a drag starts, when the touch began
        /// with isAnyButtonPressed true.
        /// </summary>
        private const float MIN_MOVEMENT = 15.0f;
        /// <summary>
        /// Fewest samples needed to measure a release speed or to prune the list.
        /// </summary>
        private const int MIN_ARRAY_VALUE_QTT = 2;

        #region UnityDefinition
        /// <summary>
        /// The local positions of the two markers span the visible window; their difference gives
        /// the view size.
        /// </summary>
        [SerializeField]
        private GameObject ScrollAreaBottomLeft;
        [SerializeField]
        private GameObject ScrollAreaTopRight;
        #endregion

        #region LocalVariables
        /// <summary>
        /// Allowed localPosition range, filled by Initialize; the content is fully scrolled to one
        /// side when the transform sits at either end.
        /// </summary>
        private Vector3 mMaxPosition;
        private Vector3 mMinPosition;
        private float mVerticalSpeed;
        private float mHorizontalSpeed;
        /// <summary>
        /// Direction (+1 or -1) fixed when a speed is set, so deceleration clamps at zero instead
        /// of reversing the motion.
        /// </summary>
        private float mSpeedVerticalSign;
        private float mSpeedHorizontalSign;
        /// <summary>
        /// Null outside a touch, so OnTouchMoved needs OnTouchBegan first; reading .Value on null
        /// throws InvalidOperationException.
        /// </summary>
        private Vector3? mTouchBeganPosition = null;
        /// <summary>
        /// Snapshot of the transform at touch start; later drag positions are this plus the
        /// normalized finger displacement.
        /// </summary>
        private Vector3 mTransfLocalPositionOnTouchBegan;
        /// <summary>
        /// Pairs of (mElapsed, raw touch position). UpdateTimePositionsArray prunes them, and
        /// OnTouchEnded turns them into the release speed.
        /// </summary>
        private List<KeyValuePair<float, Vector3>> mTimePositionArray = new List<KeyValuePair<float, Vector3>>();
        /// <summary>
        /// True while a drag moves the transform; Update skips all inertia work while it is set.
        /// </summary>
        private bool mMovementBegan = false;
        /// <summary>
        /// Seconds since touch start; mAuxiliarElapsed counts toward the next periodic prune.
        /// </summary>
        private float mElapsed;
        private float mAuxiliarElapsed;
        private float mLastOverflowValue_Vertical;
        private float mLastOverflowValue_Horizontal;
        /// <summary>
        /// Set once the deceleration has been raised for an overshoot; they are only reset in
        /// OnTouchBegan, so the raise happens at most once per axis per touch.
        /// </summary>
        private bool mAlreadyRecalculatedVerticalDeceleration = false;
        private bool mAlreadyRecalculatedHorizontalDeceleration = false;
        
        #region Control Attributes
        /// <summary>
        /// False between release and the frame in which that axis's speed reaches zero, which
        /// triggers a one-time spring-back check. They start true so that nothing fires before the
        /// first touch ends.
        /// </summary>
        private bool mAlreadyRecalculatedVerticalSpeed = true;
        private bool mAlreadyRecalculatedHorizontalSpeed = true;
        private bool mIsTouching = false;
        private bool mIsInitialized = false;
        #endregion
        #endregion

        #region UnityParameters
        [SerializeField]
        private bool HorizontalScrollEnabled = true;
        [SerializeField]
        private bool VerticalScrollEnabled = true;
        [SerializeField]
        private bool SpringEffectEnabled = true;
        /// <summary>
        /// Base deceleration, restored at each touch start and for spring-backs; the mCurrent
        /// values may be raised above it during an overshoot.
        /// </summary>
        [SerializeField]
        private float AbsoluteDeceleration = DEFAULT_ABS_DECELERATION;
        private float mCurrentVerticalAbsDeceleration = 200.0f;
        private float mCurrentHorizontalAbsDeceleration = 200.0f;
        #endregion

        #region Implementation Methods
        /// <summary>
        /// The returned corners are combined with the markers' local positions in Initialize, so
        /// they must share that coordinate space.
        /// </summary>
        protected abstract Vector3 GetTopRightAreaBorder();
        protected abstract Vector3 GetBottomLeftAreaBorder();
        #endregion

        #region Getters/Setters
        /// <summary>
        /// Content area computed in Initialize and used by ScrollTo for clamping; empty until
        /// Initialize runs.
        /// </summary>
        Bounds _mBounds;
        public Bounds Bounds {
            get { return _mBounds; }
        }

        Bounds _mViewBounds;
        public Bounds ViewBounds {
            get { return _mViewBounds; }
        }
        #endregion

        #region Unity Mehtods
        /// <summary>
        /// Initialize is public and may already have been called; each run adds another
        /// BoxCollider, and the flag keeps Start from running it a second time.
        /// </summary>
        void Start()
        {
            if (!mIsInitialized)
            {
                Initialize();
            }
        }
        #endregion

        #region Class Methods
        #region Calculation
        /// <summary>
        /// 0.8 * 0.4 = 0.32 local units. It caps the shown overshoot while dragging and is the
        /// stopping target beyond an edge during a fling.
        /// </summary>
        private float GetAbsMaxAtenuatedOverflow()
        {
            return ATENUATOR_BEGINNING_VALUE * ATENUATOR_MIN_VALUE;
        }
        #endregion

        public void Initialize()
        {
            Vector3 topRightAreaBorder = GetTopRightAreaBorder();
            Vector3 bottomLeftAreaBorder = GetBottomLeftAreaBorder();
            Vector3 areaBounds = topRightAreaBorder - bottomLeftAreaBorder;
            areaBounds.z = 1;
            Vector3 viewBounds = new Vector3(Mathf.Abs(ScrollAreaTopRight.transform.localPosition.x - ScrollAreaBottomLeft.transform.localPosition.x), Mathf.Abs(ScrollAreaTopRight.transform.localPosition.y - ScrollAreaBottomLeft.transform.localPosition.y), 0);
            Vector3 minSize = new Vector3(Mathf.Min(areaBounds.x, viewBounds.x), Mathf.Min(areaBounds.y, viewBounds.y), 0);
            Vector3 maxPositionOffset = areaBounds - viewBounds;
            
            // Position at which the content's top-right border lines up with the view's top-right
            // marker. Example: borders (0,0)-(1000,500) and markers (0,0)-(400,500) give min =
            // (400,500) - (1000,500) = (-600,0).
            mMinPosition = ScrollAreaTopRight.transform.localPosition - GetTopRightAreaBorder();
            // Max adds the part of the content that exceeds the view, and an axis where the
            // content fits gets no range. In the example the offset is (600,0), so max = (0,0): x
            // moves within -600..0 while y stays at 0.
            mMaxPosition = mMinPosition + new Vector3((maxPositionOffset.x.Compare(0, 0.001f) == 1 ? maxPositionOffset.x : 0), (maxPositionOffset.y.Compare(0, 0.001f) == 1 ? maxPositionOffset.y : 0), 0);

            // The collider covers the content area and is centred midway between its borders.
            BoxCollider collider = this.gameObject.AddComponent<BoxCollider>();
            collider.size = new Vector3(areaBounds.x, areaBounds.y, 1);
            collider.center = new Vector3(GetTopRightAreaBorder().x - areaBounds.x / 2, GetTopRightAreaBorder().y - areaBounds.y / 2, 0);
            // Both Bounds are 2D with zero depth; ViewBounds is centred between the markers.
            _mBounds = new Bounds(new Vector2(collider.center.x, collider.center.y), new Vector2(collider.size.x, collider.size.y));
            _mViewBounds = new Bounds(new Vector2(ScrollAreaBottomLeft.transform.localPosition.x + viewBounds.x / 2, ScrollAreaBottomLeft.transform.localPosition.y + viewBounds.y / 2), new Vector2(viewBounds.x, viewBounds.y));
            
            mIsInitialized = true;
        }

        /// <summary>
        /// Zeroes the speeds but leaves the spring-back flags. If a released fling has not yet come
        /// to rest, the next Update still checks whether to spring back into range.
        /// </summary>
        public void StopScroll()
        {
            mHorizontalSpeed = 0;
            mVerticalSpeed = 0;
        }

        /// <summary>
        /// Treats internPosition as the desired view centre, pulls it back so that the view's
        /// half-size stays inside Bounds, and stores its negation, because the transform moves
        /// opposite to the viewed point. Example: Bounds x 0..1000, ViewBounds.extents.x 200 and
        /// target 950 give 950+200 &gt; 1000, so x becomes 800 and localPosition.x = -800. Speeds
        /// are left untouched.
        /// </summary>
        public void ScrollTo(Vector2 internPosition)
        {
            var targetInternPosition = internPosition;
            if (HorizontalScrollEnabled)
            {
                if (targetInternPosition.x + ViewBounds.extents.x > Bounds.max.x)
                {
                    targetInternPosition.x = Bounds.max.x - ViewBounds.extents.x;
                }
                else if (targetInternPosition.x - ViewBounds.extents.x < Bounds.min.x)
                {
                    targetInternPosition.x = Bounds.min.x + ViewBounds.extents.x;
                }
            }
            if (VerticalScrollEnabled)
            {
                if (targetInternPosition.y + ViewBounds.extents.y > Bounds.max.y)
                {
                    targetInternPosition.y = Bounds.max.y - ViewBounds.extents.y;
                }
                else if (targetInternPosition.y - ViewBounds.extents.y < Bounds.min.y)
                {
                    targetInternPosition.y = Bounds.min.y + ViewBounds.extents.y;
                }
            }
            transform.localPosition = new Vector3(HorizontalScrollEnabled ? -targetInternPosition.x : transform.localPosition.x, VerticalScrollEnabled ? -targetInternPosition.y : transform.localPosition.y, transform.localPosition.z);
        }

        /// <summary>
        /// Kills any running fling, resets the deceleration and the once-per-touch flags, restarts
        /// the clock and seeds the sample list with the start position.
        /// </summary>
        public void OnTouchBegan(Vector3 position, Vector3 hitPosition, bool isAnyButtonPressed)
        {
            mTouchBeganPosition = position;
            mTransfLocalPositionOnTouchBegan = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            mVerticalSpeed = mHorizontalSpeed = 0;
            mCurrentVerticalAbsDeceleration = mCurrentHorizontalAbsDeceleration = AbsoluteDeceleration;
            mAlreadyRecalculatedVerticalDeceleration = mAlreadyRecalculatedHorizontalDeceleration = false;
            // Kept true so that Update launches no spring-back while the finger is down.
            mAlreadyRecalculatedVerticalSpeed = mAlreadyRecalculatedHorizontalSpeed = true;
            mIsTouching = true;
            mElapsed = 0;
            mAuxiliarElapsed = 0;
            mTimePositionArray.Clear();
            mTimePositionArray.Add(new KeyValuePair<float, Vector3>(mElapsed, position));
            // When isAnyButtonPressed is false the drag counts as begun at once; when it is true,
            // OnTouchMoved waits for MIN_MOVEMENT of travel.
            mMovementBegan = !isAnyButtonPressed;
        }

        /// <summary>
        /// Returns true only on the call where a pending drag crosses the threshold; every other
        /// call returns false, including ordinary drag moves.
        /// </summary>
        public bool OnTouchMoved(Vector3 position)
        {
            // Measured from the touch start and scaled per axis into local units by
            // CalculateDistance.
            Vector3 displacement = CalculateDistance(position, mTouchBeganPosition.Value);
            if (!mMovementBegan)
            {
                bool horizontalScrollStarter = Mathf.Abs(displacement.x).Compare(MIN_MOVEMENT, 0.001f) >= 0 && HorizontalScrollEnabled;
                bool verticalScrollsStarter = Mathf.Abs(displacement.y).Compare(MIN_MOVEMENT, 0.001f) >= 0 && VerticalScrollEnabled;
                if (horizontalScrollStarter || verticalScrollsStarter)
                {
                    mMovementBegan = true;
                    // The first drag step adds the whole displacement so far to the current
                    // position, clamped into range, and returns before recording a sample.
                    transform.localPosition = new Vector3(HorizontalScrollEnabled ? Mathf.Clamp(transform.localPosition.x + displacement.x, mMinPosition.x, mMaxPosition.x) : transform.localPosition.x, VerticalScrollEnabled ? Mathf.Clamp(transform.localPosition.y + displacement.y, mMinPosition.y, mMaxPosition.y) : transform.localPosition.y, transform.localPosition.z);
                    return true;
                }
            }
            else if (mMovementBegan)
            {
                // Later moves rebuild the position from the touch-start snapshot rather than
                // adding per-call deltas.
                Vector3 translatedLocalPosition = mTransfLocalPositionOnTouchBegan + displacement;
                float horizontalOverflow = 0;
                float horizontalAtenuator = 0;
                float horizontalAtenuatedOverflow = 0;
                // Past max, the position is pinned to the edge and the overshoot o is added back
                // damped. Example: o = 0.4 gives a factor of 0.8 - 0.2 = 0.6, so 0.24 is shown.
                // From o = 0.8 on, the factor is at most 0.4 and the shown overshoot stays at
                // 0.32.
                if (translatedLocalPosition.x.Compare(mMaxPosition.x, 0.001f) > 0)
                {
                    horizontalOverflow = translatedLocalPosition.x - mMaxPosition.x;
                    translatedLocalPosition.x = translatedLocalPosition.x - horizontalOverflow;
                    horizontalAtenuator = ATENUATOR_BEGINNING_VALUE - horizontalOverflow / 2;
                    horizontalAtenuatedOverflow = horizontalOverflow * horizontalAtenuator;
                    if (horizontalAtenuator <= ATENUATOR_MIN_VALUE)
                    {
                        horizontalAtenuatedOverflow = GetAbsMaxAtenuatedOverflow();
                    }
                }
                else if (translatedLocalPosition.x.Compare(mMinPosition.x, 0.001f) < 0)
                {
                    // Below min, o is negative, so the factor 0.8 + o/2 shrinks the same way: o =
                    // -0.4 shows -0.24, and from o = -0.8 on the shown overshoot stays at -0.32.
                    horizontalOverflow = translatedLocalPosition.x - mMinPosition.x;
                    translatedLocalPosition.x = translatedLocalPosition.x - horizontalOverflow;
                    horizontalAtenuator = ATENUATOR_BEGINNING_VALUE + horizontalOverflow / 2;
                    horizontalAtenuatedOverflow = horizontalOverflow * horizontalAtenuator;
                    if (horizontalAtenuator <= ATENUATOR_MIN_VALUE)
                    {
                        horizontalAtenuatedOverflow = -GetAbsMaxAtenuatedOverflow();
                    }
                }
                
                // Same damping as the horizontal axis, applied to y.
                float verticalOverflow = 0;
                float verticalAtenuator = 0;
                float verticalAtenuatedOverflow = 0;
                if (translatedLocalPosition.y.Compare(mMaxPosition.y, 0.001f) > 0)
                {
                    verticalOverflow = translatedLocalPosition.y - mMaxPosition.y;
                    translatedLocalPosition.y = translatedLocalPosition.y - verticalOverflow;
                    verticalAtenuator = ATENUATOR_BEGINNING_VALUE - verticalOverflow / 2;
                    verticalAtenuatedOverflow = verticalOverflow * verticalAtenuator;
                    if (verticalAtenuator <= ATENUATOR_MIN_VALUE)
                    {
                        verticalAtenuatedOverflow = GetAbsMaxAtenuatedOverflow();
                    }
                }
                else if (translatedLocalPosition.y.Compare(mMinPosition.y, 0.001f) < 0)
                {
                    verticalOverflow = translatedLocalPosition.y - mMinPosition.y;
                    translatedLocalPosition.y = translatedLocalPosition.y - verticalOverflow;
                    verticalAtenuator = ATENUATOR_BEGINNING_VALUE + verticalOverflow / 2;
                    verticalAtenuatedOverflow = verticalOverflow * verticalAtenuator;
                    if (verticalAtenuator <= ATENUATOR_MIN_VALUE)
                    {
                        verticalAtenuatedOverflow = -GetAbsMaxAtenuatedOverflow();
                    }
                }

                // Without the spring effect, the position simply stays pinned at the edge.
                if (!SpringEffectEnabled)
                {
                    horizontalAtenuatedOverflow = verticalAtenuatedOverflow = 0;
                }
                // Disabled axes keep their current coordinate.
                transform.localPosition = new Vector3(HorizontalScrollEnabled ? translatedLocalPosition.x + horizontalAtenuatedOverflow : transform.localPosition.x, VerticalScrollEnabled ? translatedLocalPosition.y + verticalAtenuatedOverflow : transform.localPosition.y, transform.localPosition.z);
            }

            // Samples keep raw positions stamped with the current mElapsed. A new one is only
            // added when an enabled axis changed from the last sample, so holding the finger still
            // adds nothing.
            if (mTimePositionArray.Count == 0)
            {
                mTimePositionArray.Add(new KeyValuePair<float, Vector3>(mElapsed, position));
            }
            else
            {
                bool isVerticalChanges = VerticalScrollEnabled && !mTimePositionArray[mTimePositionArray.Count - 1].Value.y.Aproximate(position.y, 0.001f);
                bool isHorizontalChanges = HorizontalScrollEnabled && !mTimePositionArray[mTimePositionArray.Count - 1].Value.x.Aproximate(position.x, 0.001f);
                if (mTimePositionArray.Count == 0 || isVerticalChanges || isHorizontalChanges)
                {
                    mTimePositionArray.Add(new KeyValuePair<float, Vector3>(mElapsed, position));
                }
            }

            return false;
        }

        /// <summary>
        /// Ends the drag and turns it into per-axis speeds for Update. An out-of-range position
        /// gets a spring-back speed; an in-range position gets the fling speed measured from recent
        /// samples.
        /// </summary>
        public void OnTouchEnded(Vector3 position)
        {
            mIsTouching = false;
            mTouchBeganPosition = null;
            mMovementBegan = false;
            // Trims stale samples and keeps only the last run of same-direction y movement before
            // the speed is measured.
            UpdateTimePositionsArray();
            
            if (VerticalScrollEnabled)
            {
                if (transform.localPosition.y.Compare(mMaxPosition.y, 0.001f) > 0)
                {
                    // Above max, the speed is -sqrt(2*a*d), the speed that decelerating at a
                    // covers exactly distance d back to the edge. Example: a = 600, d = 0.5 and
                    // normalizer 1 give -sqrt(600) ≈ -24.5.
                    float deltaHeightToScroll = (mMaxPosition.y - transform.localPosition.y) / LayerManager.ScreenHeightNormalizer;
                    mVerticalSpeed = -Mathf.Sqrt(Mathf.Abs(2 * mCurrentVerticalAbsDeceleration * deltaHeightToScroll));
                }
                else if (transform.localPosition.y.Compare(mMinPosition.y, 0.001f) < 0)
                {
                    float deltaHeightToScroll = (mMinPosition.y - transform.localPosition.y) / LayerManager.ScreenHeightNormalizer;
                    mVerticalSpeed = Mathf.Sqrt(Mathf.Abs(2 * mCurrentVerticalAbsDeceleration * deltaHeightToScroll));
                }
                else
                {
                    if (mTimePositionArray.Count >= MIN_ARRAY_VALUE_QTT)
                    {
                        // Average speed from the oldest kept sample to now, in raw units per
                        // second. Example: oldest sample at t = 0.30 with y = 100, newest y = 160
                        // and mElapsed = 0.45 give 60 / 0.15 = 400. Dividing by mElapsed rather
                        // than the newest sample time lowers the speed if the finger paused before
                        // release.
                        mVerticalSpeed = (mTimePositionArray[mTimePositionArray.Count - 1].Value.y - mTimePositionArray[0].Value.y) / (mElapsed - mTimePositionArray[0].Key);
                    }
                    else
                    {
                        mVerticalSpeed = 0;
                    }
                }
                // The sign fixes the deceleration direction for the whole fling; Mathf.Sign
                // returns 1 for zero.
                mSpeedVerticalSign = Mathf.Sign(mVerticalSpeed);
            }
            if (HorizontalScrollEnabled)
            {
                if (transform.localPosition.x.Compare(mMaxPosition.x, 0.001f) > 0)
                {
                    float deltaWidthToScroll = (mMaxPosition.x - transform.localPosition.x) / LayerManager.ScreenWidthNormalizer;
                    mHorizontalSpeed = -Mathf.Sqrt(Mathf.Abs(2 * mCurrentHorizontalAbsDeceleration * deltaWidthToScroll));
                }
                else if (transform.localPosition.x.Compare(mMinPosition.x, 0.001f) < 0)
                {
                    float deltaWidthToScroll = (mMinPosition.x - transform.localPosition.x) / LayerManager.ScreenWidthNormalizer;
                    mHorizontalSpeed = Mathf.Sqrt(Mathf.Abs(2 * mCurrentHorizontalAbsDeceleration * deltaWidthToScroll));
                }
                else
                {
                    if (mTimePositionArray.Count >= MIN_ARRAY_VALUE_QTT)
                    {
                        // Uses the same samples, which UpdateTimePositionsArray trimmed by their y
                        // movement.
                        mHorizontalSpeed = (mTimePositionArray[mTimePositionArray.Count - 1].Value.x - mTimePositionArray[0].Value.x) / (mElapsed - mTimePositionArray[0].Key);
                    }
                    else
                    {
                        mHorizontalSpeed = 0;
                    }
                }
                mSpeedHorizontalSign = Mathf.Sign(mHorizontalSpeed);
            }
            // The samples are discarded and the spring-back flags armed, so Update checks the
            // position once each speed runs out.
            mTimePositionArray.Clear();
            mAlreadyRecalculatedVerticalSpeed = mAlreadyRecalculatedHorizontalSpeed = false;
        }

        /// <summary>
        /// Scales a raw input difference into local units with the LayerManager normalizers; z is
        /// dropped.
        /// </summary>
        private Vector3 CalculateDistance(Vector3 to, Vector3 from)
        {
            return new Vector3((to.x - from.x) * LayerManager.ScreenWidthNormalizer, (to.y - from.y) * LayerManager.ScreenHeightNormalizer, 0);
        }

        void Update()
        {
            if (mIsTouching)
            {
                // The clock only runs during a touch, and both sample ages and the release speed
                // depend on it.
                mElapsed += Time.deltaTime;
                mAuxiliarElapsed += Time.deltaTime;
                // The periodic prune keeps the sample list short during long holds.
                if (mAuxiliarElapsed.Compare(UPDATE_ARRAY_TIME, 0.001f) >= 0)
                {
                    mAuxiliarElapsed -= UPDATE_ARRAY_TIME;
                    UpdateTimePositionsArray();
                }
            }

            // While dragging, OnTouchMoved owns the position. A touch still below the threshold
            // leaves this false, but its speeds were zeroed at touch start.
            if (mMovementBegan)
            {
                return;
            }
            
            // Speeds are scaled back to local units here. With the spring effect the content may
            // fly past the edges; without it, each axis is clamped to the range.
            if (SpringEffectEnabled)
            {
                transform.localPosition = new Vector3(!mHorizontalSpeed.Aproximate(0, 0.001f) && HorizontalScrollEnabled ? transform.localPosition.x + mHorizontalSpeed * Time.deltaTime * LayerManager.ScreenWidthNormalizer : transform.localPosition.x, !mVerticalSpeed.Aproximate(0, 0.001f) && VerticalScrollEnabled ? transform.localPosition.y + mVerticalSpeed * Time.deltaTime * LayerManager.ScreenHeightNormalizer : transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(Mathf.Clamp(!mHorizontalSpeed.Aproximate(0, 0.001f) && HorizontalScrollEnabled ? transform.localPosition.x + mHorizontalSpeed * Time.deltaTime * LayerManager.ScreenWidthNormalizer : transform.localPosition.x, mMinPosition.x, mMaxPosition.x), Mathf.Clamp(!mVerticalSpeed.Aproximate(0, 0.001f) && VerticalScrollEnabled ? transform.localPosition.y + mVerticalSpeed * Time.deltaTime * LayerManager.ScreenHeightNormalizer : transform.localPosition.y, mMinPosition.y, mMaxPosition.y), transform.localPosition.z);
            }

            // A positive fling loses a*dt each frame down to zero, and a negative one rises to
            // zero; the clamps stop the speed from reversing.
            if (!mHorizontalSpeed.Aproximate(0, 0.001f) && HorizontalScrollEnabled)
            {
                if (mSpeedHorizontalSign.Aproximate(1, 0.001f))
                {
                    if (!mAlreadyRecalculatedHorizontalDeceleration)
                    {
                        // On the first frame beyond max during a positive fling, the deceleration
                        // is raised to a = v^2/(2d) so the remaining speed stops near max + 0.32,
                        // with d in raw units and a floor of 5000. Example: v = 100, d = 0.5 and
                        // normalizer 1 give 10000 / 1 = 10000.
                        if (transform.localPosition.x.Compare(mMaxPosition.x, 0.001f) > 0)
                        {
                            mAlreadyRecalculatedHorizontalDeceleration = true;
                            float recalculatedAbsoluteDeceleration = (mHorizontalSpeed * mHorizontalSpeed) / (2 * Mathf.Abs(transform.localPosition.x - (mMaxPosition.x + GetAbsMaxAtenuatedOverflow())) / LayerManager.ScreenWidthNormalizer);
                            mCurrentHorizontalAbsDeceleration = Mathf.Max(mCurrentHorizontalAbsDeceleration, recalculatedAbsoluteDeceleration);
                            mCurrentHorizontalAbsDeceleration = Mathf.Max(mCurrentHorizontalAbsDeceleration, 5000.0f);
                        }
                    }
                    mHorizontalSpeed = Mathf.Clamp(mHorizontalSpeed - mSpeedHorizontalSign * Time.deltaTime * mCurrentHorizontalAbsDeceleration, 0, Mathf.Infinity);
                }
                else
                {
                    if (!mAlreadyRecalculatedHorizontalDeceleration)
                    {
                        // Mirror case below min, aiming at min - 0.32.
                        if (transform.localPosition.x.Compare(mMinPosition.x, 0.001f) < 0)
                        {
                            mAlreadyRecalculatedHorizontalDeceleration = true;
                            float recalculatedAbsoluteDeceleration = (mHorizontalSpeed * mHorizontalSpeed) / (2 * Mathf.Abs(transform.localPosition.x - (mMinPosition.x - GetAbsMaxAtenuatedOverflow())) / LayerManager.ScreenWidthNormalizer);
                            mCurrentHorizontalAbsDeceleration = Mathf.Max(mCurrentHorizontalAbsDeceleration, recalculatedAbsoluteDeceleration);
                            mCurrentHorizontalAbsDeceleration = Mathf.Max(mCurrentHorizontalAbsDeceleration, 5000.0f);
                        }
                    }
                    mHorizontalSpeed = Mathf.Clamp(mHorizontalSpeed - mSpeedHorizontalSign * Time.deltaTime * mCurrentHorizontalAbsDeceleration, Mathf.NegativeInfinity, 0);
                }
            }
            else if (!mAlreadyRecalculatedHorizontalSpeed)
            {
                // Runs once after release, when the speed has died out. If x rests outside the
                // range, it launches a spring-back at base deceleration whose speed sqrt(2*a*d)
                // brings it to rest at the edge.
                mAlreadyRecalculatedHorizontalSpeed = true;
                if (transform.localPosition.x.Compare(mMaxPosition.x, 0.001f) > 0)
                {
                    mCurrentHorizontalAbsDeceleration = AbsoluteDeceleration;
                    float deltaWidthToScroll = Mathf.Abs(mMaxPosition.x - transform.localPosition.x) / LayerManager.ScreenWidthNormalizer;
                    mHorizontalSpeed = -Mathf.Sqrt(Mathf.Abs(2 * mCurrentHorizontalAbsDeceleration * deltaWidthToScroll));
                    mSpeedHorizontalSign = Mathf.Sign(mHorizontalSpeed);
                }
                else if (transform.localPosition.x.Compare(mMinPosition.x, 0.001f) < 0)
                {
                    mCurrentHorizontalAbsDeceleration = AbsoluteDeceleration;
                    float deltaWidthToScroll = Mathf.Abs(mMinPosition.x - transform.localPosition.x) / LayerManager.ScreenWidthNormalizer;
                    mHorizontalSpeed = Mathf.Sqrt(Mathf.Abs(2 * mCurrentHorizontalAbsDeceleration * deltaWidthToScroll));
                    mSpeedHorizontalSign = Mathf.Sign(mHorizontalSpeed);
                }
            }

            // Repeats the horizontal deceleration and spring-back logic for y, using the height
            // normalizer and the vertical flags.
            if (!mVerticalSpeed.Aproximate(0, 0.001f) && VerticalScrollEnabled)
            {
                if (mSpeedVerticalSign.Aproximate(1, 0.001f))
                {
                    if (!mAlreadyRecalculatedVerticalDeceleration)
                    {
                        if (transform.localPosition.y.Compare(mMaxPosition.y, 0.001f) > 0)
                        {
                            mAlreadyRecalculatedVerticalDeceleration = true;
                            float recalculatedAbsoluteDeceleration = (mVerticalSpeed * mVerticalSpeed) / (2 * Mathf.Abs(transform.localPosition.y - (mMaxPosition.y + GetAbsMaxAtenuatedOverflow())) / LayerManager.ScreenHeightNormalizer);
                            mCurrentVerticalAbsDeceleration = Mathf.Max(mCurrentVerticalAbsDeceleration, recalculatedAbsoluteDeceleration);
                            mCurrentVerticalAbsDeceleration = Mathf.Max(mCurrentVerticalAbsDeceleration, 5000.0f);
                        }
                    }
                    mVerticalSpeed = Mathf.Clamp(mVerticalSpeed - mSpeedVerticalSign * Time.deltaTime * mCurrentVerticalAbsDeceleration, 0, Mathf.Infinity);
                }
                else
                {
                    if (!mAlreadyRecalculatedVerticalDeceleration)
                    {
                        if (transform.localPosition.y.Compare(mMinPosition.y, 0.001f) < 0)
                        {
                            mAlreadyRecalculatedVerticalDeceleration = true;
                            float recalculatedAbsoluteDeceleration = (mVerticalSpeed * mVerticalSpeed) / (2 * Mathf.Abs(transform.localPosition.y - (mMinPosition.y - GetAbsMaxAtenuatedOverflow())) / LayerManager.ScreenHeightNormalizer);
                            mCurrentVerticalAbsDeceleration = Mathf.Max(mCurrentVerticalAbsDeceleration, recalculatedAbsoluteDeceleration);
                            mCurrentVerticalAbsDeceleration = Mathf.Max(mCurrentVerticalAbsDeceleration, 5000.0f);
                        }
                    }
                    mVerticalSpeed = Mathf.Clamp(mVerticalSpeed - mSpeedVerticalSign * Time.deltaTime * mCurrentVerticalAbsDeceleration, Mathf.NegativeInfinity, 0);
                }
            }
            else if (!mAlreadyRecalculatedVerticalSpeed)
            {
                mAlreadyRecalculatedVerticalSpeed = true;
                if (transform.localPosition.y.Compare(mMaxPosition.y, 0.001f) > 0)
                {
                    mCurrentVerticalAbsDeceleration = AbsoluteDeceleration;
                    float deltaHeightToScroll = Mathf.Abs(mMaxPosition.y - transform.localPosition.y) / LayerManager.ScreenHeightNormalizer;
                    mVerticalSpeed = -Mathf.Sqrt(Mathf.Abs(2 * mCurrentVerticalAbsDeceleration * deltaHeightToScroll));
                    mSpeedVerticalSign = Mathf.Sign(mVerticalSpeed);
                }
                else if (transform.localPosition.y.Compare(mMinPosition.y, 0.001f) < 0)
                {
                    mCurrentVerticalAbsDeceleration = AbsoluteDeceleration;
                    float deltaHeightToScroll = Mathf.Abs(mMinPosition.y - transform.localPosition.y) / LayerManager.ScreenHeightNormalizer;
                    mVerticalSpeed = Mathf.Sqrt(Mathf.Abs(2 * mCurrentVerticalAbsDeceleration * deltaHeightToScroll));
                    mSpeedVerticalSign = Mathf.Sign(mVerticalSpeed);
                }
            }
        }

        /// <summary>
        /// Prunes in two passes and only when at least two samples exist. First it walks back to
        /// the newest sample that is at least KEEP_HISTORY_TIME old and removes it with everything
        /// older; if no sample is that old, nothing is removed.
        /// </summary>
        private void UpdateTimePositionsArray()
        {
            if (mTimePositionArray.Count >= MIN_ARRAY_VALUE_QTT)
            {
                int index = mTimePositionArray.Count - 1;
                // Example: mElapsed 1.0 and keys 0.7, 0.8, 0.9, 0.95. The walk stops at 0.8 (age
                // 0.2), so 0.8 and 0.7 go and 0.9 and 0.95 remain.
                for (; index >= 0; index--)
                {
                    if (((mElapsed - mTimePositionArray[index].Key).Compare(KEEP_HISTORY_TIME, 0.001f)) >= 0)
                    {
                        break;
                    }
                }
                // Removing from the highest index down keeps the lower indices valid.
                for (int i = index; i >= 0; i--)
                {
                    mTimePositionArray.RemoveAt(i);
                }

                // Keeps only the latest run in which y moves one way, with equal values counted as
                // upward; x is not considered. Example: y 10, 30, 20, 25, 40. The last step is up
                // and the walk breaks at 30→20 with index 2, so indices 1 and 0 go and 20, 25, 40
                // remain.
                if (mTimePositionArray.Count >= MIN_ARRAY_VALUE_QTT)
                {
                    int sign = mTimePositionArray[mTimePositionArray.Count - 1].Value.y >= mTimePositionArray[mTimePositionArray.Count - 2].Value.y ? 1 : -1;
                    index = mTimePositionArray.Count - 2;
                    for (; index > 0; index--)
                    {
                        int currentSign = mTimePositionArray[index].Value.y >= mTimePositionArray[index - 1].Value.y ? 1 : -1;
                        if (currentSign != sign)
                        {
                            break;
                        }
                    }
                    // If the whole list is one run, the walk ends at index 0 and this loop removes
                    // nothing.
                    for (int i = index - 1; i >= 0; i--)
                    {
                        mTimePositionArray.RemoveAt(i);
                    }
                }
            }
        }
        #endregion
    }
}
