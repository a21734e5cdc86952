/*
 * Positions an object's local x and y against the edges or centre of a camera's orthographic
 * drawing area, in the editor as well as at runtime. Commit first resolves the camera. For each
 * anchored axis it then takes an external anchor point on the camera area, shifts it so the chosen
 * side of the object sits on that point, and adds an offset. Axes set to Free keep their current
 * local value, and z is always kept. Awake and OnValidate both call Commit, so inspector edits
 * reposition the object at once.
 */
using UnityEngine;

namespace peldador.Utils
{
    [ExecuteInEditMode]
    public class AnchoredPositioningBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Explicit camera; when left empty, RefreshCamera searches for one.
        /// </summary>
        public Camera Camera;

        public ExternalXAnchor ReferenceAnchorForX;
        public ExternalYAnchor ReferenceAnchorForY;
        public InternalXAnchor InternalAnchorForX = InternalXAnchor.Center;
        public InternalYAnchor InternalAnchorForY = InternalYAnchor.Middle;
        public Vector2 Offset;

        /// <summary>
        /// Camera resolved by the last RefreshCamera and read by GetNewPosition.
        /// </summary>
        private Camera mCamera;
        private Camera CurrentCamera
        {
            get
            {
                return this.mCamera;
            }
        }

        /// <summary>
        /// Takes the assigned Camera first, otherwise the nearest Camera component on this object
        /// or any ancestor, otherwise Camera.main.
        /// </summary>
        public void RefreshCamera()
        {
            if (this.Camera != null)
            {
                this.mCamera = this.Camera;
            }
            else
            {
                for (Transform parentTransform = this.transform; parentTransform != null; parentTransform = parentTransform.parent)
                {
                    Camera parentCamera = parentTransform.GetComponent<Camera>();
                    if (parentCamera != null)
                    {
                        this.mCamera = parentCamera;
                        return;
                    }
                }
                this.mCamera = Camera.main;
            }
        }

        void Awake()
        {
            this.Commit();
        }

        private void OnValidate()
        {
            this.Commit();
        }

        public void Commit()
        {
            this.RefreshCamera();
            Vector2 newPosition = this.GetNewPosition();
            // The result is written as local position, so the anchor points are measured from the
            // parent's origin.
            this.transform.localPosition = new Vector3(newPosition.x, newPosition.y, this.transform.localPosition.z);
        }

        /// <summary>
        /// Example: a camera width of 10 with external Right gives 5. An object 2 wide with
        /// internal Right moves to 4, and an offset of -0.5 ends at 3.5.
        /// </summary>
        private Vector2 GetNewPosition()
        {
            Vector3 cameraSize = this.CurrentCamera.GetOrtographicDrawingSize();
            float xPos = this.transform.localPosition.x;
            float yPos = this.transform.localPosition.y;
            Vector3 objectSize = this.gameObject.GetSize(true, true);
            // Free leaves the axis at its current local value.
            if (this.ReferenceAnchorForX != ExternalXAnchor.Free)
            {
                xPos = this.GetPositionForCoordinateForX(cameraSize.x, this.ReferenceAnchorForX);
                this.CompensateInternalAnchorForX(ref xPos, objectSize.x, this.InternalAnchorForX);
                this.CompensateOffset(Coordinate2D.X, ref xPos, this.Offset.x);
            }
            if (this.ReferenceAnchorForY != ExternalYAnchor.Free)
            {
                yPos = this.GetPositionForCoordinateForY(cameraSize.y, this.ReferenceAnchorForY);
                this.CompensateInternalAnchorForY(ref yPos, objectSize.y, this.InternalAnchorForY);
                this.CompensateOffset(Coordinate2D.Y, ref yPos, this.Offset.y);
            }
            return new Vector2(xPos, yPos);
        }

        /// <summary>
        /// Shifts the object's centre so its left or right edge lands on the anchor; Center needs
        /// no change. The value is updated through ref, and the return value repeats it.
        /// </summary>
        protected virtual float CompensateInternalAnchorForX(ref float currentObjectCoordinate, float objectDimension, InternalXAnchor internalAnchor)
        {
            switch (internalAnchor)
            {
                case InternalXAnchor.Left:
                    currentObjectCoordinate += objectDimension / 2;
                    break;
                case InternalXAnchor.Right:
                    currentObjectCoordinate -= objectDimension / 2;
                    break;
            }
            return currentObjectCoordinate;
        }

        /// <summary>
        /// Y grows upward here. Top moves the centre down by half the height so the top edge meets
        /// the anchor, and Bottom moves it up.
        /// </summary>
        protected virtual float CompensateInternalAnchorForY(ref float currentObjectCoordinate, float objectDimension, InternalYAnchor internalAnchor)
        {
            switch (internalAnchor)
            {
                case InternalYAnchor.Top:
                    currentObjectCoordinate -= objectDimension / 2;
                    break;
                case InternalYAnchor.Bottom:
                    currentObjectCoordinate += objectDimension / 2;
                    break;
            }
            return currentObjectCoordinate;
        }

        /// <summary>
        /// Left and Right map to minus and plus half the camera width. Any other anchor value gives
        /// 0, the centre.
        /// </summary>
        protected virtual float GetPositionForCoordinateForX(float cameraSize, ExternalXAnchor anchorType)
        {
            float result = 0;
            switch (anchorType)
            {
                case ExternalXAnchor.Left:
                    result = (-cameraSize / 2);
                    break;
                case ExternalXAnchor.Right:
                    result = (cameraSize / 2);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Bottom and Top map to minus and plus half the camera height. Any other value gives 0.
        /// </summary>
        protected virtual float GetPositionForCoordinateForY(float cameraSize, ExternalYAnchor anchorType)
        {
            float result = 0;
            switch (anchorType)
            {
                case ExternalYAnchor.Bottom:
                    result = (-cameraSize / 2);
                    break;
                case ExternalYAnchor.Top:
                    result = (cameraSize / 2);
                    break;
            }
            return result;
        }

        /// <summary>
        /// The base adds the offset unchanged on either axis. Overrides receive the axis so they
        /// can treat X and Y differently.
        /// </summary>
        protected virtual void CompensateOffset(Coordinate2D coordinate, ref float position, float offset)
        {
            position += offset;
        }
    }
}
