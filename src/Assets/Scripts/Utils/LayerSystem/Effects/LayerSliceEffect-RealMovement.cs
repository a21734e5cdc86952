/*
 * Slides a layer slice from one object-size away to its original position, or out to that offset
 * when removing. An optional overshoot phase (Firula) first travels a little past the target and
 * then settles back over a shorter time. CustomInit sets up the endpoints and places the first
 * frame. CustomUpdate then advances time and returns true once the final position is reached.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public class LayerSliceEffectRealMovement : LayerSliceEffect
    {
        public enum MovementTypes
        {
            ToRight,
            ToLeft,
            ToUp,
            ToDown,
        }

        [SerializeField]
        private float _timeToExecute = 0.75f;

        [SerializeField]
        private float _sharePositionModifier = 0.05f;

        /// <summary>
        /// Fraction of _timeToExecute spent settling back from the overshoot: 0.75 × 0.15 = 0.1125
        /// seconds with the defaults.
        /// </summary>
        [SerializeField]
        private float _shakeTimeModifier = 0.15f;

        public MovementTypes MovementType;
        public bool Firula;

        private bool mOriginalFirulaValue;

        private float mShakeTime,
                      mElapsedTime,
                      mWidth,
                      mHeight,
                      mTargetTime;

        private Vector3 mInitialPosition;
        private Vector3 mFinalPosition;
        private Vector3 mFirulaPosition;
        private Vector3 mWidthIncVector;
        private Vector3 mHeightIncVector;

        protected override void CustomInit(bool removing)
        {
            mOriginalFirulaValue = Firula;
            // The slice starts or ends exactly one width or one height away from OriginalPosition,
            // taken from this object's size.
            var size = gameObject.GetSize(true, false);

            mWidth = size.x;
            mWidthIncVector = Vector3.right * mWidth;

            mHeight = size.y;
            mHeightIncVector = Vector3.up * mHeight;

            mShakeTime = _timeToExecute * _shakeTimeModifier;

            Firula = mOriginalFirulaValue;
            mElapsedTime = 0f;
            mTargetTime = _timeToExecute;

            mFinalPosition = OriginalPosition;
            switch (MovementType)
            {
                // Each case names the direction of travel. ToLeft starts one width to the right
                // and overshoots to the left of the target. The other cases mirror this on their
                // own axis.
                case MovementTypes.ToLeft:
                    mInitialPosition = OriginalPosition + mWidthIncVector;

                    var xFirulaDifference = Mathf.Abs(mFinalPosition.x - mInitialPosition.x) * _sharePositionModifier;
                    mFirulaPosition = new Vector3(mFinalPosition.x - xFirulaDifference, mFinalPosition.y, mFinalPosition.z);
                    break;

                case MovementTypes.ToRight:
                    mInitialPosition = OriginalPosition - mWidthIncVector;

                    xFirulaDifference = Mathf.Abs(mFinalPosition.x - mInitialPosition.x) * _sharePositionModifier;
                    mFirulaPosition = new Vector3(mFinalPosition.x + xFirulaDifference, mFinalPosition.y, mFinalPosition.z);
                    break;

                case MovementTypes.ToUp:
                    mInitialPosition = OriginalPosition - mHeightIncVector;

                    var yFirulaDifference = Mathf.Abs(mFinalPosition.y - mInitialPosition.y) * _sharePositionModifier;
                    mFirulaPosition = new Vector3(mFinalPosition.x, mFinalPosition.y + yFirulaDifference, mFinalPosition.z);
                    break;

                case MovementTypes.ToDown:
                    mInitialPosition = OriginalPosition + mHeightIncVector;

                    yFirulaDifference = Mathf.Abs(mFinalPosition.y - mInitialPosition.y) * _sharePositionModifier;
                    mFirulaPosition = new Vector3(mFinalPosition.x, mFinalPosition.y - yFirulaDifference, mFinalPosition.z);
                    break;
            }

            // Removing runs the same path backwards, from OriginalPosition out to the offset, and
            // never overshoots.
            if (removing)
            {
                var tempVector = mInitialPosition;

                mInitialPosition = mFinalPosition;
                mFinalPosition = tempVector;

                Firula = false;
            }

            // Places the slice at its start right away, so the first frame is not drawn at
            // OriginalPosition.
            SetPosition(0f);
        }

        public override void Reset()
        {
            transform.position = OriginalPosition;
        }

        protected override bool CustomUpdate(float deltaTime)
        {
            mElapsedTime += deltaTime;
            if (mElapsedTime >= mTargetTime)
            {
                // At the end of the main phase this switches to settling. It restarts the clock
                // with the shorter target and from then on interpolates from the overshoot point
                // to the final position.
                if (Firula)
                {
                    Firula = false;
                    mElapsedTime = 0f;
                    mTargetTime = mShakeTime;

                    mInitialPosition = mFirulaPosition;
                    return false;
                }
                else
                {
                    SetPosition(1.0f);
                    return true;
                }
            }
            else
            {
                var normalizedElapsedTime = mElapsedTime / mTargetTime;
                SetPosition(normalizedElapsedTime);

                return false;
            }
        }

        private void SetPosition(float normalizedElapsedTime)
        {
            if (Firula)
            {
                transform.position = Vector3.Lerp(mInitialPosition, mFirulaPosition, normalizedElapsedTime);
            }
            else
            {
                transform.position = Vector3.Lerp(mInitialPosition, mFinalPosition, normalizedElapsedTime);
            }
        }
    }
}
