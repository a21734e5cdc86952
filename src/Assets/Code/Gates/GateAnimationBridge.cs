/*
 * Forwards bar-open and bar-close calls to the parent Gate by message name, reaching its private
 * handlers through SendMessageUpwards.
 */
using UnityEngine;
using peldador.Cydevex.Gates;

namespace peldador.Cydevex.Gates
{
    public class GateAnimationBridge : MonoBehaviour
    {
        private Gate mGate;

        void Awake()
        {
            mGate = GetComponentInParent<Gate>();
        }

        public void OnGateBarOpened()
        {
            mGate.SendMessageUpwards("OnGateBarOpened");
        }

        public void OnGateBarClosed()
        {
            mGate.SendMessageUpwards("OnGateBarClosed");
        }
    }
}
