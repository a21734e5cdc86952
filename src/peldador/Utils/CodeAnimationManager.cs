/*
 * Runs AbstractCodeAnimation instances each frame from a single MonoBehaviour that persists across
 * scenes. Initialize must be called to create that object before Instance returns anything.
 * Animations move between an active list, which Update advances, and a paused list, which holds
 * them without advancing. An animation leaves the active list when its Update reports it has
 * ended, and leaves either list when stopped explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using peldador.Utils;

namespace peldador.Utils
{
    public class CodeAnimationManager : MonoBehaviour
    {
        #region Private variables

        private static bool sWasInitialized = false;
        /// <summary>
        /// Advanced every frame in Update. Looping animations stay here until paused or stopped.
        /// </summary>
        private List<AbstractCodeAnimation> mActiveAnimationsList = new List<AbstractCodeAnimation>();
        /// <summary>
        /// Held here without being advanced, so their elapsed time stays as it was.
        /// </summary>
        private List<AbstractCodeAnimation> mPausedAnimationsList = new List<AbstractCodeAnimation>();

        #endregion

        #region Static singleton property

        private static CodeAnimationManager _sInstance = null;
        public static CodeAnimationManager Instance
        {
            get
            {
                return _sInstance;
            }
        }

        #endregion

        #region Unity lifecyle

        /// <summary>
        /// Only the first call creates the manager; later calls keep the same instance.
        /// </summary>
        public static void Initialize()
        {
            if (_sInstance == null)
            {
                _sInstance = new GameObject("NewCodeAnimation").AddComponent<CodeAnimationManager>();
                sWasInitialized = true;
            }
        }

        /// <summary>
        /// Unity method - lifecycle.
        /// </summary>
        private void Awake()
        {
            // Keeps the manager and its running animations alive across scene loads.
            DontDestroyOnLoad(this);
        }

        #endregion

        #region Public control methods

        /// <summary>
        /// Only active animations can be paused; any other animation is ignored.
        /// </summary>
        public void PauseAnimation(AbstractCodeAnimation anim)
        {
            if (this.mActiveAnimationsList.Contains(anim))
            {
                this.mPausedAnimationsList.Add(anim);
                this.mActiveAnimationsList.Remove(anim);
            }
        }

        /// <summary>
        /// The animation resumes from the same point, since pausing does not touch its time.
        /// </summary>
        public void ResumeAnimation(AbstractCodeAnimation anim)
        {
            if (this.mPausedAnimationsList.Contains(anim))
            {
                this.mPausedAnimationsList.Remove(anim);
                this.mActiveAnimationsList.Add(anim);
            }
        }

        /// <summary>
        /// OnAnimationStoppedEarly runs even when the animation is in neither list, so
        /// AnimationEnded fires with StoppedAbruptly true in every case.
        /// </summary>
        public void StopAndRemoveAnimation(AbstractCodeAnimation anim)
        {
            if (this.mActiveAnimationsList.Contains(anim))
            {
                this.mActiveAnimationsList.Remove(anim);
            }
            else if (this.mPausedAnimationsList.Contains(anim))
            {
                this.mPausedAnimationsList.Remove(anim);
            }
            anim.OnAnimationStoppedEarly();
        }

        public void StopAndRemoveAllAnimations()
        {
            // Walks backwards because each call removes the current entry from the list being
            // iterated.
            for (int i = this.mActiveAnimationsList.Count - 1; i >= 0; i--)
            {
                this.StopAndRemoveAnimation(this.mActiveAnimationsList[i]);
            }
            for (int i = this.mPausedAnimationsList.Count - 1; i >= 0; i--)
            {
                this.StopAndRemoveAnimation(this.mPausedAnimationsList[i]);
            }

        }

        /// <summary>
        /// An animation that is already active keeps running and is not restarted. A paused
        /// animation is not in the active list, so it is restarted and added here while its paused
        /// entry remains.
        /// </summary>
        public void ActivateAnimation(AbstractCodeAnimation anim, object[] objs, bool ignoreIfBeingUsed = false, float animationSpeed = 1)
        {
            if (!this.mActiveAnimationsList.Contains(anim))
            { 
                anim.ActivateAnimation(objs, animationSpeed);
                this.mActiveAnimationsList.Add(anim);
            }
        }

        public bool IsPlaying(AbstractCodeAnimation anim, bool includePaused = false)
        {
            if (this.mActiveAnimationsList.Contains(anim))
            {
                return true;
            }
            if (includePaused && this.mPausedAnimationsList.Contains(anim))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Unity Lifecyle

        /// <summary>
        /// Unity method - lifecycle.
        /// </summary>
        private void Update()
        {
            // Finished animations are collected first and removed after the loop, so the list is
            // not changed while it is being indexed.
            List<AbstractCodeAnimation> animationsWhichEnded = new List<AbstractCodeAnimation>();
            for (int i = 0; i < this.mActiveAnimationsList.Count; i++)
            {
                AbstractCodeAnimation anim = mActiveAnimationsList[i];
                // Time.deltaTime is the scaled frame time, so the game's time scale also affects
                // these animations.
                if (anim.Update(Time.deltaTime))
                {
                    animationsWhichEnded.Add(anim);
                }
            }
            foreach (AbstractCodeAnimation anim in animationsWhichEnded)
            {
                this.mActiveAnimationsList.Remove(anim);
            }
        }
        #endregion
    }
}
