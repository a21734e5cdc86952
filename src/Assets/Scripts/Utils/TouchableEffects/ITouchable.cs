/*
 * Passes touch begin and end calls to every ITouchableEffects component on the same GameObject.
 * The components are fetched again on each call, so the current set is always used.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public class ITouchable : MonoBehaviour
    {
        public void OnTouchBegan()
        {
            foreach (ITouchableEffects effect in GetComponents<ITouchableEffects>())
            {
                effect.OnTouchBegan();
            }
        }

        public void OnTouchEnded()
        {
            foreach (ITouchableEffects effect in GetComponents<ITouchableEffects>())
            {
                effect.OnTouchEnded();
            }
        }
    }
}
