using System;
using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// MonoBehaviour that forwards Unity's Update, FixedUpdate and OnDestroy to handlers supplied
    /// through Initialize, passing the frame and fixed-step delta times. Until Initialize runs, and
    /// for any handler left null, that callback does nothing.
    /// </summary>
    public class GameObjectBridgeBehaviour : MonoBehaviour
    {
        #region fields
        private Action<float> mUpdateHandler;
        private Action<float> mFixedUpdateHandler;
        private Action mDestroyHandler;
        #endregion

        #region methods

        /// <summary>
        /// Each call replaces all three handlers, so optional handlers that are omitted get
        /// cleared.
        /// </summary>
        public void Initialize (Action<float> updateHandler, Action<float> fixedUpdateHandler = null, Action destroyHandler = null)
        {
            mUpdateHandler = updateHandler;
            mFixedUpdateHandler = fixedUpdateHandler;
            mDestroyHandler = destroyHandler;
        }

        void Update ()
        {
            if (mUpdateHandler != null)
            {
                mUpdateHandler (Time.deltaTime);
            }
        }

        void FixedUpdate ()
        {
            if (mFixedUpdateHandler != null)
            {
                mFixedUpdateHandler (Time.fixedDeltaTime);
            }
        }

        /// <summary>
        /// Runs when the component or its GameObject is destroyed.
        /// </summary>
        void OnDestroy ()
        {
            if (mDestroyHandler != null)
            {
                mDestroyHandler ();
            }
        }

        #endregion
    }
}
