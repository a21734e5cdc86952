/*
 * Supplies CalmWaveA as the state the base class plays on Start.
 */
using UnityEngine;

public class CalmWaveAAnimBehaviour : AbstractWaveAnimBehaviour {

	protected override string GetWaveAnimationName () {
		return "CalmWaveA";
	}
}
