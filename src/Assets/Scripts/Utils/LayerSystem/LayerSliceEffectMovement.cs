/*
 * Slides a slice between its resting position and a point one camera drawing-size width or height
 * away, along MovementType. Adding moves from off-screen to rest. When Firula is set, it
 * overshoots past rest by a fraction of the travel, then settles back in a shorter second leg.
 * Removing swaps the endpoints and never overshoots. CustomInit computes the endpoints from
 * OriginalPosition, which must already be recorded, and from the parent Camera. CustomUpdate
 * advances the timer and switches legs, and SetPosition lerps along the current leg.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public class LayerSliceEffectMovement : LayerSliceEffect
    {
        /// <summary>
        /// When positive, the object moves only once every SKIP_FRAME_COUNT + 1 updates; at zero
        /// every update moves it.
        /// </summary>
        private const int SKIP_FRAME_COUNT = 0;

        [SerializeField]
        private float _timeToExecute = 0.75f;

        /// <summary>
        /// Overshoot distance as a fraction of the full travel distance.
        /// </summary>
        [SerializeField]
        private float _sharePositionModifier = 0.05f;

        /// <summary>
        /// Length of the settle leg as a fraction of _timeToExecute.
        /// </summary>
        [SerializeField]
        private float _shakeTimeModifier = 0.15f;    

        public enum MovementTypes
        {
            ToRight,
            ToLeft,
            ToUp,
            ToDown
        }

        public MovementTypes MovementType;

        /// <summary>
        /// Also marks the current leg: true while heading to the overshoot point, cleared once that
        /// leg ends or on removal.
        /// </summary>
        public bool Firula = false;
        private float mShakeTime;
        private bool mOriginalFirulaValue;
        private bool mOriginalFirulaSaved;

        private float mElapsedTime;
        private float mWidth;
        private float mHeight;
        private float mTargetTime;

        private Vector3 mInitialPosition;
        private Vector3 mFinalPosition;
        private Vector3 mFirulaPosition;

        private Vector3 mWidthIncVector;
        private Vector3 mHeightIncVector;

        private int mSkippedFrames;

        protected override void CustomInit(bool removing)
        {
            // The Firula value set before the first Init is saved once and restored on every Init,
            // because each run clears Firula.
            if (!mOriginalFirulaSaved)
            {
                mOriginalFirulaValue = Firula;
                mOriginalFirulaSaved = true;
            }
            
            // The parent must carry a Camera, and the x and y of its drawing size set the
            // horizontal and vertical travel distances.
            Camera cam = this.transform.parent.GetComponent<Camera>();

            Vector3 drawingSize = cam.GetOrtographicDrawingSize();

            mWidth = drawingSize.x;
            mWidthIncVector = new Vector3(1, 0, 0) * mWidth;

            mHeight = drawingSize.y;
            mHeightIncVector = new Vector3(0, 1, 0) * mHeight;

            // With the defaults, 0.75 × 0.15 gives a settle leg of 0.1125 s.
            mShakeTime = _timeToExecute * _shakeTimeModifier;
            
            Firula = this.mOriginalFirulaValue;

            mElapsedTime = 0.0f;

            mTargetTime = _timeToExecute;                        

            mFinalPosition = this.OriginalPosition;

            switch (MovementType)
            {
                // Example for ToLeft with width 10, modifier 0.05 and resting x 0: the start is x
                // 10 and the travel is 10, so the overshoot point is x -0.5, just past rest in the
                // direction of motion.
                case (MovementTypes.ToLeft):
                    mInitialPosition = this.OriginalPosition + mWidthIncVector;                
                    float difX = Mathf.Abs(mFinalPosition.x - mInitialPosition.x) * _sharePositionModifier;                
                    mFirulaPosition = 
                        new Vector3(
                            mFinalPosition.x - difX,
                            mFinalPosition.y, mFinalPosition.z);                
                    break;
                case (MovementTypes.ToRight):
                    mInitialPosition = this.OriginalPosition - mWidthIncVector;                                
                    difX = Mathf.Abs(mFinalPosition.x - mInitialPosition.x) * _sharePositionModifier;                
                    mFirulaPosition = 
                        new Vector3(
                            mFinalPosition.x + difX,
                            mFinalPosition.y, mFinalPosition.z);
                    break;
                case (MovementTypes.ToUp):
                    mInitialPosition = this.OriginalPosition - mHeightIncVector;
                    float difY = Mathf.Abs(mFinalPosition.y - mInitialPosition.y) * _sharePositionModifier;                
                    mFirulaPosition = new Vector3(
                            mFinalPosition.x, 
                            mFinalPosition.y + difY, mFinalPosition.z);
                    break;
                case (MovementTypes.ToDown):
                    mInitialPosition = this.OriginalPosition + mHeightIncVector;
                    difY = Mathf.Abs(mFinalPosition.y - mInitialPosition.y) * _sharePositionModifier;                
                    mFirulaPosition = 
                        new Vector3(
                            mFinalPosition.x, 
                            mFinalPosition.y - difY, 
                            mFinalPosition.z);
                    break;
                default:
                    break;
            }

            // Removal runs from rest to the off-screen point; the overshoot point is still
            // computed but goes unused because Firula is cleared.
            if (removing)
            {
                Vector3 temp = mInitialPosition;

                mInitialPosition = mFinalPosition;
                mFinalPosition = temp;

                Firula = false;
            }

            // Places the object at the start at once, so an added slice sits off-screen during its
            // begin delay.
            this.SetPosition(0.0f);
        }

        /// <summary>
        /// Returns to rest whichever direction the effect ran.
        /// </summary>
        public override void Reset()
        {
            this.transform.position = this.OriginalPosition;
        }

        protected override bool CustomUpdate(float deltaTime)
        {
            mElapsedTime += deltaTime;

            if (mElapsedTime >= mTargetTime)
            {
                // At the end of the first leg with overshoot, the second leg starts from the
                // overshoot point and lasts mShakeTime, so with the defaults the whole run takes
                // about 0.75 + 0.1125 s. This frame leaves the object where the last lerp put it.
                if (this.Firula)
                {
                    this.Firula = false;

                    mElapsedTime = 0.0f;
                    mTargetTime = mShakeTime;

                    mInitialPosition = this.mFirulaPosition;

                    return false;
                }

                // Snaps exactly to the endpoint; without overshoot the run ends after
                // _timeToExecute.
                this.SetPosition(1.0f);                                    

                return true;
            }

            float normalizedElapsedTime = mElapsedTime / mTargetTime;

            if (mSkippedFrames < SKIP_FRAME_COUNT)
            {
                ++mSkippedFrames;
            }
            else
            {
                this.SetPosition(normalizedElapsedTime);

                mSkippedFrames = 0;
            }

            return false;
        }

        /// <summary>
        /// Firula picks the target: the overshoot point during the first leg, the final position
        /// otherwise.
        /// </summary>
        private void SetPosition(float normalizedElapsedTime)
        {
            if (this.Firula)
            {
                this.transform.position = Vector3.Lerp(mInitialPosition, mFirulaPosition, normalizedElapsedTime);            
            }
            else
            {
                this.transform.position = Vector3.Lerp(mInitialPosition, mFinalPosition, normalizedElapsedTime);
            }
        }
    }
}
