/*
 * Empty marker that RotatoryTrap looks for to find each rod's pole.
 */
using UnityEngine;


using peldador.Cydevex.Sorting;
using peldador.Utils.Pause;

namespace peldador.Cydevex.Traps {
	public class RotatoryTrapPole : MonoBehaviour {
	}
}
