/*
 * Base component for effects that react to the start and end of a touch.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public abstract class ITouchableEffects : MonoBehaviour
    {
        public abstract void OnTouchBegan();

        public abstract void OnTouchEnded();
    }
}
