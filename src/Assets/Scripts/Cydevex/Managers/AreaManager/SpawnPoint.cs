using System;
using UnityEngine;

namespace peldador.Cydevex.AreaManagement {
	public abstract class SpawnPoint {
		public String Alias {
			get {
				return this._alias;
			}
		}

		[SerializeField] private String _alias;
	}
}
