/*
 * Picks and runs the transition effect attached to a slice object. Awake takes either a single
 * LayerSliceEffect or, when exactly two are attached, a movement and a fade effect. Init chooses
 * which one plays from the removing and unstacking flags, and UpdateSlice drives it each frame
 * until it reports completion. OnLayerPositionSet and Reset forward to every held effect, and
 * OnLayerPositionSet must run before Init so the movement effect knows its resting position.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public class LayerSlice : MonoBehaviour
    {
        public int InsertionOrder = 1;

        private LayerSliceEffect mEffect;

        private LayerSliceEffect mFadeEffect;
        private LayerSliceEffect mMovementEffect;

        private LayerSliceEffect mEffectiveEffect;

        private void Awake()
        {
            // Exactly two effects are read as one movement plus one fade; if the pair is any other
            // combination, one lookup yields null and Init selects nothing.
            int compCount = this.GetComponents<LayerSliceEffect>().Length;

            if (compCount == 2)
            {
                mMovementEffect = this.GetComponent<LayerSliceEffectMovement>();
                mFadeEffect = this.GetComponent<BaseLayerSliceEffectFade>();
            }
            else
            {
                // With any count other than two, the single effect returned by GetComponent is
                // used alone; with none it stays null.
                mEffect = this.GetComponent<LayerSliceEffect>();
            }
        }

        public void Reset()
        {
            if (mEffect != null)
            {
                mEffect.Reset();
            }

            if (mMovementEffect != null)
            {
                mMovementEffect.Reset();
            }

            if (mFadeEffect != null)
            {
                mFadeEffect.Reset();
            }
        }

        public void Init(bool removing, bool unstacking)
        {
            if (mEffect != null)
            {
                mEffectiveEffect = mEffect;
                mEffect.Init(removing);
            }
            else if (mMovementEffect != null && mFadeEffect != null)
            {
                // For a paired slice: removing while unstacking moves and removing otherwise
                // fades; adding while unstacking fades and adding otherwise moves.
                if (removing)
                {
                    if (unstacking)
                    {
                        mEffectiveEffect = mMovementEffect;
                        mMovementEffect.Init(removing);
                    }
                    else
                    {
                        mEffectiveEffect = mFadeEffect;
                        mFadeEffect.Init(removing);
                    }
                }
                else
                {
                    if (unstacking)
                    {
                        mEffectiveEffect = mFadeEffect;
                        mFadeEffect.Init(removing);
                    }
                    else
                    {
                        mEffectiveEffect = mMovementEffect;
                        mMovementEffect.Init(removing);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the effect has finished; a slice with no selected effect counts as
        /// done at once.
        /// </summary>
        public bool UpdateSlice(float deltaTime)
        {
            if (mEffectiveEffect == null)
            {
                return true;
            }

            return mEffectiveEffect.UpdateEffect(deltaTime);
        }

        public void OnLayerPositionSet()
        {
            if (mEffect != null)
            {
                mEffect.OnLayerPositionSet();
            }
            else if (mMovementEffect != null && mFadeEffect != null)
            {
                // Both paired effects record the position, since either one may be chosen by the
                // next Init.
                mMovementEffect.OnLayerPositionSet();
                mFadeEffect.OnLayerPositionSet();
            }
        }
    }
}
