/*
 * Finds the enclosing EnergyTurret on awake and keeps a reference to it.
 */
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    public class EnergyTurretBright : MonoBehaviour
    {
        private EnergyTurret mEnergyTurret;

        private void Awake()
        {
            mEnergyTurret = GetComponentInParent<EnergyTurret>();
        }
    }
}
