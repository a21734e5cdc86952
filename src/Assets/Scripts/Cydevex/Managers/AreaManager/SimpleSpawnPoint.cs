/*
 * Spawn point stored as an offset from the area's minimum corner. For example, an offset of (10,
 * 0, 5) in an area starting at (100, 0, 200) resolves to (110, 0, 205).
 */
using System;
using UnityEngine;

namespace peldador.Cydevex.AreaManagement {
	[Serializable]
	public class SimpleSpawnPoint : SpawnPoint {
		Vector3 Position {
			get {
				return this._position;
			}
		}

		public override Vector3 NormalizePosition(Area area) {
			return area.Bounds.min + this.Position;
		}

		[SerializeField] private Vector3 _position;
	}
}
