/*
 * Area container backed by a tk2d tile map. The level bounds start half a scaled tile before the
 * map's position on X and Z, with the tile's Y size applied along world Z, and span the map's
 * scaled size. The ground type comes from the integer value attached to the tile at a position.
 */
using peldador.tk2d;
using tk2dRuntime;
using UnityEngine;

namespace peldador.Cydevex.AreaManagement {
	[RequireComponent(typeof(tk2dTileMap))]
	public class Tk2dAreaContainer : BaseAreaContainer {
		public tk2dTileMap TileMap {
			get {
				if (_mTileMap == null) {
					_mTileMap = this.GetComponent<tk2dTileMap>();
				}
				return this._mTileMap;
			}
		}

		private tk2dTileMap _mTileMap;

		public override Bounds CalculateBounds() {
			var scaledSize = TileMap.GetSize();
			var scaledTileSize = TileMap.GetScaledTileSize();
			Vector3 minVector = new Vector3(this.TileMap.transform.position.x - (scaledTileSize.x / 2), this.TileMap.transform.position.y, this.TileMap.transform.position.z - (scaledTileSize.y / 2));
			Bounds bounds = new Bounds(minVector + (scaledSize / 2), scaledSize);
			return bounds;
		}

		/// <summary>
		/// Y is zeroed and layer 0 is read, so height never changes the result. A tile with no info
		/// gives GroundType.None.
		/// </summary>
		public override GroundType GetGroundType(Vector3 position) {
			position.y = 0;
			var tileId = this.TileMap.GetTileIdAtPosition(position, 0);
			TileMap.TileInfo tileInfo = this.TileMap.GetTileInfoForTileId(tileId);
			if (tileInfo != null) 
				return (GroundType)tileInfo.intVal;
			return GroundType.None;
		}
	}
}
