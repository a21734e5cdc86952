/*
 * Runs a floor switch that turns on when a collider enters its trigger, and shows an on or off
 * sprite on a renderer found under its parent. The colliders on top are kept in a set that Update
 * prunes every frame by comparing bounds on X and Z only. A VolatilePress switch turns off once
 * that set empties, a TimedPress switch schedules its own turn-off after _timedPressTime seconds,
 * and a FixedPress switch stays on. The timed schedule follows the PausableBehaviour's pause state
 * and is stopped in OnDestroy.
 */
using peldador.Utils;
using peldador.Utils.Pause;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.Objects
{
    [RequireComponent(typeof(PausableBehaviour))]
    [RequireComponent(typeof(Warner))]
    public class Switch : MonoBehaviour
    {
        public enum eSwitchActivationTargets
        {
            None,
            Gate,
            Trap,
            MovingPlatform
        }

        private const string ON_SWITCH_STATE_CHANGED_METHOD_NAME = "OnSwitchStateChanged";

        [SerializeField]
        private Sprite _trapSpriteOff;

        [SerializeField]
        private Sprite _trapSpriteOn;

        [SerializeField]
        private Sprite _gateSpriteOff;

        [SerializeField]
        private Sprite _gateSpriteOn;

        [SerializeField]
        private eSwitchTypes _switchType;

        [SerializeField]
        private float _timedPressTime = 5.0f;

        private SpriteRenderer mSpriteRenderer;
        private SchedulePayload mTimedSwitchSchedule;

        private HashSet<Collider> mCollidersOnTop = new HashSet<Collider>();
        private BoxCollider mCollider;
        private Sprite mOnSprite;
        private Sprite mOffSprite;

        private bool mInitialized;

        private bool IsActivated
        {
            get
            {
                return _mIsActivated;
            }
            // Every assignment updates the sprite, tells the Warner and plays a down or up sound,
            // even when the value is unchanged.
            set
            {
                _mIsActivated = value;
                mSpriteRenderer.sprite = value ? mOnSprite : mOffSprite;

                GetComponent<Warner>().OnClearStateChanged(value);

                if (_switchType == eSwitchTypes.TimedPress && value)
                {
                    // The scheduled callback sets IsActivated back to false, which runs this
                    // setter again with the off sprite and the up sound.
                    mTimedSwitchSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => IsActivated = false, 1, _timedPressTime);
                }

                if (value)
                {
                    SoundManager.PlayButtonDown(this.transform.position);
                }
                else
                {
                    SoundManager.PlayButtonUp(this.transform.position);
                }            
            }
        }

        private bool _mIsActivated;

        private void Awake()
        {
            TryInitialize();
        }

        /// <summary>
        /// Whichever of Awake or SetActivationTarget runs first does the setup. The flag keeps the
        /// pause handler from being subscribed twice.
        /// </summary>
        private void TryInitialize()
        {
            if (!mInitialized)
            {
                // The renderer is searched from the parent downward, so it may sit on a sibling
                // rather than on this object.
                mSpriteRenderer = transform.parent.GetComponentInChildren<SpriteRenderer>();
                mCollider = GetComponent<BoxCollider>();
                var pausableBehaviour = GetComponent<PausableBehaviour>();
                pausableBehaviour.PauseStateChanged += new PausableBehaviour.PauseStateHandler(OnPauseStateChanged);
                mInitialized = true;
            }
        }

        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mTimedSwitchSchedule != null)
            {
                mTimedSwitchSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // Only the first arrival turns the switch on. Later colliders are just added to the
            // set, which ignores duplicates.
            if (!IsActivated && mCollidersOnTop.Count == 0)
            {
                IsActivated = true;
            }

            mCollidersOnTop.Add(other);
        }

        private void Update()
        {
            if (mCollidersOnTop.Count > 0)
            {
                var bounds = mCollider.bounds;
                var toRemove = new List<Collider>();

                foreach (var current in mCollidersOnTop)
                {
                    // Destroyed colliders compare equal to null and are dropped. Height is
                    // ignored, so an object hovering above the pad still counts as on top.
                    if (current == null || !bounds.IntersectsXAndZOnly(current.bounds))
                    {
                        toRemove.Add(current);
                    }
                }

                // Removal happens after the loop because changing a HashSet while enumerating it
                // throws.
                foreach (var obj in toRemove)
                {
                    mCollidersOnTop.Remove(obj);
                }

                if (_switchType == eSwitchTypes.VolatilePress && mCollidersOnTop.Count == 0)
                {
                    IsActivated = false;
                }
            }
        }

        public void SetActivationTarget(Switch.eSwitchActivationTargets target)
        {
            TryInitialize();

            SetOnOffSprites(target);
        }

        private void SetOnOffSprites(Switch.eSwitchActivationTargets target)
        {
            // Sprites are picked only on the first call. A later call with another target keeps
            // the first pair but still refreshes the shown sprite. None, Gate and MovingPlatform
            // all use the gate sprites; only Trap uses the trap sprites.
            if (mOnSprite == null || mOffSprite == null)
            {
                switch (target)
                {
                    case eSwitchActivationTargets.None:
                        mOnSprite = _gateSpriteOn;
                        mOffSprite = _gateSpriteOff;

                        break;

                    case eSwitchActivationTargets.Gate:
                        mOnSprite = _gateSpriteOn;
                        mOffSprite = _gateSpriteOff;

                        break;

                    case eSwitchActivationTargets.MovingPlatform:
                        mOnSprite = _gateSpriteOn;
                        mOffSprite = _gateSpriteOff;

                        break;

                    case eSwitchActivationTargets.Trap:
                        mOnSprite = _trapSpriteOn;
                        mOffSprite = _trapSpriteOff;

                        break;
                }
            }

            mSpriteRenderer.sprite = IsActivated ? mOnSprite : mOffSprite;
        }

        void OnDestroy()
        {
            if (mTimedSwitchSchedule != null)
            {
                // Stopping the pending schedule keeps its callback from setting IsActivated on a
                // destroyed switch.
                mTimedSwitchSchedule.Stop();
            }
        }

        private enum eSwitchTypes
        {
            FixedPress,
            VolatilePress,
            TimedPress
        }
    }
}
