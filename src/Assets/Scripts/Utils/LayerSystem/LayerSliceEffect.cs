/*
 * Provides the timing shell for slice effects. Init resets the timer and calls the subclass's
 * CustomInit, and UpdateEffect then runs a small phase machine and returns true once the effect is
 * finished. Removal plays the subclass animation straight away and ends when it does. Adding first
 * waits _timeToBegin, plays, then waits _timeToPassToNext before reporting done.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    [RequireComponent(typeof(LayerSlice))]
    public abstract class LayerSliceEffect : MonoBehaviour
    {
        [SerializeField]
        private float _timeToBegin;

        [SerializeField]
        private float _timeToPassToNext;

        private float mCurrentTime;

        private EffectUpdatePhases mCurrentPhase;

        /// <summary>
        /// These are the phases of an adding run, in order; a removing run ignores them.
        /// </summary>
        private enum EffectUpdatePhases
        {
            WaitingToBegin,
            Playing,
            WaitingToPassToNext
        }

        private bool mRemoving;

        private Vector3 _mInitialPosition;

        public void Init(bool removing)
        {
            mCurrentTime = 0.0f;

            this.mRemoving = removing;

            if (removing)
            {
                mCurrentPhase = EffectUpdatePhases.Playing;
            }
            else
            {
                mCurrentPhase = EffectUpdatePhases.WaitingToBegin;
            }

            this.CustomInit(removing);
        }

        public bool UpdateEffect(float deltaTime)
        {
            // Removal bypasses the phase machine and both delays, returning the subclass's result
            // directly.
            if (mRemoving)
            {
                return this.CustomUpdate(deltaTime);
            }
            else
            {
                if (mCurrentPhase == EffectUpdatePhases.WaitingToBegin 
                    || mCurrentPhase == EffectUpdatePhases.WaitingToPassToNext)
                {
                    // Waiting time accumulates Time.deltaTime, Unity's frame delta, rather than
                    // the deltaTime argument.
                    mCurrentTime += Time.deltaTime;

                    if (mCurrentTime >= (mCurrentPhase == EffectUpdatePhases.WaitingToBegin ? _timeToBegin : _timeToPassToNext))
                    {
                        // The frame that ends the begin delay only switches phase, and
                        // CustomUpdate first runs on the following call.
                        if (mCurrentPhase == EffectUpdatePhases.WaitingToBegin)
                        {
                            mCurrentPhase = EffectUpdatePhases.Playing;
                        }
                        else if (mCurrentPhase == EffectUpdatePhases.WaitingToPassToNext)
                        {
                            return true;
                        }
                    }

                    return false;
                }
                else if (mCurrentPhase == EffectUpdatePhases.Playing)
                {
                    bool endResult = this.CustomUpdate(deltaTime);

                    if (endResult)
                    {
                        // Finishing the animation still returns false, and the timer restarts for
                        // the pass-on delay. With _timeToBegin 0.2, a 0.5 s animation and
                        // _timeToPassToNext 0.1, the effect reports done after about 0.8 s.
                        mCurrentPhase = EffectUpdatePhases.WaitingToPassToNext;
                        mCurrentTime = 0.0f;
                    }

                    return false;
                }
            }

            return true;
        }    

        public abstract void Reset();

        protected abstract void CustomInit(bool removing);    

        protected abstract bool CustomUpdate(float deltaTime);

        /// <summary>
        /// This is the resting position of the object, zero until OnLayerPositionSet stores the
        /// transform's current position.
        /// </summary>
        public Vector3 OriginalPosition
        {
            get
            {
                return _mInitialPosition;
            }
            private set
            {
                _mInitialPosition = value;
            }
        }

        /// <summary>
        /// The movement effect uses the stored value as the point it settles on and returns to on
        /// Reset.
        /// </summary>
        public virtual void OnLayerPositionSet()
        {
            this.OriginalPosition = this.transform.position;
        }    
    }
}
