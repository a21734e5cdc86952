/*
 * Staggers trap starts by _interval per index, wrapped within one activated-plus-deactivated
 * cycle.
 */
using UnityEngine;

public class TrapTrain : AbstractSpikeChainAuxiliarScript
{
	[SerializeField]
	float _interval;

	protected override float GetTimeToBegin (int trapIndex)
	{
		return (_interval * trapIndex) % (_deactivatedTime + _activatedTime);
	}
}
