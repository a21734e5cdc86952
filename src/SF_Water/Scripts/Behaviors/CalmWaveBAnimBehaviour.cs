/*
 * Supplies CalmWaveB as the state the base class plays on Start.
 */
using UnityEngine;

public class CalmWaveBAnimBehaviour : AbstractWaveAnimBehaviour {

	protected override string GetWaveAnimationName () {
		return "CalmWaveB";
	}
}
