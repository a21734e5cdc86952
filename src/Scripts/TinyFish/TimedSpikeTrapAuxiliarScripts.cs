/*
 * Lays out and times a chain of spike traps each time inspector values change. OnValidate collects
 * every TimedSpikedTrap below this object, inactive ones included, and orders them by x or z. It
 * then places them _trapSpacing apart from the first trap along that axis and passes each one its
 * on and off times plus a start delay. Subclasses supply that delay per index through
 * GetTimeToBegin.
 */
using UnityEngine;
using System.Collections.Generic;
using peldador.Cydevex.Traps;
using peldador.Utils;

public abstract class AbstractSpikeChainAuxiliarScript : MonoBehaviour
{
	enum eOrderingAxis
	{
		X,
		Z
	}

	[SerializeField]
	protected float _deactivatedTime;
	[SerializeField]
	protected float _activatedTime;
    [SerializeField]
    float _trapSpacing;
    [SerializeField]
    eOrderingAxis _orderingAxis;
    [SerializeField]
    bool _invertDirection;
    [SerializeField]
    float _baseTimeToBegin;
	[SerializeField]
	[Range(1, 3)]
	int _unity = 1;

	protected abstract float GetTimeToBegin (int trapIndex);

	void OnValidate ()
	{
		List<TimedSpikedTrap> trapList = new List<TimedSpikedTrap> (GetComponentsInChildren <TimedSpikedTrap> (true));

		// Stops before trapList[0] is read when there are no traps.
		if (trapList.Count == 0)
		{
			return;
		}

		//sort along the ordering axis
		for (int i = 1; i < trapList.Count; i++)
		{
			for (int j = 0; j < (trapList.Count - 1); j++)
			{
				if (GetComparingValue (trapList [i]) < GetComparingValue (trapList [j]))
				{
					TimedSpikedTrap swap = trapList [i];
					trapList [i] = trapList [j];
					trapList [j] = swap;
				}
			}
		}

		// Only the ordering-axis coordinate is rewritten from this origin; the other two
		// coordinates of each trap are kept.
		Vector3 origin = trapList [0].transform.position;

		for (int i = 0; i < trapList.Count; ++i)
		{
            // Example with 6 traps, _unity 2 and _invertDirection set: i 0 gives index 5 and then
            // 2, and i 5 gives index 0 and then 0, so the timing runs from the far end in pairs.
            int index = _invertDirection ? trapList.Count - 1 - i : i;
			index = Mathf.FloorToInt ((float)index / (float)_unity);

            // The start delay is _baseTimeToBegin plus the subclass delay for the grouped index.
            trapList [i].SetConfigs (_deactivatedTime, _activatedTime, _baseTimeToBegin + GetTimeToBegin (index));

            switch (_orderingAxis)
            {
                case eOrderingAxis.X:
                    trapList [i].transform.position = new Vector3 (origin.x + _trapSpacing * i, trapList [i].transform.position.y, trapList [i].transform.position.z);
                    break;
                case eOrderingAxis.Z:
                	trapList [i].transform.position = new Vector3 (trapList [i].transform.position.x, trapList [i].transform.position.y, origin.z + _trapSpacing * i);
                    break;
            }
		}
	}

	float GetComparingValue (TimedSpikedTrap trap)
	{
		switch (_orderingAxis)
		{
			case eOrderingAxis.X:
				return trap.transform.position.x;
			case eOrderingAxis.Z:
				return trap.transform.position.z;
			default:
				return -1;
		}
	}
}



public class AlternatingSpikes : AbstractSpikeChainAuxiliarScript
{
	/// <summary>
	/// Even indices start at once, and odd ones start half an on-off span later: with activated 1
	/// and deactivated 3, that is 1 + (3 - 1) / 2 = 2.
	/// </summary>
	protected override float GetTimeToBegin (int trapIndex)
	{
		if (trapIndex % 2 == 0)
		{
			return 0;
		}
		else
		{
			float time = _activatedTime + ((_deactivatedTime - _activatedTime) / 2);
			return time;
		}
	}
}
