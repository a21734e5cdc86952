/*
 * Runs a two-position lever that flips between a yellow and a red setting when an object on layer
 * 10, 12 or 13 touches it or any of its child colliders. A touch while resting at Yellow or Red
 * starts a 0.15 second rotation of the lever object, then a 0.15 second pause, and only after that
 * do CurrentColor and the sprite change. Update advances the in-between states by adding up frame
 * time. SwitchState accepts only the next step of that cycle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using peldador.Utils;
using System.Xml.Serialization;

namespace peldador.Cydevex.Objects
{
    public class RedYellowSwitch : MonoBehaviour
    {
        public enum eColoredGateColors
        {
            Yellow,
            Red
        }

        /// <summary>
        /// Only Yellow and Red are resting states that react to a touch. Update advances the four
        /// Going and Waiting states by time. Uninitialized matches no transition in SwitchState.
        /// </summary>
        public enum eColoredLeverStates
        {
            Uninitialized,
            Yellow,
            GoingToYellow,
            WaitingPostGoingToYellowGap,
            Red,
            GoingToRed,
            WaitingPostGoingToRedGap
        }

        private const float YELLOW_ANGLE = 60.0f;
        private const float RED_ANGLE = -60.0f;
        private const float ACTIVATING_TIME = 0.15f;
        private const float POST_ACTIVATION_GAP_TIME = 0.15f;

        public static readonly Dictionary<eColoredGateColors, bool> GATE_COLOR_TO_BOOL_CONVERSION = new Dictionary<eColoredGateColors, bool>
        {
            {eColoredGateColors.Yellow, true},
            {eColoredGateColors.Red, false}
        };

        public class StateChangedEventArgs : System.EventArgs
        {
            public StateChangedEventArgs(eColoredLeverStates newState)
            {
                NewState = newState;
            }

            public eColoredLeverStates NewState
            {
                get;
                private set;
            }
        }

        private eColoredLeverStates mCurrentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                _currentState = value;
            }
        }

        public eColoredGateColors CurrentColor
        {
            get
            {
                return _currentColor;
            }

            private set
            {
                _currentColor = value;
            }
        }

        [SerializeField]
        private Sprite YellowLeverSprite;
        [SerializeField]
        private Sprite RedLeverSprite;

        [SerializeField]
        private GameObject _rotatableLever;

        /// <summary>
        /// Seconds spent so far in the current timed step. It is reset to zero whenever SwitchState
        /// enters a Going or Waiting state.
        /// </summary>
        private float mElapsed;
        private float mCurrentTargetTime;
        /// <summary>
        /// Total degrees of the current turn, which Update spreads evenly over mCurrentTargetTime.
        /// </summary>
        private float mCurrentAngleDisplacement;

        private bool mAlreadyWarnedEndingTimerSeconds = false;

        private SpriteRenderer mSpriteRenderer;

        /// <summary>
        /// The lever starts resting at Yellow. _currentColor also starts as Yellow, the enum's
        /// first value, so state and color agree before the first touch.
        /// </summary>
        private eColoredLeverStates _currentState = eColoredLeverStates.Yellow;
        private eColoredGateColors _currentColor;

        public event System.EventHandler<StateChangedEventArgs> StateChanged;

        private void Awake()
        {
            // The true argument includes inactive children, so contacts on every child collider
            // reach the same handlers.
            GetComponentsInChildren<ColliderBroadcaster>(true).ForEach(delegate(ColliderBroadcaster broadcaster)
            {
                broadcaster.CollisionEnter += new ColliderBroadcaster.OnCollisionEnterHandler(OnCollisionEnter);
                broadcaster.TriggerEnter += new ColliderBroadcaster.OnTriggerEnterHandler(OnTriggerEnter);
            });

            mSpriteRenderer = _rotatableLever.GetComponentInChildren<SpriteRenderer>();
        }

        private void Update()
        {
            switch (mCurrentState)
            {
                case eColoredLeverStates.GoingToRed:
                    // Turns by a constant rate each frame. For a -120 degree turn over 0.15 s that
                    // is -800 degrees per second, about -13.3 degrees in a 1/60 s frame.
                    _rotatableLever.transform.Rotate(0.0f, 0.0f, mCurrentAngleDisplacement / mCurrentTargetTime * Time.deltaTime);
                    mElapsed += Time.deltaTime;

                    if (mElapsed.Compare(mCurrentTargetTime) >= 0)
                    {
                        // The last frame usually overshoots or undershoots the target, so the
                        // rotation is set to exactly RED_ANGLE before the pause starts.
                        _rotatableLever.transform.rotation = Quaternion.Euler(0f, 0f, RED_ANGLE);
                        SwitchState(eColoredLeverStates.WaitingPostGoingToRedGap);
                    }

                    break;

                case eColoredLeverStates.WaitingPostGoingToRedGap:
                    // The lever does not move here; the color stays unchanged until this pause has
                    // run out.
                    mElapsed += Time.deltaTime;

                    if (mElapsed.Compare(mCurrentTargetTime) >= 0)
                    {
                        SwitchState(eColoredLeverStates.Red);
                    }

                    break;

                case eColoredLeverStates.GoingToYellow:
                    _rotatableLever.transform.Rotate(0.0f, 0.0f, mCurrentAngleDisplacement / mCurrentTargetTime * Time.deltaTime);
                    mElapsed += Time.deltaTime;

                    if (mElapsed.Compare(mCurrentTargetTime) >= 0)
                    {
                        _rotatableLever.transform.rotation = Quaternion.Euler(0f, 0f, YELLOW_ANGLE);
                        SwitchState(eColoredLeverStates.WaitingPostGoingToYellowGap);
                    }

                    break;

                case eColoredLeverStates.WaitingPostGoingToYellowGap:
                    mElapsed += Time.deltaTime;

                    if (mElapsed.Compare(mCurrentTargetTime) >= 0)
                    {
                        SwitchState(eColoredLeverStates.Yellow);
                    }
                    break;
            }
        }

        /// <summary>
        /// Changes state only for six exact pairs of current and requested state. Any other pair
        /// leaves state, timers and sprite as they are. Passing false for callStateChangedCallback
        /// suppresses the event.
        /// </summary>
        public void SwitchState(eColoredLeverStates newState, bool callStateChangedCallback = true)
        {
            if (mCurrentState == eColoredLeverStates.Yellow && newState == eColoredLeverStates.GoingToRed)
            {
                mCurrentState = newState;
                mCurrentTargetTime = ACTIVATING_TIME;
                // -60 minus 60 gives -120 degrees, the full sweep from the yellow to the red
                // angle.
                mCurrentAngleDisplacement = RED_ANGLE - YELLOW_ANGLE;
                mElapsed = 0f;
            }
            else if (mCurrentState == eColoredLeverStates.GoingToRed && newState == eColoredLeverStates.WaitingPostGoingToRedGap)
            {
                mCurrentState = newState;
                mCurrentTargetTime = POST_ACTIVATION_GAP_TIME;
                mElapsed = 0f;
            }
            else if (mCurrentState == eColoredLeverStates.WaitingPostGoingToRedGap && newState == eColoredLeverStates.Red)
            {
                mCurrentState = newState;
                // Color and sprite switch only on arrival at the resting state, not when the turn
                // begins.
                CurrentColor = eColoredGateColors.Red;
                mSpriteRenderer.sprite = RedLeverSprite;
            }
            else if (mCurrentState == eColoredLeverStates.Red && newState == eColoredLeverStates.GoingToYellow)
            {
                mCurrentState = newState;
                mCurrentTargetTime = ACTIVATING_TIME;
                // 60 minus -60 gives +120 degrees, the reverse sweep.
                mCurrentAngleDisplacement = YELLOW_ANGLE - RED_ANGLE;
                mElapsed = 0f;
            }
            else if (mCurrentState == eColoredLeverStates.GoingToYellow && newState == eColoredLeverStates.WaitingPostGoingToYellowGap)
            {
                mCurrentState = newState;
                mCurrentTargetTime = POST_ACTIVATION_GAP_TIME;
                mElapsed = 0f;
            }
            else if (mCurrentState == eColoredLeverStates.WaitingPostGoingToYellowGap && newState == eColoredLeverStates.Yellow)
            {
                mCurrentState = newState;
                CurrentColor = eColoredGateColors.Yellow;
                mSpriteRenderer.sprite = YellowLeverSprite;
            }

            // The event carries the requested state and is raised whether or not one of the
            // branches above matched.
            if (callStateChangedCallback)
            {
                StateChanged(this, new StateChangedEventArgs(newState));
            }
        }

        void OnTriggerEnter(Collider collider)
        {
            OnCollisionOrTrigger(collider.gameObject.layer, IsHookAndIsGoing(collider.gameObject));
        }

        void OnCollisionEnter(Collision collision)
        {
            OnCollisionOrTrigger(collision.gameObject.layer, IsHookAndIsGoing(collision.gameObject));
        }

        /// <summary>
        /// Walks up from the touched object through its parents until one has a Weapons.Hook.
        /// Returns true only if such a hook exists and its CurrentMode is HookMode.Going, and false
        /// when no ancestor has one.
        /// </summary>
        private bool IsHookAndIsGoing(GameObject hookCollisionGameobj)
        {
            var hook_collisionTransform = hookCollisionGameobj.transform;

            Weapons.Hook hook = null;

            if (hook_collisionTransform != null)
            {
                hook = hook_collisionTransform.gameObject.GetComponent<Weapons.Hook>();
            }

            while (hook == null && hook_collisionTransform != null)
            {
                hook_collisionTransform = hook_collisionTransform.parent;
                if (hook_collisionTransform != null)
                {
                    hook = hook_collisionTransform.gameObject.GetComponent<Weapons.Hook>();
                }
            }

            if (hook != null)
            {
                return hook.CurrentMode == HookMode.Going;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Responds only to layers 10, 13 and 12. Contacts during the Going and Waiting states are
        /// ignored, so a lever already in motion cannot be flipped again.
        /// </summary>
        private void OnCollisionOrTrigger(int otherLayer, bool hookGoing)
        {
            if (otherLayer == 10 ||
                otherLayer == 13 ||
                otherLayer == 12)
            {
                if (mCurrentState == eColoredLeverStates.Yellow)
                {
                    // The press sound plays only when a flip actually starts.
                    SwitchState(eColoredLeverStates.GoingToRed);
                    SoundManager.PlayColoredSwitchPressed(this.transform.position);
                }
                else if (mCurrentState == eColoredLeverStates.Red)
                {
                    SwitchState(eColoredLeverStates.GoingToYellow);
                    SoundManager.PlayColoredSwitchPressed(this.transform.position);
                }
            }
        }
    }
}
