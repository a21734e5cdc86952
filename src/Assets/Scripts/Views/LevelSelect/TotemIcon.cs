/*
 * Shows a level's totem on the map, either idle or broken. Animate plays the breaking animation
 * and sound and keeps the caller's hang-up action. When the animation's end event arrives through
 * TotemIconAnimationBridge, the action is called once, then cleared, and the icon switches to the
 * static broken pose through Beaten.
 */
using peldador;
using peldador.Cydevex;
using peldador.Utils;
using peldador.Utils.Pause;
using System;
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
    public class TotemIcon : MonoBehaviour, IAnimatableElement
    {
        #region Constants
        private const string IDLE_ANIMATION = "Idle";
        private const string BROKEN_ANIMATION = "Broken";
        private const string BROKEN_STATIC_ANIMATION = "BrokenStatic";
        #endregion

        #region Serialized variables
        [SerializeField]
        private int _levelIndex;
        #endregion

        private Animator mAnimator;

        private Action mHangUpAction;

        private bool _mIsBeaten;

        #region IAnimatableElement
        public event Action<Transform> FocusChanged;
        #endregion

        #region Properties
        public int LevelIndex
        {
            get
            {
                return this._levelIndex;
            }
        }
        #region IAnimatableElement
        public Transform StartFocusTransform
        {
            get
            {
                return this.transform;
            }
        }
        #endregion
        /// <summary>
        /// Setting this restarts the matching animation from its first frame on layer 0, so it
        /// needs Awake to have found the Animator first.
        /// </summary>
        public bool Beaten
        {
            get
            {
                return this._mIsBeaten;
            }
            set
            {
                this._mIsBeaten = value;
                this.mAnimator.Play(value ? TotemIcon.BROKEN_STATIC_ANIMATION : TotemIcon.IDLE_ANIMATION, 0, 0.0f);
            }
        }
        #endregion

        #region Unity methods
        private void Awake()
        {
            this.mAnimator = this.GetComponentInChildren<Animator>();
        }
        /// <summary>
        /// Renames the object in the editor to the class name plus the index, e.g. "TotemIcon_4".
        /// </summary>
        private void OnValidate()
        {
            this.name = this.GetType().Name + "_" + this._levelIndex;
        }
        #endregion


        #region TotemIconAnimationBridge event handlers
        /// <summary>
        /// Reached only through SendMessage from the bridge. It calls the stored action before
        /// clearing it, and setting Beaten last leaves the icon in the static broken state.
        /// </summary>
        private void OnBrokenAnimationFinished()
        {
            this.mHangUpAction();
            this.mHangUpAction = null;
            this.Beaten = true;
        }
        #endregion

        #region IAnimatableElement
        /// <summary>
        /// The totem needs no setup before Animate.
        /// </summary>
        public void Prepare()
        {

        }
        /// <summary>
        /// Neither the interval nor isLast is used; the caller stays held until the break animation
        /// reports its end.
        /// </summary>
        public bool Animate(Action hangUpAction, float intervalBetweenElements, bool isLast)
        {
            this.mAnimator.Play(TotemIcon.BROKEN_ANIMATION, 0, 0.0f);
            SoundManager.PlayLevelSelectMiniTotemBroken();
            this.mHangUpAction = hangUpAction;
            return true;
        }
        #endregion
    }
}
