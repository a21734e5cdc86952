/*
 * Relays the pole animation's end-of-opening and end-of-closing callbacks to the parent
 * EnergyTurret, which then advances its pole state.
 */
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    public class EnergyTurretPoles : MonoBehaviour
    {
        private EnergyTurret mEnergyTurret;

        private void Awake()
        {
            mEnergyTurret = GetComponentInParent<EnergyTurret>();
        }
        
        private void AnimEvent_FinishedClosing()
        {
            mEnergyTurret.OnPoleFinishedClosing();
        }

        private void AnimEvent_FinishedOpening()
        {
            mEnergyTurret.OnPoleFinishedOpening();
        }
    }
}
