/*
 * Turns touches into button presses and scroll gestures for the children of this object.
 * Subclasses register down and up callbacks under a child object's name. OnTouch raycasts on Began
 * and remembers, for each finger id, the button and scrolling area it hit. Later phases of that
 * finger move, release or cancel them. The up callback runs only when the finger lifts over the
 * same button and no scroll drag took the press away. Start registers the object with LayerManager
 * unless it is already registered, then runs the OnStart hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public abstract class IInputReceivable : MonoBehaviour
    {
        /// <summary>
        /// Callbacks for one registered name; new entries start enabled.
        /// </summary>
        private class ButtonAction
        {
            public Action<GameObject> Down;
            public Action<GameObject> Up;
            public bool Enabled = true;
        }

        /// <summary>
        /// Keyed by the child object's name, not by the object, so children sharing a name share
        /// one entry.
        /// </summary>
        private Dictionary<string, ButtonAction> mButtonActions = new Dictionary<string, ButtonAction>();
        /// <summary>
        /// The button each finger pressed on Began. It is removed on release or when a scroll drag
        /// takes over.
        /// </summary>
        private Dictionary<int, GameObject> mPressedButtons = new Dictionary<int, GameObject>();
        /// <summary>
        /// The scrolling area each finger began on. It is removed on Ended or Canceled.
        /// </summary>
        private Dictionary<int, BaseScrollingArea> mScrollingAreas = new Dictionary<int, BaseScrollingArea>();

        private void Start()
        {
            if (!LayerManager.Instance.IsRegistered(this))
            {
                LayerManager.Instance.RegisterInputReceivableOnTop(this, false, false);
            }

            this.OnStart();
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnDataPackReceived(object dataPack)
        {
        }

        public virtual void OnLayerEffectStarted(bool removing)
        {
        }

        public virtual void OnLayerEffectFinished(bool removing)
        {
        }

        public virtual bool OnEscapeKeyDown()
        {
            return false;
        }

        public virtual bool OnTestGenericInput()
        {
            return false;
        }

        /// <summary>
        /// Returns whether this receiver took the touch. Began reports true if a button or
        /// scrolling area was hit. A later phase reports false only if nothing is tracked for that
        /// finger.
        /// </summary>
        public virtual bool OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            GameObject pressedButton;
            mPressedButtons.TryGetValue(fingerId, out pressedButton);
            BaseScrollingArea scrollingArea;
            mScrollingAreas.TryGetValue(fingerId, out scrollingArea);

            if (touchPhase == InputManager.TouchPhases.Began)
            {
                RaycastHit scrollingAreaHit;
                GameObject button = this.GetButtonAt(screenPosition, out scrollingAreaHit);

                // The scrolling area is told whether a button was hit too.
                if (scrollingAreaHit.collider != null)
                {
                    scrollingArea = scrollingAreaHit.collider.GetComponent<BaseScrollingArea>();
                    mScrollingAreas[fingerId] = scrollingArea;
                    scrollingArea.OnTouchBegan(screenPosition, scrollingAreaHit.point, button != null);
                }

                if (button != null)
                {
                    mPressedButtons[fingerId] = button;
                    SetTouchEffects(button, true);
                    InvokeButtonAction(button.name, touchPhase, button);
                }

                return button != null || scrollingArea != null;
            }

            // This is not a Began phase, and the finger pressed nothing here, so the touch is left
            // to others.
            if (pressedButton == null && scrollingArea == null)
            {
                return false;
            }

            // If the scrolling area's OnTouchMoved returns true, the press is dropped and its
            // touch effect ends. When the finger lifts, there is then no button to release, so no
            // up callback runs.
            if (touchPhase == InputManager.TouchPhases.Moved && scrollingArea != null && scrollingArea.OnTouchMoved(screenPosition) && pressedButton != null)
            {
                mPressedButtons.Remove(fingerId);
                SetTouchEffects(pressedButton, false);
            }

            if (touchPhase == InputManager.TouchPhases.Ended || touchPhase == InputManager.TouchPhases.Canceled)
            {
                if (scrollingArea != null)
                {
                    mScrollingAreas.Remove(fingerId);
                    scrollingArea.OnTouchEnded(screenPosition);
                }

                if (pressedButton != null)
                {
                    mPressedButtons.Remove(fingerId);
                    SetTouchEffects(pressedButton, false);

                    RaycastHit scrollingAreaHit;
                    // Canceled releases silently. Ended fires the up callback only if a fresh
                    // raycast at the lift point finds the same button.
                    if (touchPhase == InputManager.TouchPhases.Ended && this.GetButtonAt(screenPosition, out scrollingAreaHit) == pressedButton)
                    {
                        InvokeButtonAction(pressedButton.name, touchPhase, pressedButton);
                    }
                }
            }

            return true;
        }

        protected void RegisterButtonAction(string componentName, Action<GameObject> down, Action<GameObject> up)
        {
            mButtonActions[componentName] = new ButtonAction { Down = down, Up = up };
        }

        protected void UnregisterButtonAction(string componentName)
        {
            mButtonActions.Remove(componentName);
        }

        protected void SetInputStateOnComponent(string componentName, bool enabled)
        {
            // Throws KeyNotFoundException for a name never registered, since the dictionary
            // indexer is used.
            mButtonActions[componentName].Enabled = enabled;
        }

        public bool GetInputStateOnComponent(string componentName)
        {
            ButtonAction buttonAction;
            // Names with no registration count as enabled.
            return !mButtonActions.TryGetValue(componentName, out buttonAction) || buttonAction.Enabled;
        }

        /// <summary>
        /// Names that are not registered are ignored. Began calls Down and Ended calls Up; other
        /// phases call nothing. The enabled flag is not checked here; GetButtonAt filters it out.
        /// </summary>
        public void InvokeButtonAction(string componentName, InputManager.TouchPhases touchPhase, GameObject component)
        {
            ButtonAction buttonAction;

            if (!mButtonActions.TryGetValue(componentName, out buttonAction))
            {
                return;
            }

            if (touchPhase == InputManager.TouchPhases.Began)
            {
                buttonAction.Down(component);
            }
            else if (touchPhase == InputManager.TouchPhases.Ended)
            {
                buttonAction.Up(component);
            }
        }

        /// <summary>
        /// Uses the camera on this object, falling back to Camera.main. Hits on colliders outside
        /// this object's hierarchy are skipped.
        /// </summary>
        private GameObject GetButtonAt(Vector3 screenPosition, out RaycastHit scrollingAreaHit)
        {
            Camera camera = this.GetComponent<Camera>();
            if (camera == null)
            {
                camera = Camera.main;
            }
            GameObject button = null;
            scrollingAreaHit = default(RaycastHit);

            foreach (RaycastHit hit in Physics.RaycastAll(camera.ScreenPointToRay(screenPosition)))
            {
                if (!hit.collider.transform.IsChildOf(this.transform))
                {
                    continue;
                }

                // Keeps the first hit in the array that carries a BaseScrollingArea; later ones
                // are ignored.
                if (scrollingAreaHit.collider == null && hit.collider.GetComponent<BaseScrollingArea>() != null)
                {
                    scrollingAreaHit = hit;
                }

                // Climbs from the hit collider toward this transform, stopping before it, and
                // takes the first registered and enabled name. For example, an unregistered "Icon"
                // under a registered "PlayButton" yields PlayButton. Once a button is found, later
                // hits cannot replace it.
                for (Transform hitTransform = hit.collider.transform; button == null && hitTransform != this.transform; hitTransform = hitTransform.parent)
                {
                    if (mButtonActions.ContainsKey(hitTransform.name) && GetInputStateOnComponent(hitTransform.name))
                    {
                        button = hitTransform.gameObject;
                    }
                }
            }

            return button;
        }

        private static void SetTouchEffects(GameObject button, bool began)
        {
            // Only an ITouchable on the button object itself is used.
            ITouchable touchable = button.GetComponent<ITouchable>();

            if (touchable != null)
            {
                if (began)
                {
                    touchable.OnTouchBegan();
                }
                else
                {
                    touchable.OnTouchEnded();
                }
            }
        }
    }
}
