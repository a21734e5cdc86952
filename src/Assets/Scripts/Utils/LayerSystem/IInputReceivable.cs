using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public abstract class IInputReceivable : MonoBehaviour
    {
        private class ButtonAction
        {
            public Action<GameObject> Down;
            public Action<GameObject> Up;
            public bool Enabled = true;
        }

        private Dictionary<string, ButtonAction> mButtonActions = new Dictionary<string, ButtonAction>();
        private Dictionary<int, GameObject> mPressedButtons = new Dictionary<int, GameObject>();

        private void Start()
        {
            this.OnStart();

            if (!LayerManager.Instance.IsRegistered(this))
            {
                LayerManager.Instance.RegisterInputReceivableOnTop(this, false, false);
            }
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

        public virtual bool OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            GameObject pressedButton;
            mPressedButtons.TryGetValue(fingerId, out pressedButton);

            if (touchPhase == InputManager.TouchPhases.Began)
            {
                GameObject button = this.GetButtonAt(screenPosition);

                if (button == null)
                {
                    return false;
                }

                mPressedButtons[fingerId] = button;
                SetTouchEffects(button, true);
                InvokeButtonAction(button.name, touchPhase, button);

                return true;
            }

            if (pressedButton == null)
            {
                return false;
            }

            if (touchPhase == InputManager.TouchPhases.Ended || touchPhase == InputManager.TouchPhases.Canceled)
            {
                mPressedButtons.Remove(fingerId);
                SetTouchEffects(pressedButton, false);

                if (touchPhase == InputManager.TouchPhases.Ended && this.GetButtonAt(screenPosition) == pressedButton)
                {
                    InvokeButtonAction(pressedButton.name, touchPhase, pressedButton);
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
            mButtonActions[componentName].Enabled = enabled;
        }

        public bool GetInputStateOnComponent(string componentName)
        {
            return mButtonActions.ContainsKey(componentName) && mButtonActions[componentName].Enabled;
        }

        public void InvokeButtonAction(string componentName, InputManager.TouchPhases touchPhase, GameObject component)
        {
            ButtonAction buttonAction = mButtonActions[componentName];

            if (touchPhase == InputManager.TouchPhases.Began)
            {
                buttonAction.Down(component);
            }
            else if (touchPhase == InputManager.TouchPhases.Ended)
            {
                buttonAction.Up(component);
            }
        }

        private GameObject GetButtonAt(Vector3 screenPosition)
        {
            Camera camera = this.GetComponent<Camera>() ?? Camera.main;

            foreach (RaycastHit hit in Physics.RaycastAll(camera.ScreenPointToRay(screenPosition)))
            {
                for (Transform hitTransform = hit.collider.transform; hitTransform != null && hitTransform.IsChildOf(this.transform); hitTransform = hitTransform.parent)
                {
                    if (GetInputStateOnComponent(hitTransform.name))
                    {
                        return hitTransform.gameObject;
                    }
                }
            }

            return null;
        }

        private static void SetTouchEffects(GameObject button, bool began)
        {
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
