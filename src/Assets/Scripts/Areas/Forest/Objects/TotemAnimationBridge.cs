/*
 * Sits on the animated child so an animation event can call OnDestroyedAnimationEnded, which
 * forwards by name to the parent Totem.
 */
using UnityEngine;

namespace peldador.Cydevex.Objects
{
    public class TotemAnimationBridge : MonoBehaviour
    {
        private Totem mTotem;

        private void Awake()
        {
            mTotem = GetComponentInParent<Totem>();
        }

        public void OnDestroyedAnimationEnded()
        {
            mTotem.SendMessage("OnDestroyedAnimationEnded");
        }
    }
}
