/*
 * An empty component with no behaviour of its own.
 */
using peldador.Cydevex.Weapons;
using UnityEngine;

namespace peldador.Cydevex.Objects
{
    public class LeverSwitchTrigger : MonoBehaviour
    {
    }
}
