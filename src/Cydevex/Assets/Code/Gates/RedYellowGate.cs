/*
 * Colored gate variant: the mode is always ColoredLever, there is no camera animation, player
 * passes are ignored, and it does not subscribe to the Warnable itself, so outside calls to
 * CheckGateOpen drive it. It opens when the reported value equals the bool mapped to its color,
 * and starts open when that bool is true.
 */
using peldador.Cydevex.CameraManagement;
using peldador.Cydevex.Objects;
using UnityEngine;

namespace peldador.Cydevex
{
    public class RedYellowGate : Gate
    {
        [SerializeField]
        private RedYellowSwitch.eColoredGateColors _gateColor;

        protected override bool ConvertClearState(bool clearState)
        {
            return RedYellowSwitch.GATE_COLOR_TO_BOOL_CONVERSION[_gateColor] == clearState;
        }

        protected override bool TryOverrideInitiallyOpenedValue()
        {
            return RedYellowSwitch.GATE_COLOR_TO_BOOL_CONVERSION[_gateColor];
        }

        protected override bool TryOverrideHasCameraAnimationValue()
        {
            return false;
        }

        /// <summary>
        /// Returns the requested state unchanged, so a gate that starts open still animates in the
        /// requested direction.
        /// </summary>
        protected override bool TryOverrideGetOpened(bool opened)
        {
            return opened;
        }

        protected override void HandleTriggerEnter(Collider collider)
        {
        }

        protected override void OnWillConfigGateOpeningMode(GateBase gateBaseScript)
        {
            gateBaseScript.SetGateColor(_gateColor);
        }

        protected override void AssertAndListenWarnable(Warnable warnableScript)
        {

        }

        protected override Gate.eGateOpeningMode GetGateOpeningMode()
        {
            return Gate.eGateOpeningMode.ColoredLever;
        }
    }
}
