/*
 * Passes one activation flag and speed to every CydevexSpikedTrap among this object's children;
 * inactive children are not included by default.
 */
namespace peldador.Cydevex.Characters.Bosses
{
    using peldador.Cydevex.Traps;
    using UnityEngine;

    public class CydevexTrapGroup : MonoBehaviour
    {
        public void SetActivated(bool activated, float speed)
        {
            foreach (CydevexSpikedTrap trap in GetComponentsInChildren<CydevexSpikedTrap>())
            {
                trap.SetSpikesActivation(activated, speed);
            }
        }
    }
}
