/*
 * Base for spawn points: a serialized alias, which AreaManager reads for checkpoint numbers, plus
 * a per-type conversion to a world position inside a given area.
 */
using System;
using UnityEngine;

namespace peldador.Cydevex.AreaManagement {
	public abstract class SpawnPoint {
		public String Alias {
			get {
				return this._alias;
			}
		}

		public abstract Vector3 NormalizePosition(Area area);

		[SerializeField] private String _alias;
	}
}
