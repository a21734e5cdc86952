/*
 * Polls Unity's Input on each Update and raises Touched once per touch. With no touches, the left
 * mouse button acts as finger 0: Began on press, Ended on release, and Moved or Stationary while
 * held, judged against last call's position.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public class InputManager
    {
        public enum TouchPhases
        {
            Began,
            Moved,
            Stationary,
            Ended,
            Canceled
        }

        public delegate void TouchHandler(Vector3 screenPosition, TouchPhases touchPhase, int fingerId);

        public event TouchHandler Touched;

        private Vector3 mLastMousePosition;

        public void Update()
        {
            if (Input.touchCount > 0)
            {
                foreach (Touch touch in Input.touches)
                {
                    // The cast needs TouchPhases to list its phases in the same order as Unity's
                    // TouchPhase.
                    Touched(touch.position, (TouchPhases)touch.phase, touch.fingerId);
                }
            }
            else if (Input.GetMouseButtonDown(Constants.LEFT_MOUSE_BUTTON_INDEX))
            {
                // A press and release in the same frame raise only Began.
                Touched(Input.mousePosition, TouchPhases.Began, 0);
            }
            else if (Input.GetMouseButtonUp(Constants.LEFT_MOUSE_BUTTON_INDEX))
            {
                Touched(Input.mousePosition, TouchPhases.Ended, 0);
            }
            else if (Input.GetMouseButton(Constants.LEFT_MOUSE_BUTTON_INDEX))
            {
                Touched(Input.mousePosition, Input.mousePosition != mLastMousePosition ? TouchPhases.Moved : TouchPhases.Stationary, 0);
            }

            mLastMousePosition = Input.mousePosition;
        }
    }
}
