/*
 * A timed shooting trap whose firing follows the Warnable clear state. It registers with its
 * Warnable as a Trap target. On each clear-state change, and on OnActivate, it sets Activated to
 * match the last reported state. It unsubscribes from the Warnable when destroyed.
 */
using peldador.Cydevex.Snapshots;
using static peldador.Cydevex.Objects.Switch;

using UnityEngine;

namespace peldador.Cydevex.Traps
{
    [RequireComponent(typeof(Warnable))]
    public abstract class AbstractTimedShootingTrap_Remote : AbstractTimedShootingTrap
    {
        /// <summary>
        /// Last clear state reported by the Warnable; false until the first event.
        /// </summary>
        private bool mWarnableClearState;

        protected AbstractTimedShootingTrap_Remote()
        {
        }

        protected override Snapshot InternalAwake()
        {
            Warnable warnable = GetComponent<Warnable>();
            warnable.WarnableClearStateChanged += OnWarnableClearStateChanged;
            warnable.SetSwitchActivationTarget(eSwitchActivationTargets.Trap);
            return base.InternalAwake();
        }

        private void OnWarnableClearStateChanged(object sender, Warnable.WarnableClearStateChangedEventArgs e)
        {
            mWarnableClearState = e.ClearState;
            CheckTrapActivation();
        }

        protected override void OnDidDestroy()
        {
            GetComponent<Warnable>().WarnableClearStateChanged -= OnWarnableClearStateChanged;
        }

        protected override void OnActivate()
        {
            CheckTrapActivation();
        }

        /// <summary>
        /// Assigns Activated only when it differs, because each assignment runs the base class's
        /// scheduling or stopping logic.
        /// </summary>
        private void CheckTrapActivation()
        {
            if (mWarnableClearState)
            {
                if (!Activated)
                {
                    Activated = true;
                }
            }
            else
            {
                if (Activated)
                {
                    Activated = false;
                }
            }
        }
    }
}
