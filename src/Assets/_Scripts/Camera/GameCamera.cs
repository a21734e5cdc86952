/*
 * Positions a Unity camera over the XZ plane in two ways. MoveTo starts a timed straight-line
 * glide, eased by a CustomCurve and advanced in Update with unscaled time. Attach makes
 * FixedUpdate track an ICameraFollowable plus an easing look-ahead offset. Neither path stops the
 * other, and both write transform.position directly. Follow targets pass through
 * GetFocusedPosition, which clamps them so the view stays inside an area's bounds and shifts Z by
 * the camera's height.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Cydevex.AreaManagement;

namespace peldador.Cydevex.CameraManagement
{
    public class GameCamera : MonoBehaviour
    {
        #region Fields
        private ICameraFollowable _mAttachedFollowable;
        private CameraShaker _mCameraShaker;
        private UnityEngine.Camera _mCameraBehaviour;

        private bool mIsAttached;

        // MoveTo
        private bool mIsMoving;
        /// <summary>
        /// MoveTo state, set once per MoveTo call and read by each Update until mMoveToCurrentTime
        /// reaches mMoveToTime.
        /// </summary>
        private System.Action mOnArrive;
        private Vector3 mMoveToInitialPosition;
        private Vector3 mMoveToNormalizedVector;
        private CustomCurve mMoveToCurve;
        private float mMoveToTime;
        private float mMoveToCurrentTime;
        private float mMoveToTotalDistance;

        // Follow
        private Vector3 mFollowCurrentVelocity;
        /// <summary>
        /// Look-ahead added to the followable's position, eased in FixedUpdate toward
        /// NormalizedOffset times Offset; neither Attach nor Detach resets it.
        /// </summary>
        private Vector3 mFocusOffset;

        #endregion
        #region Properties
        public bool IsAttached
        {
            // Both checks are needed: Attach can store null, and Detach only clears the flag.
            get { return mIsAttached && AttachedFollowable != null; }
        }

        public ICameraFollowable AttachedFollowable
        {
            get { return _mAttachedFollowable; }
            private set { _mAttachedFollowable = value; }
        }

        public Vector2 Position
        {
            get
            {
                return transform.position;
            }
            set
            {
                // Ignored while attached, since FixedUpdate would overwrite it; the Vector2 widens
                // to a Vector3 with z = 0.
                if (!IsAttached)
                {
                    transform.position = value;
                }
            }
        }

        public float OrtographicSize
        {
            get
            {
                return CameraBehaviour.orthographicSize;
            }
            set
            {
                CameraBehaviour.orthographicSize = value;
            }
        }

        public CameraShaker CameraShaker
        {
            get
            {
                return _mCameraShaker;
            }
        }

        public UnityEngine.Camera CameraBehaviour
        {
            get
            {
                return _mCameraBehaviour;
            }
        }

        public static GameCamera Instance { get; private set; }
        #endregion

        #region Monobehaviour
        private void Awake()
        {
            // Each GameCamera that wakes replaces Instance, so the last one to wake wins.
            GameCamera.Instance = this;

            _mCameraBehaviour = GetComponent<UnityEngine.Camera>();
            _mCameraShaker = GetComponent<CameraShaker>();

            this.mIsMoving = false;
        }
        #endregion

        #region Moving 
        public void MoveTo(UnityEngine.Vector3 position, float time, CustomCurve curve, System.Action onArrive)
        {
            this.CameraShaker.Stop();
            mIsMoving = true;
            mOnArrive = onArrive;
            mMoveToCurve = curve;
            mMoveToCurve.Initialize();
            mMoveToCurrentTime = 0;
            mMoveToTime = time;
            mMoveToInitialPosition = transform.position;
            // Only this difference's direction and length are kept, and Update rebuilds the path
            // from the captured start, so the end point is start plus direction times length
            // rather than position itself.
            Vector3 difference = (position - mMoveToInitialPosition).RemoveY();
            mMoveToNormalizedVector = difference.NormalizedIgnoringY();
            mMoveToTotalDistance = difference.magnitude;
        }
        #endregion

        #region Focusing
        public void Attach(bool attachInstantly)
        {
            Attach(AttachedFollowable, attachInstantly);
        }

        public void Attach(ICameraFollowable cameraFollowable, bool attachInstantly)
        {
            this.mIsAttached = true;
            this.AttachedFollowable = cameraFollowable;

            // Instant attach snaps to the area-clamped focus point; otherwise FixedUpdate closes
            // the gap over later steps.
            if (attachInstantly)
                transform.position = GetFocusedPosition(AttachedFollowable.Position, true);
        }

        public void Detach()
        {
            // Keeps AttachedFollowable, so Attach(bool) can later resume the same target.
            this.mIsAttached = false;
        }
        #endregion

        #region Update
        private void Update()
        {
            if (mIsMoving)
            {
                // Unscaled time keeps the glide running while Time.timeScale is 0 or reduced.
                mMoveToCurrentTime += Time.unscaledDeltaTime;
                float milestone = mMoveToCurrentTime / mMoveToTime;
                // Example: time 2 s and 1 s elapsed give milestone 0.5; if GetSpace(0.5) returns
                // 0.25 and the distance is 8, the camera sits 2 units from the start.
                float normalizedDistance = mMoveToCurve.GetSpace(milestone);

                float currentDistance = mMoveToTotalDistance * normalizedDistance;
                Vector3 position = mMoveToInitialPosition + mMoveToNormalizedVector * currentDistance;
                transform.position = position;

                if (mMoveToCurrentTime >= mMoveToTime)
                {
                    mIsMoving = false;
                    if (mOnArrive != null)
                        mOnArrive();
                }
            }
        }

        private void FixedUpdate()
        {
            if (IsAttached)
            {
                // Camera attached to object Update
                Vector3 followable = AttachedFollowable.Position;
                Vector3 followableNormalizedOffsets = AttachedFollowable.NormalizedOffset;

                if (!followableNormalizedOffsets.IsEmpty())
                {
                    // Example: NormalizedOffset (1,0,0), Offset 2, OffsetVelocity 4 and a 0.02 s
                    // step give target x 2, with 0.08 added per step until x reaches 2 after 25
                    // steps.
                    float xOffset = followableNormalizedOffsets.x * AttachedFollowable.Offset;
                    float zOffset = followableNormalizedOffsets.z * AttachedFollowable.Offset;

                    Vector3 destinationOffset = new Vector3(xOffset, 0, zOffset);
                    Vector3 fixedNormalizedOffsetsXZ = (destinationOffset - mFocusOffset).NormalizedIgnoringY();
                    float offsetXStep = fixedNormalizedOffsetsXZ.x * AttachedFollowable.OffsetVelocity * Time.fixedDeltaTime;
                    float offsetZStep = fixedNormalizedOffsetsXZ.z * AttachedFollowable.OffsetVelocity * Time.fixedDeltaTime;

                    // Mathf.Sign gives 1 for 0, so a zero component takes the Min branch; Min or
                    // Max caps the sum at the target on the side of the normalized offset's sign.
                    if (Mathf.Sign(followableNormalizedOffsets.x) >= 0)
                        mFocusOffset.x = Mathf.Min(mFocusOffset.x + offsetXStep, xOffset);
                    else
                        mFocusOffset.x = Mathf.Max(mFocusOffset.x + offsetXStep, xOffset);

                    if (Mathf.Sign(followableNormalizedOffsets.z) >= 0)
                        mFocusOffset.z = Mathf.Min(mFocusOffset.z + offsetZStep, zOffset);
                    else
                        mFocusOffset.z = Mathf.Max(mFocusOffset.z + offsetZStep, zOffset);
                }

                Vector3 focusedPosition = followable + mFocusOffset;
                Vector3 fixedPosition = GetFocusedPosition(focusedPosition);

                // SmoothDamp keeps its velocity in mFollowCurrentVelocity between steps; with no
                // FollowTime the camera snaps to the target.
                if (AttachedFollowable.FollowTime.HasValue)
                    transform.position = Vector3.SmoothDamp(transform.position, fixedPosition, ref mFollowCurrentVelocity, AttachedFollowable.FollowTime.Value);
                else
                    transform.position = fixedPosition;
            }
        }
        #endregion

        public Vector3 GetFocusedPosition(Vector3 positionToTarget, bool clampCurrentArea = true)
        {
            // False passes a null area, which skips clamping; true reads AreaManager's current
            // area on each call.
            return GetFocusedPosition(positionToTarget, clampCurrentArea ? AreaManager.Instance.CurrentArea : null);
        }

        public Vector3 GetFocusedPosition(Vector3 positionToTarget, Area area)
        {
            var improvedSize = CameraBehaviour.GetImprovedSize();
            Vector2 cameraInnerArea = new Vector2(improvedSize.x, improvedSize.y);

            Vector2 halfInnerArea = cameraInnerArea / 2.0f;

            float cameraX = positionToTarget.x;
            float cameraZ = positionToTarget.z;

            if (area != null)
            {
                Bounds bounds = area.Bounds;
                // Example: bounds x from 0 to 20 and a view width of 8 give a half-width of 4, so
                // cameraX is held within 4 to 16.
                cameraX = Mathf.Clamp(cameraX, bounds.min.x + halfInnerArea.x, bounds.max.x - halfInnerArea.x);
                cameraZ = Mathf.Clamp(cameraZ, bounds.min.z + halfInnerArea.y, bounds.max.z - halfInnerArea.y);
            }

            var calculedPosition = new Vector3(cameraX, transform.position.y, ToCameraZ(cameraZ));
            return calculedPosition;
        }

        public Vector3 ScreenToWorldPoint(Vector2 screenPoint)
        ///     Converts from screen point to world space.
        ///     Final Y position is Z position.
        {
            var position = CameraBehaviour.ScreenToWorldPoint(screenPoint);
            // Y is zeroed and the world y and z are summed into the returned Z.
            position = new Vector3(position.x, 0, position.y + position.z);
            return position;
        }

        public Vector2 WorldToScreenPoint(Vector3 worldPoint)
        ///     Converts from world space to screen point.
        ///     Y position is stripped.
        {
            // The implicit Vector3-to-Vector2 conversion keeps the screen x and y and discards the
            // depth value.
            return CameraBehaviour.WorldToScreenPoint(worldPoint);
        }

        public Ray ScreenPointToRay(Vector2 screenPoint)
        {
            return CameraBehaviour.ScreenPointToRay(screenPoint);
        }

        public float ToWorldZ(float z)
        {
            // Inverse of ToCameraZ: with the camera at y = 10, camera z -5 maps back to world z 5.
            z += transform.position.y;
            return z;
        }

        public float ToCameraZ(float z)
        {
            z = -transform.position.y + z;
            return z;
        }

    }
}
