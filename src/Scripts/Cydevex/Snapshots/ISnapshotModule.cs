/*
 * Declares one parameterless Recover method for snapshot modules.
 */
using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
	public interface ISnapshotModule
	{
		void Recover();
	}
}
