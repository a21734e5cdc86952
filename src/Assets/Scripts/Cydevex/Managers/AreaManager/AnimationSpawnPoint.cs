/*
 * A serializable spawn point subtype that adds nothing to SimpleSpawnPoint.
 */
using System;

namespace peldador.Cydevex.AreaManagement {
	[Serializable]
	public class AnimationSpawnPoint : SimpleSpawnPoint {
	}
}
