/*
 * Draws a dotted link between two level icons on the level-select map and reveals it dot by dot.
 * Prepare activates the dots at zero scale. Animate schedules one dot per interval; each dot grows
 * with a pop-scale animation, plays its sound and moves the focus, and the caller's hang-up action
 * is called when the last dot starts. GetTransforms yields the origin icon, the dots and the
 * destination icon in order as waypoints. Pause and destroy are passed on to the scale animations
 * and delayed schedules still tracked.
 */
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.Pause;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
    [RequireComponent(typeof(PausableBehaviour))]
    public class Path : MonoBehaviour, IAnimatableElement
    {

        #region Constants
        /// <summary>
        /// The pattern puts the origin index first and then the destination index, e.g. "2_3".
        /// </summary>
        private const string NAME_FORMAT = "{0}_{1}";
        /// <summary>
        /// The scale goes from zero to 1.2 at 0.3s and settles at 1 at 0.4s, and z stays 1
        /// throughout.
        /// </summary>
        private static readonly TimeAndVector3[] ANIMATION_TIME_AND_SCALES = new[]
        {
            new TimeAndVector3(0.0f, new Vector3(0.0f, 0.0f, 1.0f)),
            new TimeAndVector3(0.3f, new Vector3(1.2f, 1.2f, 1.0f)),
            new TimeAndVector3(0.4f, new Vector3(1.0f, 1.0f, 1.0f))
        };
        #endregion

        #region Serialized variables
        [SerializeField]
        private int _originLevelIndex;
        [SerializeField]
        private int _destinationLevelIndex;
        #endregion

        /// <summary>
        /// Filled once in Awake, including inactive children, so dots hidden by SetActivated(false)
        /// are still found.
        /// </summary>
        private PathDot[] mDots;
        /// <summary>
        /// Scale animations that are still running; each one removes itself when it ends.
        /// </summary>
        private List<GameobjectAbsoluteScaleAnimation> mScaleAnimations = new List<GameobjectAbsoluteScaleAnimation>();
        /// <summary>
        /// Delayed dot schedules, which are paused, resumed and stopped together with the path.
        /// </summary>
        private List<SchedulePayload> mScaleAnimationDelays = new List<SchedulePayload>();

        private Transform mOriginTransform;
        private Transform mDestinationTransform;

        private Action mHangUpAction;

        #region IAnimatableElement
        public event Action<Transform> FocusChanged;
        #endregion

        #region Properties
        public int OriginLevelIndex
        {
            get
            {
                return this._originLevelIndex;
            }
        }
        public int DestinationLevelIndex
        {
            get
            {
                return this._destinationLevelIndex;
            }
        }

        #region IAnimatableElement
        public bool Visible
        {
            get
            {
                return this.gameObject.activeSelf;
            }
            set
            {
                this.gameObject.SetActive(value);
            }
        }
        public Transform StartFocusTransform
        {
            get
            {
                return this.mDots.First().transform;
            }
        }
        #endregion
        #endregion

        #region Unity methods
        private void Awake()
        {
            var pausableBehaviour = this.GetComponent<PausableBehaviour>();
            pausableBehaviour.PauseStateChanged += this.OnPauseStateChanged;
            this.mDots = this.GetComponentsInChildren<PathDot>(true);
        }
        /// <summary>
        /// On pause, every tracked scale animation is paused and every tracked schedule is flagged
        /// paused; on resume, both are released.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            this.mScaleAnimations.ForEach((animation) =>
            {
                if (pausableBehaviour.IsPaused)
                {
                    CodeAnimationManager.Instance.PauseAnimation(animation);
                }
                else
                {
                    CodeAnimationManager.Instance.ResumeAnimation(animation);
                }
            });
            this.mScaleAnimationDelays.ForEach((schedulePayload) =>
            {
                schedulePayload.Paused = pausableBehaviour.IsPaused;
            });
        }
        /// <summary>
        /// Runs in the editor whenever values change, so the object name always matches the two
        /// indices.
        /// </summary>
        private void OnValidate()
        {
            this.name = string.Format(Path.NAME_FORMAT, this._originLevelIndex, this._destinationLevelIndex);
        }
        /// <summary>
        /// Stops the scale animations and schedules still tracked, so none of them act on a
        /// destroyed path.
        /// </summary>
        private void OnDestroy()
        {
            this.mScaleAnimations.ForEach((animation) =>
            {
                CodeAnimationManager.Instance.StopAndRemoveAnimation(animation);
            });
            this.mScaleAnimationDelays.ForEach((schedulePayload) =>
            {
                schedulePayload.Stop();
            });
        }
        #endregion

        #region Event handlers
        private void OnDotScaleAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
        {
            var animation = (GameobjectAbsoluteScaleAnimation)e.Animation;
            // Dropping finished animations keeps pause and destroy away from animations the
            // manager has already ended.
            this.mScaleAnimations.Remove(animation);
        }
        #endregion

        #region IAnimatableElement
        /// <summary>
        /// Resolves both level indices to their icons' transforms; until this runs, GetTransforms
        /// yields null for the two ends.
        /// </summary>
        public void Initialize(LevelShortcutDatabase database)
        {
            this.mOriginTransform = database[this._originLevelIndex].transform;
            this.mDestinationTransform = database[this._destinationLevelIndex].transform;
        }
        public void SetActivated(bool activated)
        {
            foreach (var dot in this.mDots)
            {
                dot.gameObject.SetActive(activated);
            }
        }
        /// <summary>
        /// Yields the origin, then every dot in Awake order, then the destination.
        /// </summary>
        public IEnumerable<Transform> GetTransforms()
        {
            yield return this.mOriginTransform;
            foreach (var dot in this.mDots)
            {
                yield return dot.transform;
            }
            yield return this.mDestinationTransform;
        }
        /// <summary>
        /// The dots become active but at zero scale, so they are in place yet invisible until
        /// Animate grows them.
        /// </summary>
        public void Prepare()
        {
            this.SetActivated(true);
            this.mDots.ForEach((dot) =>
            {
                dot.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
            });
        }
        /// <summary>
        /// Dot i runs after i × interval: with 4 dots and 0.1s the dots run at 0, 0.1, 0.2 and
        /// 0.3s. The hang-up action fires at 0.3s, as the last dot starts growing rather than when
        /// its animation ends. With no dots nothing is scheduled and the hang-up action is never
        /// called. isLast is not used here.
        /// </summary>
        public bool Animate(Action hangUpAction, float intervalBetweenElements, bool isLast)
        {
            this.mHangUpAction = hangUpAction;
            var setupDelayTime = 0.0f;
            var numberOfDots = this.mDots.Length;
            foreach (var dot in this.mDots)
            {
                var schedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
                {
                    //Create animation
                    var animation = new GameobjectAbsoluteScaleAnimation(Path.ANIMATION_TIME_AND_SCALES.GetTimes(), Path.ANIMATION_TIME_AND_SCALES.GetValues(), dot.transform.localScale);
                    // Lets the animation remove itself from mScaleAnimations when it ends.
                    animation.AnimationEnded += this.OnDotScaleAnimationEnded;
                    this.mScaleAnimations.Add(animation);
                    //Activate animation
                    CodeAnimationManager.Instance.ActivateAnimation(animation, new object[] { dot.gameObject }, false, 1.0f);
                    //Call scaling callback
                    dot.OnScalingAnimationBegan();
                    //Set focus
                    this.FocusChanged(dot.transform);
                    //Hang up if needed
                    if (this.mDots.Last().Equals(dot))
                    {
                        // Only the last dot's action reaches this point, so the caller is released
                        // once per Animate call.
                        this.mHangUpAction();
                    }
                }, 1, setupDelayTime);
                // Only positive delays are tracked; the first dot, scheduled with zero delay, is
                // not added.
                if (setupDelayTime > 0.0f)
                {
                    this.mScaleAnimationDelays.Add(schedulePayload);
                }
                //Increment by one interval for next dot apparition
                setupDelayTime += intervalBetweenElements;
            }
            return true;
        }
        #endregion
    }
}
