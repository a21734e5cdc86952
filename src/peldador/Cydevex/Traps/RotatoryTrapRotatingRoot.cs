/*
 * Empty marker that RotatoryTrap looks for to find each rotating rod root.
 */
using UnityEngine;

using peldador.Utils.Pause;

namespace peldador.Cydevex.Traps {
	public class RotatoryTrapRotatingRoot : MonoBehaviour {
	}
}
