/*
 * Keeps the red/yellow levers in step and drives the gates from them. Awake collects every gate
 * and lever under the scene's root objects and subscribes to each lever; when one lever starts
 * turning, the rest are sent the same transitional state, and once a lever settles on red or
 * yellow every gate is checked against the first lever's color.
 */
using peldador.Cydevex.Objects;
using peldador.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex
{
    public class ColoredGatesManager : MonoBehaviour
    {
        #region Fields

        private List<RedYellowGate> mGates = new List<RedYellowGate>();

        private List<RedYellowSwitch> mLevers = new List<RedYellowSwitch>();

        #endregion Fields

        #region Methods

        private void Awake()
        {
            // By default FindObjectsOfType and GetComponentsInChildren skip inactive objects, so
            // gates or levers that are inactive at Awake are never collected.
            FindObjectsOfType<GameObject>().Where(obj => obj.transform.parent == null).ForEach(
                gameObj =>
                {
                    this.mGates.AddRange(gameObj.GetComponentsInChildren<RedYellowGate>());
                    this.mLevers.AddRange(gameObj.GetComponentsInChildren<RedYellowSwitch>());
                });

            this.mLevers.ForEach(lever => lever.StateChanged += HandleColoredLeverStateChanged);
        }

        private void HandleColoredLeverStateChanged(object sender, RedYellowSwitch.StateChangedEventArgs e)
        {
            if (e.NewState == RedYellowSwitch.eColoredLeverStates.GoingToRed
                || e.NewState == RedYellowSwitch.eColoredLeverStates.GoingToYellow)
            {
                this.mLevers.Except(sender as RedYellowSwitch).ForEach(
                    lever => lever.SwitchState(e.NewState, false));
            }

            if (e.NewState == RedYellowSwitch.eColoredLeverStates.Red
                || e.NewState == RedYellowSwitch.eColoredLeverStates.Yellow)
            {
                // mLevers cannot be empty here, since this handler only runs for a subscribed
                // lever.
                this.mGates.ForEach(gate => gate.CheckGateOpen(RedYellowSwitch.GATE_COLOR_TO_BOOL_CONVERSION[this.mLevers[0].CurrentColor]));
            }
        }

        #endregion Methods
    }
}
