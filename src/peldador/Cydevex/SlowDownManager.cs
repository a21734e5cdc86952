using peldador.Utils.Pause;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex
{
    /// <summary>
    /// Responsible for slow down the game for a short duration. At the end of the duration, the gameplay resumes to normal time scale.
    /// <para>
    /// This manager is automatically added when it's code is touched for first time and it automatically works when called.
    /// </para>
    /// </summary>
    public class SlowDownManager : MonoBehaviour
    {
        /// <summary>
        /// Duration in real seconds, since Update advances the timer with unscaled time.
        /// </summary>
        private const float TIME = 0.07f;

        private static bool mIsRunning;
        private static float mCurrentTime;
        private static List<Action> mActionsToCall = new List<Action>();

        /// <summary>
        /// Class constructor.
        /// </summary>
        static SlowDownManager()
        {
            // Runs on first use of the type, creating the single host object whose Update drives
            // the timer.
            GameObject manager = new GameObject(typeof(SlowDownManager).Name);
            // Keeps the host across scene loads so a pending slow down still finishes.
            DontDestroyOnLoad(manager);

            manager.AddComponent<SlowDownManager>();
        }

        /// <summary>
        /// Update is called every frame, if the MonoBehaviour is enabled.
        /// If the manager is running, it will increase it's currentTime counter by the delta real time.
        /// </summary>
        private void Update()
        {
            if (mIsRunning)
            {
                // Unscaled time is needed because the time scale is paused; scaled delta would not
                // advance.
                mCurrentTime += Time.unscaledDeltaTime;

                if (mCurrentTime >= TIME)
                {
                    // Cleared before the callbacks run, so an Apply made from a callback starts a
                    // fresh pause.
                    mIsRunning = false;

                    foreach (Action action in mActionsToCall)
                    {
                        action.Invoke();
                    }

                    mActionsToCall.Clear();
                    TimeScalePauseManager.Instance.Resume();
                }
            }
        }

        public static void Apply(Action onFinish)
        {
            if (!mIsRunning)
            {
                mIsRunning = true;
                TimeScalePauseManager.Instance.Pause();
            }

            // A repeated Apply only restarts the timer; callbacks accumulate and all fire once at
            // the end.
            mCurrentTime = 0;

            if (onFinish != null)
            {
                mActionsToCall.Add(onFinish);
            }
        }
    }
}
